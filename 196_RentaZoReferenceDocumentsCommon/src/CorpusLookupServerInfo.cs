/*
 * Serializable pair of a GUID and the lookup settings that go with it.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public struct CorpusLookupServerInfo
	{
		public Guid Guid;
		public CorpusLookupSettings Options;
	}
}
