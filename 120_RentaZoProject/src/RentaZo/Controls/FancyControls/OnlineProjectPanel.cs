/*
 * Panel that fills its whole area with the MainBgColor of its own MainTabColorScheme instance,
 * which callers can swap through ColorScheme; the designer neither shows nor serializes that
 * property.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.FancyControls
{
    public class OnlineProjectPanel : Panel
    {

        static MainTabColorScheme colorScheme = new MainTabColorScheme();
        private MainTabColorScheme _colorScheme;
        public OnlineProjectPanel() 
        {
            _colorScheme = new MainTabColorScheme();
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MainTabColorScheme ColorScheme
        {
            get
            {
                return _colorScheme;
            }
            set
            {
                // Must not be null, since painting reads MainBgColor from it; the setter does not
                // invalidate, so a new scheme shows only at the next repaint.
                _colorScheme = value;
            }
        }

        protected override void OnPaintBackground( PaintEventArgs e )
        {
            Rectangle rectangle = new Rectangle( 0, 0, Width, Height );
            // Skips the fill when the invalidated region lies outside the panel.
            if( !e.ClipRectangle.IntersectsWith( rectangle ) )
                return;
            // Fills from this panel's own scheme, and base painting is never
            // called, so BackColor is not drawn.
            using( SolidBrush brush = new SolidBrush( _colorScheme.MainBgColor ) )
                e.Graphics.FillRectangle( brush, rectangle );
        }
    }
}
