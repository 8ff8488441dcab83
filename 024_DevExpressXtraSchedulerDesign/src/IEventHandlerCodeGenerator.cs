/*
 * Contract for writing event handler code into a supplied code generation target.
 */
namespace DevExpress.XtraScheduler.Design {
    public interface IEventHandlerCodeGenerator {
        void GenerateCode(CodeGenerationTarget handlerCode);
    }
}
