/*
 * Subclasses OperandValue without adding behavior; both constructors simply forward to the base.
 */
using DevExpress.Data.Filtering;
namespace DevExpress.Xpo.Helpers
{
    public class ConstantValue : OperandValue
    {
        public ConstantValue() { }
        public ConstantValue(object value) : base(value) { }
    }
}
