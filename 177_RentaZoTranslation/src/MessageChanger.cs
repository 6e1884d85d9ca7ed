/*
 * Shows a status bar message for the lifetime of a using block: the constructor pushes an icon and
 * text onto a panel stack, and Dispose pops it.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using System.Drawing;
using RentaZo.Common.StatusbarHelper;

namespace RentaZo.Translation
{
    internal class MessageChanger : IDisposable
    {
        private PanelStack panelStack;

        internal MessageChanger(PanelStack panelStack, Image icon, string text)
        {
            this.panelStack = panelStack;
            panelStack.Push(new PanelStackItem(icon, text, null));
        }
        #region IDisposable Members

        public void Dispose()
        {
            panelStack.Pop();
        }

        #endregion
    }
}
