/*
 * Exception with no message or extra data, thrown by UpdateOperation when the preview control
 * reports a failed update. The protected constructor supports serialization.
 */
namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class UpdateSegmentRangeFailedException : Exception
    {
        public UpdateSegmentRangeFailedException()
        {
        }

        protected UpdateSegmentRangeFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
