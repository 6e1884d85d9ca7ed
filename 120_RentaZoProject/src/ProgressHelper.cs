using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// Each role's progress over several documents, as the Translations list's rows count it
	/// (TranslationsTabViewModelHelper.GetProgressValuesCore on each document's segment statistics): completed over
	/// total, summed over the documents; a role with nothing to do counts as done (1).
	/// (In no part of the first commit; written from its caller, the selection details panel.)
	/// </summary>
	internal static class ProgressHelper
	{
		public static double GetTranslatorProgress(IEnumerable<DocumentInfo> documentInfos)
		{
			return getProgress(documentInfos, 0);
		}

		public static double GetReviewer1Progress(IEnumerable<DocumentInfo> documentInfos)
		{
			return getProgress(documentInfos, 1);
		}

		public static double GetReviewer2Progress(IEnumerable<DocumentInfo> documentInfos)
		{
			return getProgress(documentInfos, 2);
		}

		private static double getProgress(IEnumerable<DocumentInfo> documentInfos, int role)
		{
			long completed = 0, total = 0;
			foreach (DocumentInfo documentInfo in documentInfos)
			{
				int trCompleted, trTotal, r1Completed, r1Total, r2Completed, r2Total;
				TranslationsTabViewModelHelper.GetProgressValuesCore(documentInfo.SegmentStatistics,
					out trCompleted, out trTotal, out r1Completed, out r1Total, out r2Completed, out r2Total);
				completed += role == 0 ? trCompleted : role == 1 ? r1Completed : r2Completed;
				total += role == 0 ? trTotal : role == 1 ? r1Total : r2Total;
			}
			return total == 0 ? 1d : (double)completed / total;
		}
	}
}
