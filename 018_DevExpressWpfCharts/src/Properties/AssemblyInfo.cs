using System.Reflection;
using System.Windows;

[assembly: AssemblyTitle("DevExpress.Wpf.Charts")]
[assembly: AssemblyVersion("9.1.4.0")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
