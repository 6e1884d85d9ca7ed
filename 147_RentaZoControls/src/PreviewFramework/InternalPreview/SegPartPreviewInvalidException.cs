/*
 * Exception raised when the loaded segment-part location container reports no valid content, with
 * the serialization constructor that the Serializable attribute expects.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    [Serializable()]
    class SegPartPreviewInvalidException : System.Exception
    {

        public SegPartPreviewInvalidException()
            : base()
        {
        }

        protected SegPartPreviewInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
