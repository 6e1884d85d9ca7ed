/*
 * Immutable serialized set of weighted figures: an integer Weight and four double counts for
 * characters, words, non-Asian words and Asian characters, all assigned once by the constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Weighted counts.
	/// </summary>
	[DataContract]
	public class WeightedCounts
	{
		[DataMember]
		public int Weight { get; private set; }
		[DataMember]
		public double WeightedCharCount { get; private set; }
		[DataMember]
		public double WeightedWordCount { get; private set; }
		[DataMember]
		public double WeightedNonAsianWordCount { get; private set; }
		[DataMember]
		public double WeightedAsianCharCount { get; private set; }
		/// <summary>
		/// Values are stored exactly as passed; no weighting is computed here, so callers supply
		/// counts that are already weighted.
		/// </summary>
		public WeightedCounts(int weight, double weightedCharCount, double weightedWordCount, double weightedNonAsianWordCount, double weightedAsianCharCount)
		{
			this.Weight = weight;
			this.WeightedCharCount = weightedCharCount;
			this.WeightedWordCount = weightedWordCount;
			this.WeightedNonAsianWordCount = weightedNonAsianWordCount;
			this.WeightedAsianCharCount = weightedAsianCharCount;
		}
	}
}
