using System.Windows.Forms.Integration;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// Releases a WinForms host of WPF content: the hosted WPF child is detached first, so it does not keep
    /// the host (and the form around it) alive, then the host is disposed. Written from its callers.
    /// </summary>
    public static class ElementHostHelper
    {
        public static void DisposeElementHost(ElementHost elementHost)
        {
            if (elementHost == null || elementHost.IsDisposed)
            {
                return;
            }
            elementHost.Child = null;
            elementHost.Parent?.Controls.Remove(elementHost);
            elementHost.Dispose();
        }
    }
}
