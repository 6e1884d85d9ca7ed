using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverters.SDLXLIFF
{
    [Serializable()]
    public class TransUnitNotSegmentedException : Exception
    {
        public TransUnitNotSegmentedException() : base() {}
        public TransUnitNotSegmentedException(string message) : base(message) {}
        public TransUnitNotSegmentedException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// The serialized state in info is read back, so a deserialized instance carries its
        /// message and inner exception.
        /// </summary>
        protected TransUnitNotSegmentedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
