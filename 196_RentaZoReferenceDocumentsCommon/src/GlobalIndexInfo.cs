/*
 * Holds a read-only snapshot of an index's entry count and its last-used and last-modified dates;
 * CorpusRegisteredInfo treats DateTime.MinValue dates here as missing.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	public class GlobalIndexInfo
	{
		public readonly int IndexedEntryCount;

		public readonly DateTime LastUsed;

		public readonly DateTime LastModified;

		public GlobalIndexInfo(int indexedEntryCount, DateTime lastUsed, DateTime lastModified)
		{
			IndexedEntryCount = indexedEntryCount;
			LastUsed = lastUsed;
			LastModified = lastModified;
		}
	}
}
