using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable()]
    public class PreTranslateMTLookupException : Exception
    {
        public PreTranslateMTLookupException() : base() { }

        /// <summary>
        /// Required so the binary formatter can rebuild the exception on the receiving side.
        /// </summary>
        protected PreTranslateMTLookupException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #region ISerializable Members

        /// <summary>
        /// Collects information from the specified System.Runtime.Serialization.SerializationInfo
        /// object and serializes it.
        /// </summary>
        /// <param name="info">System.Runtime.Serialization.SerializationInfo object, which holds all the data necessary to serialize or deserialize the object.</param>
        /// <param name="context">System.Runtime.Serialization.StreamingContext object, which describes the source and destination of the serialized stream.</param>
        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The class adds no state, so only the base Exception data is written.
            base.GetObjectData(info, context);
        }
        #endregion
    }
}
