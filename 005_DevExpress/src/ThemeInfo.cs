using System.Windows;

// The Silverlight runtime finds themes/generic.xaml by itself; WPF needs to be told it is here.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
