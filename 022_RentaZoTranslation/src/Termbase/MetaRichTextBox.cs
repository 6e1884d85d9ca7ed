/*
 * A rich text box that shows an array of metadata entries as a single paragraph. Each entry is
 * written as its name plus ": " in the high style, then its value split into plain and link
 * segments, with "; " between entries. Any of the four dependency properties triggers a full
 * rebuild through RefreshContent. Link segments become Hyperlinks opened through Process.Start,
 * and segments that fail to parse as a Uri fall back to low-style text like the other value text.
 */
using RentaZo.Utils.Gui;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Navigation;
using RentaZo.Controls.Utils;
using RentaZo.Translation.Termbase.Models;

namespace RentaZo.Translation.Termbase
{
    [NonLocalized]
    public partial class MetaRichTextbox : RichTextBox
    {
        /// <summary>
        /// All four properties share one callback, so a change to the array or to any of the three
        /// styles rebuilds the document.
        /// </summary>
        public static readonly DependencyProperty MetasProperty = DependencyProperty.Register("Metas", typeof(TBMeta[]), typeof(MetaRichTextbox), new PropertyMetadata(null, propertyChanged));
        public static readonly DependencyProperty MetaStyleHighProperty = DependencyProperty.Register("MetaStyleHigh", typeof(Style), typeof(MetaRichTextbox), new PropertyMetadata(null, propertyChanged));
        public static readonly DependencyProperty MetaStyleLowProperty = DependencyProperty.Register("MetaStyleLow", typeof(Style), typeof(MetaRichTextbox), new PropertyMetadata(null, propertyChanged));
        public static readonly DependencyProperty HyperlinkStyleProperty = DependencyProperty.Register("HyperlinkStyle", typeof(Style), typeof(MetaRichTextbox), new PropertyMetadata(null, propertyChanged));

        public TBMeta[] Metas
        {
            get => (TBMeta[])GetValue(MetasProperty);
            set => SetValue(MetasProperty, value);
        }

        private static void propertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only on this type, so the cast yields this control.
            var largeTextWithHyperlink = d as MetaRichTextbox;
            largeTextWithHyperlink.RefreshContent();
        }

        public Style MetaStyleHigh
        {
            get => (Style)GetValue(MetaStyleHighProperty);
            set => SetValue(MetaStyleHighProperty, value);
        }

        public Style MetaStyleLow
        {
            get => (Style)GetValue(MetaStyleLowProperty);
            set => SetValue(MetaStyleLowProperty, value);
        }

        public Style HyperlinkStyle
        {
            get => (Style)GetValue(HyperlinkStyleProperty);
            set => SetValue(HyperlinkStyleProperty, value);
        }

        public MetaRichTextbox()
        {
            this.InitializeComponent();
            // The lookup follows InitializeComponent, which loads the control's markup and with it
            // the resources it declares.
            Style = this.Resources["RichTextBoxCopyableStyle"] as Style;
        }

        protected void RefreshContent()
        {
            // Clearing happens before the null check, so setting Metas to null leaves an empty
            // document rather than stale content.
            Document.Blocks.Clear();

            if (Metas == null)
            {
                return;
            }

            Paragraph paragraph = new Paragraph();

            for (int i = 0; i < Metas.Length; i++)
            {
                var meta = Metas[i];
                Run metaName = new Run(meta.Name + ": ") { Style = MetaStyleHigh };      // Ez az azonosító resource

                paragraph.Inlines.Add(metaName);
                // The value is split into ordered segments; plain ones use the low style, so names
                // stand out from values.
                var hyperlinks = HyperlinkFromStringHelper.GetHyperlinksAndTextsFromString(meta.Value);
                for (var j = 0; j < hyperlinks.Count; j++)
                {
                    var hyperlink = hyperlinks[j];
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
                            h.RequestNavigate += new RequestNavigateEventHandler(HyperLink_RequestNavigate);
                            h.IsEnabled = true;
                            // The link text is the segment as written, not the prefixed Uri.
                            h.Inlines.Add(hyperlink.Value);
                            paragraph.Inlines.Add(h);
                        }
                        catch (Exception)
                        {
                            // Any exception while building the Uri keeps the segment visible as
                            // low-style text.
                            paragraph.Inlines.Add(new Run(hyperlink.Value) { Style = MetaStyleLow });
                        }
                    }
                    else
                    {
                        paragraph.Inlines.Add(new Run(hyperlink.Value) { Style = MetaStyleLow });
                    }
                }
                // isLast is true for every entry except the final one, so "; " appears only
                // between entries; with three metas, separators follow indexes 0 and 1 but not 2.
                var isLast = !(i == Metas.Length - 1);
                if (isLast)
                {
                    Run separator = new Run("; ") { Style = MetaStyleHigh };
                    paragraph.Inlines.Add(separator);
                }
            }

            Document.Blocks.Add(paragraph);
        }

        private void HyperLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The absolute Uri is passed to Process.Start so the system opens it; Handled stops
            // further routing.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
