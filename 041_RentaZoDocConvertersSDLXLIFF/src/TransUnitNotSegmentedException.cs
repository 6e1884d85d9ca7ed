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
        /// The serialized state in info is not read back, so a deserialized instance carries no
        /// message or inner exception.
        /// </summary>
        protected TransUnitNotSegmentedException(SerializationInfo info, StreamingContext context) : base() { }
    }
}
