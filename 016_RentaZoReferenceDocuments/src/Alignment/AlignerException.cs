namespace RentaZo.ReferenceDocuments.Alignment
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// General exception class for the aligner task.
	/// </summary>
	[Serializable]
	public class AlignerException : ApplicationException
	{
		/// <summary>
		/// Constructor for AlignerException.
		/// </summary>
		/// <param name="msg">Error message.</param>
		public AlignerException(string msg)
			: base(msg)
		{
		}

		/// <summary>
		/// Constructor for AlignerException.
		/// </summary>
		/// <param name="msg">Error message.</param>
		/// <param name="ex">The original exception.</param>
		public AlignerException(string msg, Exception ex)
			: base(msg, ex)
		{
		}

		/// <summary>
		/// Constructor for AlignerException. It is required for the exception.
		/// Does nothing currently.
		/// </summary>
		protected AlignerException(SerializationInfo info,
			StreamingContext context)
			: base(info, context)
		{
		}
	}
}
