// Written for this build from its one caller (ClipBorder.OnApplyChildClip): the first commit uses
// GeometryHelper.GetRoundRectangle but holds no such class.
using System;
using System.Windows;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.WPFSpark.Common
{
    public static class GeometryHelper
    {
        /// <summary>
        /// The rounded rectangle that fits inside a border of the given thickness and corner radius:
        /// each corner's radius is the border's less half of the thicker of its two sides.
        /// </summary>
        public static Geometry GetRoundRectangle(Rect baseRect, Thickness thickness, CornerRadius cornerRadius)
        {
            double topLeft = Math.Max(0, cornerRadius.TopLeft - Math.Max(thickness.Left, thickness.Top) / 2);
            double topRight = Math.Max(0, cornerRadius.TopRight - Math.Max(thickness.Right, thickness.Top) / 2);
            double bottomRight = Math.Max(0, cornerRadius.BottomRight - Math.Max(thickness.Right, thickness.Bottom) / 2);
            double bottomLeft = Math.Max(0, cornerRadius.BottomLeft - Math.Max(thickness.Left, thickness.Bottom) / 2);

            var geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(new Point(baseRect.Left + topLeft, baseRect.Top), true, true);
                context.LineTo(new Point(baseRect.Right - topRight, baseRect.Top), true, true);
                context.ArcTo(new Point(baseRect.Right, baseRect.Top + topRight), new Size(topRight, topRight), 0, false, SweepDirection.Clockwise, true, true);
                context.LineTo(new Point(baseRect.Right, baseRect.Bottom - bottomRight), true, true);
                context.ArcTo(new Point(baseRect.Right - bottomRight, baseRect.Bottom), new Size(bottomRight, bottomRight), 0, false, SweepDirection.Clockwise, true, true);
                context.LineTo(new Point(baseRect.Left + bottomLeft, baseRect.Bottom), true, true);
                context.ArcTo(new Point(baseRect.Left, baseRect.Bottom - bottomLeft), new Size(bottomLeft, bottomLeft), 0, false, SweepDirection.Clockwise, true, true);
                context.LineTo(new Point(baseRect.Left, baseRect.Top + topLeft), true, true);
                context.ArcTo(new Point(baseRect.Left + topLeft, baseRect.Top), new Size(topLeft, topLeft), 0, false, SweepDirection.Clockwise, true, true);
            }
            geometry.Freeze();
            return geometry;
        }
    }
}
