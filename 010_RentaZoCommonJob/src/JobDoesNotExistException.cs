/*
 * Serializable exception for a job that does not exist, with the usual constructor set, including
 * the protected constructor used when it is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Common.Job
{
	[Serializable]
	public class JobDoesNotExistException : ApplicationException
	{
		public JobDoesNotExistException() { }
		public JobDoesNotExistException(string message) : base(message) { }
		public JobDoesNotExistException(string message, Exception inner) : base(message, inner) { }
		protected JobDoesNotExistException(SerializationInfo info, StreamingContext context)
			: base(info, context) { }
	}
}
