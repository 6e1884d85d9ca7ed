/*
 * Adorner that draws one styled TextBlock, which holds a fixed label, over the adorned element.
 */
namespace RentaZo.Controls.WPF.Common
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    public class AdornerLabel
        : Adorner
    {
        private TextBlock _textBlock;

        public AdornerLabel(UIElement adornedElement, string label, Style labelStyle)
                : base(adornedElement)
        {
            _textBlock = new TextBlock();
            _textBlock.Style = labelStyle;

            _textBlock.Text = label;
        }

        /// <summary>
        /// Measures the text but reports the whole constraint, so the adorner claims all of the
        /// space it is offered rather than the size of the text.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            _textBlock.Measure(constraint);

            return constraint;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _textBlock.Arrange(new Rect(finalSize));

            return finalSize;
        }

        /// <summary>
        /// The index is ignored because VisualChildrenCount is fixed at 1, so the TextBlock is the
        /// only child ever returned.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _textBlock;
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }
    }
}
