// Stand-in for ModernWpfUI's assembly attributes: the XAML namespace the markup uses and the
// theme dictionary that carries ContentDialog's default template.
using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://schemas.modernwpf.com/2019", "ModernWpf.Controls")]
