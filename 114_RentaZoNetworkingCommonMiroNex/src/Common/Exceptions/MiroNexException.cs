/*
 * Exception that carries a MiroNexKnownErrorType with its message. Only the two-argument
 * constructor sets ErrorType; the other two leave it at the enum's default.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common.Enums;

namespace RentaZo.Networking.Common.MiroNex.Common.Exceptions
{
	[Serializable]
	public class MiroNexException : Exception
	{
		public MiroNexKnownErrorType ErrorType { get; private set; }

		public MiroNexException()
		{
		}

		protected MiroNexException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public MiroNexException(string message, MiroNexKnownErrorType errorType)
			: base(message)
		{
			ErrorType = errorType;
		}
	}
}
