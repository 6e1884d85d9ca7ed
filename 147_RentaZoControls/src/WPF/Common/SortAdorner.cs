using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// (In no part of the first commit; written from its users, 120's CMS Gateway list views.) The sort arrow
    /// drawn over a list column header: pointing up for an ascending sort, down for a descending one, at the
    /// header's right edge.
    /// </summary>
    public class SortAdorner : Adorner
    {
        private static readonly Geometry ascendingGeometry = Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
        private static readonly Geometry descendingGeometry = Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");

        public SortAdorner(UIElement element, ListSortDirection direction)
            : base(element)
        {
            Direction = direction;
        }

        public ListSortDirection Direction { get; private set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // A header narrower than the arrow and its margin gets none.
            if (AdornedElement.RenderSize.Width < 20)
                return;

            var transform = new TranslateTransform(AdornedElement.RenderSize.Width - 15, (AdornedElement.RenderSize.Height - 5) / 2);
            drawingContext.PushTransform(transform);
            drawingContext.DrawGeometry(Brushes.Black, null, Direction == ListSortDirection.Ascending ? ascendingGeometry : descendingGeometry);
            drawingContext.Pop();
        }
    }
}
