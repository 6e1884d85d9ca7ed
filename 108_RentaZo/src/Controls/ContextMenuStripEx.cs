/*
 * Builds context menus that take the shared renderer from MenuStripRendererProvider at
 * construction, from either constructor, when one is set.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace RentaZo.Controls
{
    public class ContextMenuStripEx : ContextMenuStrip
    {
        public ContextMenuStripEx()
        {
            MenuStripRendererProvider.UpdateMenuRenderer(this);
        }

        public ContextMenuStripEx(IContainer container)
            : base(container)
        {
            MenuStripRendererProvider.UpdateMenuRenderer(this);
        }
    }
}
