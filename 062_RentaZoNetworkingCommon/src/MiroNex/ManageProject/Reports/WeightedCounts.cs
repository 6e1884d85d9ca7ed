/*
 * Weighted version of an analysis item's counts, attached to AnalysisReportItem.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class WeightedCounts
	{
		/// <summary>
		/// An integer, while each weighted count is a double, so a weighted count can be
		/// fractional.
		/// </summary>
		[DataMember]
		public readonly int Weight;

		[DataMember]
		public readonly double WeightedCharCount;

		[DataMember]
		public readonly double WeightedWordCount;

		[DataMember]
		public readonly double WeightedNonAsianWordCount;

		[DataMember]
		public readonly double WeightedAsianCharCount;

		public WeightedCounts(int weight, double weightedCharCount, double weightedWordCount, double weightedNonAsianWordCount, double weightedAsianCharCount)
		{
			Weight = weight;
			WeightedCharCount = weightedCharCount;
			WeightedWordCount = weightedWordCount;
			WeightedNonAsianWordCount = weightedNonAsianWordCount;
			WeightedAsianCharCount = weightedAsianCharCount;
		}
	}
}
