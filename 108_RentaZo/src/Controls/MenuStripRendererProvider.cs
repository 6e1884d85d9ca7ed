/*
 * Holds one static renderer that ContextMenuStripEx menus take when they are constructed.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace RentaZo.Controls
{
    public class MenuStripRendererProvider
    {
        public static ToolStripProfessionalRenderer TheRenderer;

        /// <summary>
        /// When TheRenderer is null the menu keeps its default renderer; menus made before
        /// TheRenderer is set are not updated.
        /// </summary>
        public static void UpdateMenuRenderer(ContextMenuStrip menuStrip)
        {
            if (TheRenderer != null)
            {
                menuStrip.Renderer = TheRenderer;
            }
        }
    }
}
