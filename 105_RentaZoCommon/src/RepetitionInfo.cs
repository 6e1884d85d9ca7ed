using System;
using RentaZo.Common.Remoting;

namespace RentaZo.Common {
	/// <summary>
	/// Information about the repetition of a segment.
	/// </summary>
	[Serializable]
	public class RepetitionInfo {
		/// <summary>
		/// True if this is the first occurance of this segment.
		/// </summary>
		public bool IsFirstOccurance;
		/// <summary>
		/// The number of occurences of this segment.
		/// </summary>
		public int Count;

		#region constructor
		public RepetitionInfo(bool isFirst, int count) {
			IsFirstOccurance = isFirst;
			Count = count;
		}
		#endregion
		#region metodusok

		public void IncreaseRepCount() {
			Count += 1;
		}

		/// <summary>
		/// Counts this occurrence and makes it the first.
		/// </summary>
		public void MakeFirstAndIncrease() {
			Count += 1;
			IsFirstOccurance = true;
		}

		/// <summary>
		/// True only for later occurrences. A segment seen once (Count 1) is never a repetition,
		/// even when it is not first.
		/// </summary>
		public bool IsRepetitionButNotFirst() {
		    return (!IsFirstOccurance) && (Count > 1);
		}

		public RepetitionInfo Clone() {
			RepetitionInfo info = new RepetitionInfo(IsFirstOccurance, Count);
			return info;
		}
		#endregion
	}
}
