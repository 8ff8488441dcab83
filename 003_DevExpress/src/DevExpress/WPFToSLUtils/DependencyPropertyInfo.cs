/*
 * Immutable description of a dependency property: its name, type and default value.
 */
using System;
using System.ComponentModel;

namespace DevExpress.WPFToSLUtils {
    public class DependencyPropertyInfo {
        public DependencyPropertyInfo(string name, Type type, object defaultValue, bool isDefaultValueSpecified) {
            DefaultValue = defaultValue;
            // The flag is stored apart from DefaultValue, so a null DefaultValue alone does not
            // show whether a default was given.
            IsDefaultValueSpecified = isDefaultValueSpecified;
            Name = name;
            Type = type;
        }
        public object DefaultValue { get; private set; }
        public bool IsDefaultValueSpecified { get; private set; }
        public string Name { get; private set; }
        public Type Type { get; private set; }
    }
}
