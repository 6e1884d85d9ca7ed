// Stand-in for the Extended WPF Toolkit's XAML namespace: markup that writes xmlns="http://schemas.xceed.com/wpf/xaml/toolkit"
// finds the stand-in's types.
[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
