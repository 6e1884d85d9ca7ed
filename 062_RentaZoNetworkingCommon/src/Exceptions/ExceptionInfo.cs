/*
 * Copies an exception's message, source and runtime type name into a protobuf record, recursing
 * through the inner-exception chain. ToException turns the record back into a plain Exception.
 */
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Exceptions
{
	[ProtoContract]
	public class ExceptionInfo
	{
		#region Variables
		[ProtoMember(1)]
		public string Message;

		[ProtoMember(2)]
		public ExceptionInfo InnerException;

		[ProtoMember(3)]
		public string Source;

		[ProtoMember(4)]
		public string ExceptionType;
		#endregion

		#region Constructors
		public ExceptionInfo()
		{
		}

		public ExceptionInfo(Exception e)
		{
			Message = e.Message;
			// A chain of three exceptions becomes three nested records, and a null inner exception
			// ends the chain.
			InnerException = e.InnerException == null ? null : new ExceptionInfo(e.InnerException);
			Source = e.Source;
			ExceptionType = e.GetType().ToString();
		}
		#endregion

		#region Methods
		public Exception ToException()
		{
			// The original type is not restored. A generic Exception carries the fields as text,
			// and the inner chain is rebuilt the same way.
			return new Exception("Message: " + Message + "\nSource: " + Source + "\nOriginal exception type: " + ExceptionType, (InnerException != null ? InnerException.ToException() : null));
		}
		#endregion
	}
}
