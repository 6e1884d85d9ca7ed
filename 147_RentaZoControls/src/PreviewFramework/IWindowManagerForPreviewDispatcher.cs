/*
 * Lets the preview dispatcher make a document active by its Guid, getting a bool back.
 */
using System;

namespace RentaZo.Controls.PreviewFramework
{
    public interface IWindowManagerForPreviewDispatcher
    {
        bool SetDocumentActive(Guid documentGuid);
    }
}
