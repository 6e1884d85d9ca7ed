/*
 * Indexer exception for a version problem, which also records the legacy flag given at
 * construction.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class IndexerVersionException : IndexerException
	{
		private bool Legacy;

		public IndexerVersionException(string message, bool legacy, int code)
			: base(message, code)
		{
			Legacy = legacy;
		}

		protected IndexerVersionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
