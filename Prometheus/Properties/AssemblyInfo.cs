using System.Windows;

// Default styles (proErrorBorder's among them) are looked up in this assembly's themes/generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
