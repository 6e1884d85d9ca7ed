/*
 * Factory that builds a new PreviewOperationExecuter on every call. Each executer is bound to the
 * given document GUID and preview control, and nothing is cached or shared between calls.
 */
using System;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    using RentaZo.Controls;
    using RentaZo.Controls.PreviewFramework;
    using RentaZo.CoreStructures;

    internal class PreviewOperationExecuterFactory : IPreviewOperationExecuterFactory
    {
        public IPreviewOperationExecuter CreateExecuter(Guid documentGuid, IPreviewControl previewControl)
        {
            return new PreviewOperationExecuter(documentGuid, previewControl);
        }
    }
}
