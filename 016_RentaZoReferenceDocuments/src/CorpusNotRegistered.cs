using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// Thrown when a corpus is asked for by a guid that is not in the corpus registry.
	/// </summary>
	[Serializable]
	public class CorpusNotRegistered : CorpusCompositException
	{
		public CorpusNotRegistered(Guid corpusGuid, ExceptionMessageSources messageSource, string stringID, params string[] arguments)
			: base(messageSource, stringID, arguments)
		{
		}

		protected CorpusNotRegistered(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
