/*
 * Exposes a paragraph's inline content as a dependency property that can be assigned or bound, and
 * each new value replaces whatever inlines the paragraph held before.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace RentaZo.Controls.WPF.Common
{
	public class ParagraphEx : Paragraph
    {
        public InlineCollection InlineCollection
        {
            get { return (InlineCollection)GetValue(InlineCollectionProperty); }
            set { SetValue(InlineCollectionProperty, value); }
        }
        /// <summary>
        /// The change callback clears the paragraph's existing inlines first, so the old content
        /// goes even when the new value is not usable.
        /// </summary>
        public static readonly DependencyProperty InlineCollectionProperty =
            DependencyProperty.Register("InlineCollection", typeof(InlineCollection), typeof(ParagraphEx), new UIPropertyMetadata(
                new PropertyChangedCallback(
                    (sender, args) =>
                    {
                        ParagraphEx para = sender as ParagraphEx;

                        if (para != null)
                        {
                            // clear Paragraph
                            para.Inlines.Clear();
                            // get InlineCollection
                            InlineCollection inlines = args.NewValue as InlineCollection;
                            // A null value, or one that is not an InlineCollection, leaves the
                            // paragraph empty; otherwise ToList copies the source before AddRange
                            // adds each inline here.
                            if (inlines != null)
                            {
                                // add Inlines
                                para.Inlines.AddRange(inlines.ToList());
                            }
                        }
                    }
                )
            )
        );
    }
}
