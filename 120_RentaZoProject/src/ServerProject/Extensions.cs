/*
 * Counts rows, characters or words over an inclusive index range of a RowStatistics array,
 * skipping locked rows. The three methods share the same guard and loop and differ only in what
 * each unlocked row adds.
 */
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.ServerProject
{
	public static class Extensions
	{
		#region Class Extension Methods for RowStatistics[]
		/// <summary>
		/// Returns number rows without locked statistics.
		/// </summary>
		public static int NumOfRowsNoLocked(this RowStatistics[] source, int startPoint, int endPoint)
		{
			// Returns -1 for a null or empty array or an endPoint past the last index. A
			// startPoint greater than endPoint returns 0.
			if (source == null || endPoint >= source.Length || source.Length < 1)
				return -1;

			int length = 0;
			for (int i = startPoint; i <= endPoint; i++)
			{
				if (!source[i].Locked)
					length++;
			}

			return length;
		}

		/// <summary>
		/// Returns number characters without locked statistics.
		/// </summary>
		public static int NumOfCharacters(this RowStatistics[] source, int startPoint, int endPoint)
		{
			if (source == null || endPoint >= source.Length || source.Length < 1)
				return -1;

			int length = 0;
			// For example, CharCounts 5, 7 and 3 with the middle row locked give 8 for the range 0
			// to 2.
			for (int i = startPoint; i <= endPoint; i++)
			{
				if (!source[i].Locked)
					length += source[i].CharCount;
			}

			return length;
		}

		/// <summary>
		/// Returns number words without locked statistics.
		/// </summary>
		public static int NumOfWords(this RowStatistics[] source, int startPoint, int endPoint)
		{
			if (source == null || endPoint >= source.Length || source.Length < 1)
				return -1;

			int length = 0;
			for (int i = startPoint; i <= endPoint; i++)
			{
				if (!source[i].Locked)
					length += source[i].WordCount;
			}

			return length;
		}
		#endregion
	}
}
