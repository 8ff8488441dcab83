/*
 * Contract that supplies a collection of data field descriptions and reports whether unbound mode
 * applies.
 */
using DevExpress.XtraScheduler.Native;
namespace DevExpress.XtraScheduler.Design {
    public interface IDataFieldsProvider {
        bool UnboundMode { get; }
        DataFieldInfoCollection GetDataFields();
    }
}
