/*
 * Exception for a failed operation with a fixed English message naming it.
 * ThrowOrEncapsulateAndThrow rethrows an exception that is already a JobFailedException unchanged
 * and wraps any other one, so nested operations do not stack wrapper upon wrapper.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Common.Job
{
	[Serializable]
	public class JobFailedException : ApplicationException
	{
		public JobFailedException(string jobName)
			: base(string.Format("Operation {0} could not be completed due to errors.", jobName))
		{
		}
		public JobFailedException(string jobName, Exception inner)
			: base(string.Format("Operation {0} could not be completed due to errors.", jobName), inner)
		{
		}
		protected JobFailedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public static void ThrowOrEncapsulateAndThrow(string jobName, Exception innerEx)
		{
			if(innerEx is JobFailedException) throw innerEx;
			// A null innerEx also lands here and gives a JobFailedException with no inner
			// exception.
			throw new JobFailedException(jobName, innerEx);
		}
	}
}
