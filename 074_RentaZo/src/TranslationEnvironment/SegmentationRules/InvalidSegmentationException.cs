using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationEnvironment.SegmentationRules
{
    /// <summary>
    /// Exception class to throws it during a failed segmentation rule opening.
    /// </summary>
    [Serializable]
    public class InvalidSegmentationException : Exception
    {
        /// <summary>
        /// Its message is a resource key, not display text; see SegmentationHandler.
        /// </summary>
        public InvalidSegmentationException() { }
        public InvalidSegmentationException(string message) : base(message) { }
        public InvalidSegmentationException(string message, Exception inner) : base(message, inner) { }
        protected InvalidSegmentationException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
