/*
 * Lets markup choose an element's Style by name through an attached StyleName property. A resource
 * dictionary is loaded once in the static constructor from the assembly's compiled resources, and
 * each change of StyleName looks up the new name there and assigns the found Style. GetStyle gives
 * code the same lookup directly.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace DevExpress.AgEditors.ElementStyles {
  public class dxElementStyles {
    public static readonly DependencyProperty StyleNameProperty;
    static System.Windows.ResourceDictionary elementStyleDictionary;

    static dxElementStyles() {
      StyleNameProperty = DependencyProperty.RegisterAttached("StyleName", typeof(string), typeof(dxElementStyles),
        new PropertyMetadata(delegate(DependencyObject d, DependencyPropertyChangedEventArgs e) { StyleNameChanged(d); }));
      // Loaded during type initialization, so any failure while reading or parsing the resource
      // surfaces as a type initializer exception on first use.
      elementStyleDictionary = GetElementStyleDictionary();
    }
    public static Style GetStyle(string styleName) {
      return (Style)elementStyleDictionary[styleName];
    }
    public static string GetStyleName(DependencyObject o) {
      return (string)o.GetValue(StyleNameProperty);
    }
    public static void SetStyleName(DependencyObject o, string value) {
      o.SetValue(StyleNameProperty, value);
    }

    static System.Windows.ResourceDictionary GetElementStyleDictionary() {
      string assemblyName = typeof(dxElementStyles).Assembly.FullName;
      // Keeps the simple assembly name before the first comma and appends ".g", the name of the
      // resource set holding compiled resources; for example "Foo, Version=..." becomes "Foo.g".
      assemblyName = assemblyName.Substring(0, assemblyName.IndexOf(",")) + ".g";
      System.Resources.ResourceManager manager = new System.Resources.ResourceManager(assemblyName, typeof(dxElementStyles).Assembly);
      System.IO.UnmanagedMemoryStream stream = manager.GetStream("themes/dxelementstyles.xaml");
      string xmlResult = new System.IO.StreamReader(stream).ReadToEnd();
      // Drops everything before the first '<', so XamlReader.Parse receives text that starts with
      // markup.
      xmlResult = xmlResult.Remove(0, xmlResult.IndexOf('<'));
      return System.Windows.Markup.XamlReader.Parse(xmlResult) as System.Windows.ResourceDictionary;
    }
    static void StyleNameChanged(DependencyObject o) {
      // The newly set name is the lookup key, so a given StyleName always maps to the same
      // dictionary entry.
      o.SetValue(FrameworkElement.StyleProperty, elementStyleDictionary[o.GetValue(StyleNameProperty)]);
    }
  }
}
