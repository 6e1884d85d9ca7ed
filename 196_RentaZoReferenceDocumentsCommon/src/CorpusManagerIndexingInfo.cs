/*
 * Holds serializable indexing state: a suspend flag and the corpus last worked on.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	[Serializable]
	public class CorpusManagerIndexingInfo
	{
		public bool SuspendIndexingFlag;

		public Guid LastCorpusWorkedOn;

		public int LastCorpusIndexNoWorkedOn;
	}
}
