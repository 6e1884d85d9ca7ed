using System;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    /// <summary>
    /// Class for generating preview control.
    /// </summary>
    public class PreviewControlFactory : IPreviewControlFactory
    {
        /// <summary>
        /// Creates the preview control.
        /// </summary>
        /// <param name="previewType">Type of the preview control we want.</param>
        /// <returns>The created control which implements <see cref="IPreviewControl"/>.</returns>
        public IPreviewControl CreatePreviewControl(PreviewTypes previewType)
        {
            // Only the Original and Easyling preview types are supported; any other value throws,
            // so a new preview type needs its own case here.
            switch (previewType)
            {
                case PreviewTypes.RentaZo:
                    return new RentaZoPreviewControl();
                case PreviewTypes.Easyling:
                    return new EasylingPreviewControl();
                default:
                    throw new ApplicationException("Unexpected case.");
            }
        }
    }
}
