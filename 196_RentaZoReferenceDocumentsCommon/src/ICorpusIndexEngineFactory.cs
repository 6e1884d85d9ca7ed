/*
 * Finds, creates and opens corpus index engines under a base path by combined code, and also
 * returns an index's entry count and times, and a segment's context hash.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.ReferenceDocuments.Common
{
	public interface ICorpusIndexEngineFactory
	{
		CorpusIndexEnumeration EnumerateIndexes(string indexBasePath);
		ICorpusIndexEngine Create(string indexBasePath, string combinedCode);
		ICorpusIndexEngine Open(string indexBasePath, string combinedCode);
		int GetIndexedEntryCount(string indexBasePath, string combinedCode);
		DateTime GetLastUsed(string indexBasePath, string combinedCode);
		DateTime GetLastModified(string indexBasePath, string combinedCode);
		uint GetContextHash(RentaZo.CoreStructures.Segment segment);
	}
}
