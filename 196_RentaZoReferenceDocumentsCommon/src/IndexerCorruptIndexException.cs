/*
 * Indexer exception for a corrupt index; it takes the same message and code as IndexerException,
 * so callers can catch it separately.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class IndexerCorruptIndexException : IndexerException
	{
		public IndexerCorruptIndexException(string message, int code)
			: base(message, code)
		{
		}

		protected IndexerCorruptIndexException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
