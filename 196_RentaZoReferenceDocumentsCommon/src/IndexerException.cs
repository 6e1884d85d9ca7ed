/*
 * Base exception for indexer errors, carrying an integer Code in addition to the message.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class IndexerException : ApplicationException
	{
		public int Code;

		public IndexerException(string message, int code)
			: base(message)
		{
			Code = code;
		}

		/// <summary>
		/// Constructor used when the exception is deserialized.
		/// </summary>
		protected IndexerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
