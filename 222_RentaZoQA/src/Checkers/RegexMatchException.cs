using System;
using System.Runtime.Serialization;

namespace RentaZo.QA.Checkers
{
	/// <summary>
	/// Exception class for errors encountered when using the regex match QA filters.
	/// </summary>
	[Serializable]
	public class RegexMatchException : Exception
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public RegexMatchException()
			: base()
		{
		}

		/// <summary>
		/// Serialization constructor. We don't remember anything about the serializationInfo, we simply pass it on.
		/// </summary>
		/// <param name="info">Exception serialization data.</param>
		/// <param name="context">Streaming context object.</param>
		protected RegexMatchException( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message">Exception description.</param>
		public RegexMatchException( string message )
			: base( message )
		{
		}
	}
}
