using System;
using RentaZo.Common;
using RentaZo.Common.Resources;

namespace RentaZo.Common
{
	/// <summary>
	/// Exception used when the client is too old for the server.
	/// </summary>
	[Serializable()]
	public class IncompatibleClientException : UserException
	{
        /// <summary>
        /// Always uses the same resource id and a null argument array, so no values are supplied
        /// for its placeholders.
        /// </summary>
        public IncompatibleClientException()
            : base(ExceptionMessageSources.DocConverter, "Server.IncompatibleClientException", (string[])null)
        {
        }

        protected IncompatibleClientException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
		{
		}
	}
}
