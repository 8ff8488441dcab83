/*
 * An attribute carrying a single type, set through the constructor or the property; the
 * parameterless constructor leaves it null.
 */
using System;

namespace DevExpress.WPFToSLUtils {
    public class SupportDXThemeAttribute : Attribute {
        public Type TypeInAssembly{get;set;}
        public SupportDXThemeAttribute() {}
        public SupportDXThemeAttribute(Type typeInAssembly) {
            TypeInAssembly = typeInAssembly;
        }
    }
}
