using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace RentaZo.Controls.WPF
{
    /// <summary>
    /// A WinForms host of WPF content whose KeyDown handlers see a key before the hosted WPF content does; a key
    /// they mark handled goes no further (in no part of the first commit; the category selector and 120's document
    /// grid host their WPF views in it).
    /// </summary>
    public class ElementHostWithKeyPreview : ElementHost
    {
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            var e = new KeyEventArgs(keyData);
            OnKeyDown(e);
            return e.Handled || base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
