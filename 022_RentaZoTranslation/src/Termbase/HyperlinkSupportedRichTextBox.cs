/*
 * A rich text box whose content is rebuilt from scratch each time any of its four dependency
 * properties changes. The rebuilt paragraph holds the optional FirstRun followed by a space, then
 * the segments of LongText in order. Link segments become clickable Hyperlinks that open through
 * Process.Start, and plain segments become runs in the normal style. A link segment that cannot be
 * turned into a Uri is shown as plain text instead.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using RentaZo.Controls.Utils;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation.Termbase
{
    [NonLocalized]
    public partial class HyperlinkSupportedRichTextBox : RichTextBox
    {
        /// <summary>
        /// All four properties share one change callback, so setting any of them clears and
        /// rebuilds the whole document with the current values of all four.
        /// </summary>
        public static readonly DependencyProperty LongTextProperty = DependencyProperty.Register("LongText", typeof(string), typeof(HyperlinkSupportedRichTextBox), new PropertyMetadata(null, propertyChanged));
        public static readonly DependencyProperty FirstRunProperty = DependencyProperty.Register("FirstRun", typeof(Run), typeof(HyperlinkSupportedRichTextBox), new PropertyMetadata(null, propertyChanged));
        public static readonly DependencyProperty NormalTextStyleProperty = DependencyProperty.Register("NormalTextStyle", typeof(Style), typeof(HyperlinkSupportedRichTextBox), new PropertyMetadata(null, propertyChanged));
        public static readonly DependencyProperty HyperlinkStyleProperty = DependencyProperty.Register("HyperlinkStyle", typeof(Style), typeof(HyperlinkSupportedRichTextBox), new PropertyMetadata(null, propertyChanged));

        public HyperlinkSupportedRichTextBox()
        {
            this.InitializeComponent();
        }

        public string LongText
        {
            get => (string)GetValue(LongTextProperty);
            set => SetValue(LongTextProperty, value);
        }

        public Run FirstRun
        {
            get => (Run)GetValue(FirstRunProperty);
            set => SetValue(FirstRunProperty, value);
        }

        public Style NormalTextStyle
        {
            get => (Style)GetValue(NormalTextStyleProperty);
            set => SetValue(NormalTextStyleProperty, value);
        }

        public Style HyperlinkStyle
        {
            get => (Style)GetValue(HyperlinkStyleProperty);
            set => SetValue(HyperlinkStyleProperty, value);
        }

        private static void propertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for this type, so the direct cast holds.
            var textBox = (HyperlinkSupportedRichTextBox)d;
            textBox.RefreshContent();
        }

        private void RefreshContent()
        {
            // Clearing first means repeated changes never stack content; the previous paragraph is
            // dropped from the document but still owns its inlines.
            Document.Blocks.Clear();

            Paragraph paragraph = new Paragraph();

            var firstRun = FirstRun;
            if (firstRun != null)
            {
                (firstRun.Parent as Paragraph)?.Inlines.Remove(firstRun);
                paragraph.Inlines.Add(firstRun);
                paragraph.Inlines.Add(" ");
            }

            if (LongText == null)
            {
                return;
            }

            // The helper yields the text as an ordered list of segments, each flagged as a link or
            // plain text, so the loop preserves the original reading order.
            var hyperlinks = HyperlinkFromStringHelper.GetHyperlinksAndTextsFromString(LongText);
            for (var i = 0; i < hyperlinks.Count; i++)
            {
                var hyperlink = hyperlinks[i];
                if (hyperlink.IsHyperlink)
                {
                    try
                    {
                        Uri uri = new Uri(hyperlink.Value.StartsWith("www", true, CultureInfo.CurrentCulture) ? String.Format(CultureInfo.CurrentCulture, "http://{0}", hyperlink.Value) : hyperlink.Value);
                        var h = new Hyperlink
                        {
                            NavigateUri = uri
                        };
                        h.Style = HyperlinkStyle;
                        // The handler opens the target and marks the event handled, so clicks do
                        // not rely on any hosting navigation container.
                        h.RequestNavigate += new RequestNavigateEventHandler(HyperLink_RequestNavigate);
                        h.IsEnabled = true;
                        // The link shows the segment text exactly as written, not the possibly
                        // prefixed Uri.
                        h.Inlines.Add(hyperlink.Value);
                        paragraph.Inlines.Add(h);
                    }
                    catch (Exception)
                    {
                        // Any exception from building the Uri leaves the segment visible as normal
                        // text rather than dropping it.
                        paragraph.Inlines.Add(new Run(hyperlink.Value) { Style = NormalTextStyle });
                    }
                }
                else
                {
                    paragraph.Inlines.Add(new Run(hyperlink.Value) { Style = NormalTextStyle });
                }
            }

            Document.Blocks.Add(paragraph);
        }

        private void HyperLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The absolute form of the Uri is handed to Process.Start so the system opens it, and
            // Handled stops further routing of the event.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
