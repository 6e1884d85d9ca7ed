/*
 * Exposes the parent form and the active row index, and sets the active row.
 */
using System.Windows.Forms;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    public interface IPreviewGuiContext
    {
        Form ParentForm { get; }
        int ActiveRowIndex { get; }

        bool SetPreviewRowActive(int activeRowIndex);
    }
}
