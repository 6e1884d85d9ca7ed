// Stand-in for Microsoft.Xaml.Behaviors.Wpf's XAML namespace mapping.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]
