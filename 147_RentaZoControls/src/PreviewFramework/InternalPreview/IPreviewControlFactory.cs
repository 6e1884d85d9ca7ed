/*
 * Creates the preview control that matches a given preview type.
 */
using System.Windows.Forms;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    public interface IPreviewControlFactory
    {
        IPreviewControl CreatePreviewControl(PreviewTypes previewType);
    }
}
