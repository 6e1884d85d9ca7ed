/*
 * Makes a read-only, wrapping TextBox that shows text like a plain text block while still letting
 * the user select and copy it. Every instance shares one minimal control template, which is parsed
 * from XAML once in the static constructor.
 */
namespace RentaZo.Controls.WPF.Common
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public class SelectableTextBlock : TextBox
    {
        static SelectableTextBlock()
        {
            controlTemplate = createTemplate();
        }

        private static readonly ControlTemplate controlTemplate;

        private static ControlTemplate createTemplate()
        {
            ParserContext context = new ParserContext();
            context.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            context.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
            // TextBox places its text view inside the element named PART_ContentHost, so the
            // Border must keep that name.
            return (ControlTemplate)XamlReader.Parse("<ControlTemplate><Border x:Name=\"PART_ContentHost\" /></ControlTemplate>", context);
        }

        public SelectableTextBlock()
        {
            IsReadOnly = true;
            TextWrapping = TextWrapping.Wrap;
            Template = controlTemplate;
        }
    }
}
