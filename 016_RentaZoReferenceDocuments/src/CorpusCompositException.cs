using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// A corpus error the user can act on (a localized message from a string ID); the base of the
	/// corpus exceptions, as MuseCompositException is of the Muse ones.
	/// </summary>
	[Serializable]
	public class CorpusCompositException : UserException
	{
		public CorpusCompositException(ExceptionMessageSources exceptionMessageSource, string stringID, string[] arguments)
			: base(exceptionMessageSource, stringID, arguments) { }

		public CorpusCompositException(ExceptionMessageSources exceptionMessageSource, string stringID, string[] arguments, Exception innerException)
			: base(exceptionMessageSource, stringID, arguments, innerException) { }

		protected CorpusCompositException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
