namespace RentaZo.Common.AsyncWorkUnit
{
	using System;
	using System.Runtime.Serialization;
	using RentaZo.Common;

	/// <summary>
	/// An exception that is thrown if a work unit job failed to process.
	/// </summary>
	[Serializable]
	public class WorkUnitProcessingException : UserException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:RentaZo.Common.AsyncWorkUnit.WorkUnitProcessingException" /> class.
		/// </summary>
		/// <remarks>
		/// </remarks>
		public WorkUnitProcessingException()
			: base(default(ExceptionMessageSources), "WorkUnitProcessing.Exception.Caption")
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="T:RentaZo.Common.AsyncWorkUnit.WorkUnitProcessingException" /> class.
		/// Constructs a WorkUnitProcessingException instance filling all parameters.
		/// </summary>
		/// <param name="messageSource">Source of message, the string ID is resolved from this.</param>
		/// <param name="stringID">The StringID is the resource ID of the message, from the .JOBTEXT file.</param>
		/// <param name="arguments">Server-side arguments to fill in to the message.</param>
		/// <param name="e">inner Exception</param>
		public WorkUnitProcessingException(ExceptionMessageSources messageSource, string stringID, string[] arguments, Exception e) : base(messageSource, stringID, arguments, e) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="T:RentaZo.Common.AsyncWorkUnit.WorkUnitProcessingException" /> class.
		/// Constructs a WorkUnitProcessingException instance with no arguments and no inner exception.
		/// </summary>
		/// <param name="messageSource">Source of message, the string ID is resolved from this.</param>
		/// <param name="stringID">The StringID is the resource ID of the message, from the .JOBTEXT file.</param>
		/// <param name="arguments">Server-side arguments to fill in to the message.</param>
		public WorkUnitProcessingException(ExceptionMessageSources messageSource, string stringID, params string[] arguments) : base(messageSource, stringID, arguments) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="T:RentaZo.Common.AsyncWorkUnit.WorkUnitProcessingException" /> class.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected WorkUnitProcessingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
