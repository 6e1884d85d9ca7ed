/*
 * Turns progress counts into whole-number percentages, truncated toward zero. For several
 * documents, completed counts summed over the relevant roles are divided by each document's total
 * times its relevant-role count. A document with no relevant role counts its total once.
 */
using System.Collections.Generic;

namespace RentaZo.Translation.Progress
{
	/// <summary>
	/// The service which calculates the document progress from <see cref="DocumentProgressCounts"/>.
	/// </summary>
	public class DocumentProgressCalculator : IDocumentProgressCalculator
	{
		/// <inheritdoc />
		public int GetProgressPercentageForPm(DocumentProgressCounts docInfo)
		{
			return GetProgressPercentageForPm(new[] { docInfo });
		}

		/// <inheritdoc />
		public int GetProgressPercentageForPm(IEnumerable<DocumentProgressCounts> documents)
		{
			int sumAll = 0;
			int sumConfirmed = 0;

			foreach (DocumentProgressCounts docInfo in documents)
			{
				sumConfirmed += docInfo.GetSumCompleted();

				int relevantRoleCount = docInfo.GetRelevantRoleCount();
				if (relevantRoleCount == 0)
				{
					sumAll += docInfo.All;
				}
				else
				{
					// Example: with two relevant roles and All 100 this adds 200, so 150 completed
					// across those roles gives 75.
					sumAll += (relevantRoleCount * docInfo.All);
				}
			}

			// No countable units gives 0 here, while GetProgressPercentage returns 100 for a zero
			// total.
			if (sumAll == 0)
			{
				return 0;
			}

			double progress = ((double)sumConfirmed / sumAll) * 100;

			return (int)progress;
		}

		/// <inheritdoc />
		public int GetProgressPercentage(int completed, int all)
		{
			return (int)(all == 0 ? (double)100 : ((double)completed / all) * 100);
		}
	}
}
