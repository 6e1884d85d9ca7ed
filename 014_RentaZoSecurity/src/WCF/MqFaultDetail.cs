using System;
using System.Runtime.Serialization;
using Bridarix.Utils;

namespace RentaZo.Security.WCF
{
    /// <summary>
    /// Stores all information that has to be sent to the client after an exception has been
    /// encoutered while handling a request.
    /// </summary>
    [DataContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public class MqFaultDetail
    {
        [DataMember]
        private readonly byte[] originalExceptionSerialized;

        /// <summary>
        /// The exception that was thrown by the server.
        /// </summary>
        public byte[] OriginalExceptionSerialized
        {
            get
            {
                return this.originalExceptionSerialized;
            }
        }

        /// <summary>
        /// Stores the serialized version of the exception.
        /// </summary>
        public MqFaultDetail(Exception exception)
        {
            this.originalExceptionSerialized = SerializationHelper.SerializeToMemory(exception).GetBuffer();
        }
    }
}
