using System.Windows.Forms;

namespace RentaZo.Project
{
    /// <summary>
    /// Helper class to share contect menu actions between the new WPF based HierarchicalListView and the WinForms go-around
    /// </summary>
    internal static class TranslationsTabContextMenuHelper
    {

        /// <summary>
        /// Visible separators in any WinForms context menu will be hidden if a previous separator was already visible
        /// </summary>
        /// <param name="contextMenuStrip"></param>
        public static void HideDuplicatedSeparators(ContextMenuStrip contextMenuStrip)
        {
            // True while the last visible item seen was a separator. Hidden items are skipped, so
            // two separators with only invisible items between them count as adjacent.
            bool previousSeparator = false;
            for (int i = 0; i < contextMenuStrip.Items.Count; i++)
            {
                // Called from Opened: ToolStripItem.Visible reads false while the menu is not
                // shown, so this only works once the menu is on screen.
                if (contextMenuStrip.Items[i].Visible)
                {
                    if ((contextMenuStrip.Items[i] as ToolStripSeparator) != null)
                    {
                        // This only ever hides items. A leading or trailing separator is left as
                        // it is.
                        if (previousSeparator)
                            contextMenuStrip.Items[i].Visible = false;
                        else
                            previousSeparator = true;
                    }
                    else
                        previousSeparator = false;
                }
            }
        }
    }
}
