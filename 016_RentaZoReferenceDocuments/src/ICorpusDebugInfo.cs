/*
 * Lookup source descriptions for alignment, bilingual and monolingual corpus documents. Each adds
 * its own row status set to LookupSourceInfoBase; only the alignment kind also carries IsFinished.
 */
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	public class LookupSourceInfoAlignment : LookupSourceInfoBase
	{
		public enum RowStatuses
		{
			Auto,
			Manual
		}

		public bool IsFinished;

		public RowStatuses RowStatus;
	}
	public class LookupSourceInfoBiLing : LookupSourceInfoBase
	{
		public enum RowStatuses
		{
			NotConfirmed,
			Confirmed,
			Proofread
		}

		public RowStatuses RowStatus;
	}
	internal class LookupSourceInfoMonoLing : LookupSourceInfoBase
	{
	}
}
