/*
 * Hosts the preview controls of documents: a control is registered under a document guid and shown
 * by the same guid. Other calls show the loading, no-preview, empty and error views. SyncInvoke
 * runs an action and returns a bool, and exceptions and warnings are handed to the host.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    public interface IPreviewHostControl
    {
        void RegisterPreviewControl(Guid documentGuid, IPreviewControl previewControl);
        void DisplayLoadingControl();
        void DisplayNoPreviewControl();
        void DisplayEmptyPreviewControl();
        void DisplayNoPreviewErrorControl();
        void DisplayPreviewUpdateErrorIfNeeded();
        void DisplayPreviewControl(Guid documentGuid);

        bool SyncInvoke(Action myActionToInvoke);
        void HandleException(Exception exception);
        void HandleWarning(string message, Exception exception);
    }
}
