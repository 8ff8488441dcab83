/*
 * Applies property values to an object from two kinds of style. AgStyle is a list of name and
 * value pairs set through reflection; a platform Style has setters that target dependency
 * properties. Both convert a string value to the type of the property's current value when that
 * value is a primitive or an enum, and otherwise assign the value unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using System.Globalization;

namespace DevExpress.AgDataGrid {
    public class AgStyle : ObservableCollection<AgSetter> {
    }
    public class AgSetter {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class StyleLoader {
        public static void ApplyStyle(DependencyObject obj, AgStyle style) {
            if (style == null)
                return; 
            foreach (AgSetter setter in style) {
                AgSetter as_setter = setter;
                // Setters without a property name are skipped, and a name with no matching public
                // property on the object is ignored below.
                if (as_setter == null || string.IsNullOrEmpty(as_setter.Property))
                    continue;
                PropertyInfo pi = obj.GetType().GetProperty(as_setter.Property);
                if (pi != null) {
                    // Conversion follows the runtime type of the current value, not the declared
                    // property type; if the current value is null, the string is assigned as is.
                    // Primitives parse with the invariant culture, so "0.5" becomes 0.5 for a
                    // double. Enum names match case-insensitively, so "collapsed" sets
                    // Visibility.Collapsed.
                    if (as_setter.Value is string) {
                        object aObj = pi.GetValue(obj, null);
                        if (aObj != null) {
                            Type aType = aObj.GetType();
                            if (aType.IsPrimitive) {
                                pi.SetValue(obj, Convert.ChangeType((string)as_setter.Value, aType, CultureInfo.InvariantCulture), null);
                                continue;
                            }
                            else if (aType.IsEnum) {
                                pi.SetValue(obj, Enum.Parse(aType, (string)as_setter.Value, true), null);
                                continue;
                            }
                        }
                    }
                    pi.SetValue(obj, as_setter.Value, null);
                }
            }
        }

        public static void ApplyStyle(DependencyObject obj, Style style) {
            if (style == null)
                return;
            foreach (SetterBase setter in style.Setters) {
                // Only Setter entries with a target property are applied; other SetterBase kinds
                // are skipped.
                Setter as_setter = setter as Setter;
                if (as_setter == null || as_setter.Property == null)
                    continue;
                if (as_setter.Value is string) {
                    object aObj = obj.GetValue(as_setter.Property);
                    if (aObj != null) {
                        Type aType = aObj.GetType();
                        if (aType.IsPrimitive) {
                            obj.SetValue(as_setter.Property, Convert.ChangeType((string)as_setter.Value, aType, CultureInfo.InvariantCulture));
                            continue;
                        }
                        else if (aType.IsEnum) {
                            obj.SetValue(as_setter.Property, Enum.Parse(aType, (string)as_setter.Value, true));
                            continue;
                        }
                    }
                }
                obj.SetValue(as_setter.Property, as_setter.Value);
            }
        }
    }
}
