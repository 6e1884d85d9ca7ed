using Bridarix.Utils.GUI;

namespace RentaZo.DocConverters.StarTransit.Legacy
{
	/// <summary>
	/// Inclusive range of integers
	/// </summary>
	public class IntRange
	{
		public int Min;
		public int Max;
		/// <summary>
		/// Single-number form yields a one-value range, e.g. IntRange(5) contains only 5.
		/// </summary>
		public IntRange(int num){ Min = Max = num; }
		public IntRange(int min, int max){ Min = min; Max = max; }

		/// <summary>
		/// Returns true if the value is in the current range
		/// </summary>
		public bool IsInRange(int val)
		{
			// If Min exceeds Max, no value matches and the range is empty.
			return val >= Min && val <= Max;
		}
	}
}
