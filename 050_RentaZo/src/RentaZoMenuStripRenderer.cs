using System.Drawing;
using System.Windows.Forms;

namespace RentaZo
{
    /// <summary>
    /// Custom renderer for menu strips based on <see cref="RentaZoToolStripProfessionalRenderer"/>.
    /// It looks the same, expecpt that all menu panels have a solid fill, because we want to show
    /// menus in context menu strips too.
    /// </summary>
    internal class RentaZoMenuStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Kept alongside the base class copy so the overrides can read the menu-specific colours
        /// the base renderer does not expose.
        /// </summary>
        private RentaZoMenuStripColorTable ctb;

        /// <summary>
        /// Creates a new renderer based on a color table.
        /// </summary>
        /// <param name="ctb"></param>
        public RentaZoMenuStripRenderer(RentaZoMenuStripColorTable ctb)
            : base(ctb)
        {
            this.ctb = ctb;
        }

        /// <summary>
        /// Render the background of a menu strip item. (E.g.: when the mouse cursor
        /// is hovering the item.)
        /// </summary>
        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;

            // Drop-down items (those with an owner) and every item of a context menu get a full
            // solid fill, so the panel never shows the base renderer's gradient or image margin.
            if (e.Item is ToolStripMenuItem && (e.Item.OwnerItem != null || e.ToolStrip is ContextMenuStrip))
            {
                if (e.Item.Selected)
                {
                    using (Brush brushHover = new SolidBrush(ctb.MenuHover))
                    {
                        // Graphics here is in item coordinates, so the fill starts at the origin
                        // and uses only the item's size, not its bounds location.
                        g.FillRectangle(brushHover, new Rectangle(Point.Empty, e.Item.Bounds.Size));
                    }
                }
                else
                {
                    using (Brush brushBackground = new SolidBrush(ctb.MenuBackground))
                    {
                        g.FillRectangle(brushBackground, new Rectangle(Point.Empty, e.Item.Bounds.Size));
                    }
                }

                // Returning skips the base renderer entirely for these items, so no base highlight
                // is drawn over the solid fill.
                return;
            }

            // Top-level menu bar items: only the hovered-but-not-open state is custom drawn; open
            // (pressed) and idle states fall through to the base renderer.
            if (e.Item is ToolStripMenuItem && e.Item.OwnerItem == null)
            {
                if (e.Item.Selected && !e.Item.Pressed)
                {
                    using (Pen penMenuBorder = new Pen(ctb.MenuBorder))
                    {
                        // One pixel less than the item so the right and bottom edges of
                        // DrawRectangle stay inside the item, e.g. a 60x22 item gets a 59x21
                        // outline.
                        Size size = new Size(e.Item.Bounds.Width - 1, e.Item.Bounds.Height - 1);
                        g.DrawRectangle(penMenuBorder, new Rectangle(Point.Empty, size));
                    }
                    using (Brush brushBackground = new SolidBrush(ctb.MenuBackground))
                    {
                        // Inset by one pixel on each side so the fill leaves the border line just
                        // drawn visible; a 60x22 item is filled at 1,1 with 58x20.
                        Point location = new Point(1, 1);
                        Size size = new Size(e.Item.Bounds.Width - 2, e.Item.Bounds.Height - 2);
                        g.FillRectangle(brushBackground, new Rectangle(location, size));
                    }
                    return;
                }
            }

            base.OnRenderMenuItemBackground(e);
        }

        /// <summary>
        /// Renders the text in a menu item, taking the menu item's enabled state into account.
        /// </summary>
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // TextRenderer is used with the item's own format, so the colour is the only thing
            // chosen here.
            Color color = e.Item.Enabled ? ctb.EnabledMenuTextColor : ctb.DisabledMenuTextColor;
            TextRenderer.DrawText(e.Graphics, e.Text, e.TextFont, e.TextRectangle, color, e.TextFormat);
        }

        /// <summary>
        /// Renders the separator between menu items.
        /// </summary>
        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            // The whole separator is filled first so the area left of the line matches the solid
            // menu panel.
            using (Brush brush = new SolidBrush(ctb.MenuBackground))
            {
                e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, e.Item.Bounds.Size));
            }
            // The line starts this many pixels from the left so it begins after the image margin
            // column.
            const int separatorMarginLeft = 31;
            using (Pen pen = new Pen(ctb.Separator))
            {
                // Half the item height, e.g. 7 for a 15-pixel separator, puts the line in the
                // vertical middle.
                int y = e.Item.Bounds.Height / 2;
                int right = e.Item.Bounds.Right;
                e.Graphics.DrawLine(pen, separatorMarginLeft, y, right, y);
            }
        }

        /// <summary>
        /// Render the border on the toolstripitem. Fill the background with solid fill.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            base.OnRenderToolStripBorder(e);

            // ConnectedArea is the strip where an open drop-down meets its owner item; filling it
            // with the menu background joins the two without the base renderer's gap colour.
            if (e.ToolStrip is ToolStripDropDown)
            {
                if (!e.ConnectedArea.IsEmpty)
                {
                    using (Brush brushBackground = new SolidBrush(ctb.MenuBackground))
                    {
                        if (!e.ConnectedArea.IsEmpty)
                        {
                            e.Graphics.FillRectangle(brushBackground, e.ConnectedArea);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Render the image if a checked menu item.
        /// And fill it with solid fill.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            Rectangle imageRectangle = e.ImageRectangle;
            // Grows the check box by two pixels on every side, e.g. a 16x16 image area becomes
            // 20x20 at two pixels up and left.
            imageRectangle.Inflate(2, 2);

            using (Brush brushBackground = new SolidBrush(ctb.CheckBackground))
            {
                e.Graphics.FillRectangle(brushBackground, imageRectangle);
            }

            using (Pen borderPen = new Pen(ctb.MenuBorder))
            {
                e.Graphics.DrawRectangle(borderPen, imageRectangle);
            }

            if (e.Image != null)
            {
                // The image is drawn through the override below so a disabled item shows its check
                // image greyed.
                OnRenderItemImage(e);
            }
        }

        /// <summary>
        /// Render the image of a menu item. If the menu item is not enabled,
        /// then its image is drawn disabled.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            if (e.Image != null)
            {
                if (e.Item.Enabled)
                { 
                    e.Graphics.DrawImage(e.Image, e.ImageRectangle);
                }
                else
                {
                    // Draws at the rectangle's location only, so the image keeps its own size
                    // rather than being scaled to the rectangle.
                    ControlPaint.DrawImageDisabled(e.Graphics, e.Image, e.ImageRectangle.X, e.ImageRectangle.Y, Color.Transparent);
                }
            }
        }
    }
}
