using System;
using System.CodeDom;

namespace DevExpress.XtraScheduler.Design {
    /// <summary>
    /// Where generated event handler code goes: the class that receives the handler methods.
    /// </summary>
    public class CodeGenerationTarget {
        readonly CodeTypeDeclaration targetClass;
        public CodeGenerationTarget(CodeTypeDeclaration targetClass) {
            this.targetClass = targetClass;
        }
        public CodeTypeDeclaration TargetClass { get { return targetClass; } }
    }
}
