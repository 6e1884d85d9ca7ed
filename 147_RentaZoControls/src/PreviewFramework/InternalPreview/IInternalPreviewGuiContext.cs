/*
 * Callbacks a preview uses to select a row, refresh the highlight and run an action synchronously.
 */
using System;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    public interface IInternalPreviewGuiContext
    {
        bool SetPreviewRowActive(int activeRowIndex);
        void ForceUpdateHighlightInPreview();
        void SyncInvoke(Action action);
    }
}
