/*
 * Border that clips its child to a rounded rectangle matching its own corner radius and border
 * thickness. Each render recomputes the clip from the child's current size. The Child setter
 * remembers the new child's own local Clip value so it can be put back when that child is replaced
 * or removed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

using RentaZo.Controls.WPF.WPFSpark.Common;

namespace RentaZo.Controls.WPF.WPFSpark
{
    public class ClipBorder : Border
    {
        private Geometry clipRect;
        private object oldClip;

        protected override void OnRender(DrawingContext dc)
        {
            OnApplyChildClip();
            base.OnRender(dc);
        }

        public override UIElement Child
        {
            get
            {
                return base.Child;
            }
            set
            {
                // Assigning the same child again does nothing, so its saved clip is not
                // overwritten by the clip this border set.
                if (Child != value)
                {
                    if (Child != null)
                    {
                        // Puts back the outgoing child's saved local Clip value so the rounded
                        // clip from this border does not stay on it.
                        Child.SetValue(UIElement.ClipProperty, oldClip);
                    }

                    if (value != null)
                    {
                        oldClip = value.ReadLocalValue(UIElement.ClipProperty);
                    }
                    else
                    {
                        oldClip = null;
                    }

                    base.Child = value;
                }
            }
        }

        protected virtual void OnApplyChildClip()
        {
            UIElement child = Child;

            if (child != null)
            {
                // Rebuilt on every render so the clip follows the child's RenderSize after a
                // resize.
                clipRect = GeometryHelper.GetRoundRectangle(new Rect(Child.RenderSize), BorderThickness, CornerRadius);
                child.Clip = clipRect;
            }
        }
    }
}
