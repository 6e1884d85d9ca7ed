using System;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;

namespace RentaZo.Project
{
	/// <summary>
	/// (In no part; written from its callers: OnlineServerProjectController, which stops the update of an online project's
	/// documents with it.) The processing of a project failed: Throw raises it with a message already localised for the user,
	/// or around the exception that stopped the processing, with that exception's message.
	/// </summary>
	[Serializable]
	public class ProjectProcessingException : Exception
	{
		public ProjectProcessingException(string message)
			: base(message)
		{
		}

		public ProjectProcessingException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected ProjectProcessingException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>Always throws: the failure with the given message.</summary>
		public static void Throw(string message)
		{
			throw new ProjectProcessingException(message);
		}

		/// <summary>Always throws: a processing failure goes on as it is (its stack kept), any other exception inside one.</summary>
		public static void Throw(Exception exception)
		{
			if (exception is ProjectProcessingException)
				ExceptionDispatchInfo.Capture(exception).Throw();
			throw new ProjectProcessingException(exception.Message, exception);
		}
	}
}
