/*
 * Panel that paints its own backdrop as three vertical gradient bands and owns a set of paint
 * resources built from its color scheme. Replacing ColorScheme disposes the old resources and
 * builds new ones from the new scheme, and Dispose releases the current set once. Resizing
 * invalidates the panel, so the bands follow the new size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;


namespace RentaZo.Controls.FancyControls
{
    public class OnlineProjectPanel : Panel
    {
        private MainTabColorScheme _colorScheme;
        private MainTabPaintResources _paintResources;

        public OnlineProjectPanel()
        {
            this._colorScheme = new MainTabColorScheme();
            this._paintResources = new MainTabPaintResources(this._colorScheme);
        }

        /// <summary>
        /// Hidden from the property grid and from designer-generated code, so the scheme can only
        /// be set in code.
        /// </summary>
        [
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)
        ]
        public MainTabColorScheme ColorScheme
        {
            get
            {
                return this._colorScheme;
            }

            set
            {
                _colorScheme = value;
                // The old set is released before it is replaced. Each set copies colors when it is
                // built, so changing the scheme object in place does not reach it.
                _paintResources.Dispose();
                _paintResources = new MainTabPaintResources(_colorScheme);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != _paintResources)
                {
                    _paintResources.Dispose();
                }
                // Setting the field to null makes a second Dispose skip the set that was already
                // released.
                _paintResources = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // draw side bar
            Graphics g = e.Graphics;

            Color gradientTop = Color.FromArgb(240, 240, 240);
            Color gradientBottom = Color.FromArgb(175, 180, 210);
            Color gradientTop2 = Color.FromArgb(245, 245, 245);
            Color gradientBottom2 = Color.FromArgb(199, 203, 224);            

            // The brush rectangle is one pixel wide and spans y = -1 to Height. In vertical mode
            // only its height matters, so the gradient repeats across any width.
            using (var brush = new LinearGradientBrush(new Rectangle(0, -1, 1, this.Height + 1), gradientTop, gradientBottom, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, new Rectangle(0, 0, 10, this.Height));
                // Bands: x 0 to 9 and x 212 to the right edge use the darker gradient, and x 10 to
                // 211 uses the lighter one.
                g.FillRectangle(brush, new Rectangle(212, 0, this.Width-212, this.Height));
            }

            using (var brush = new LinearGradientBrush(new Rectangle(0, -1, 1, this.Height + 1), gradientTop2, gradientBottom2, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, new Rectangle(10, 0, 202, this.Height));
            }
        }

        /// <summary>
        /// Left empty, so no background is erased before OnPaint draws the bands.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
    }
}
