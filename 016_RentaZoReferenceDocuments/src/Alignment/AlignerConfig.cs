namespace RentaZo.ReferenceDocuments.Alignment
{
	using System;

	/// <summary>
	/// Tunable parameters of the aligner.
	/// </summary>
	[Serializable]
	public class AlignerConfig
	{
		/// <summary>
		/// Penalty for a multiple.
		/// This is a parameterizable parameter of the algorithm.
		/// Negative log probability of multipleness.
		/// </summary>
		public float Pen0_1;
		/// <summary>
		/// Penalty for a strip.
		/// This is a parameterizable parameter of the algorithm.
		/// Negative log probability of stripness.
		/// </summary>
		public float Pen1_0;
		/// <summary>
		/// Penalty for segment splitting.
		/// This is a parameterizable parameter of the algorithm.
		/// Negative log probability of splittingness.
		/// </summary>
		public float Pen1_2;
		/// <summary>
		/// Penalty for segment joining.
		/// This is a parameterizable parameter of the algorithm.
		/// Negative log probability of joinedness.
		/// </summary>
		public float Pen2_1;
		/// <summary>
		/// Penalty for a joined multiple.
		/// This is a parameterizable parameter of the algorithm.
		/// Negative log probability of joined multipleness.
		/// </summary>
		public float Pen2_2;

		/// <summary>
		/// The t-statistic test value used to determine outliers by regression.
		/// </summary>
		public double TStatValue;
		/// <summary>
		/// Minimum number of anchor points to allow histogram filtering.
		/// </summary>
		public int MinHistoFilterPoints;
		/// <summary>
		/// Minimum number of anchor points to allow confidence band filtering.
		/// </summary>
		public int MinConfBandFilterPoints;
		/// <summary>
		/// Weight of an anchor in the description length.
		/// </summary>
		public float AnchorWeight;
		/// <summary>
		/// Maximum distance from DPMatrix diagonal.
		/// </summary>
		public int MaxDistFromDPMDiagonal;

		/// <summary>
		/// Weight of the formattings in the description length.
		/// </summary>
		public float FormatWeight;

		/// <summary>
		/// Weight of inline tags in the description length.
		/// </summary>
		public float InlineTagWeight;

		/// <summary>
		/// Weight of TB in the description length.
		/// </summary>
		public float TBWeight;

		/// <summary>
		/// Number of inline tags examined.
		/// </summary>
		public int NumberOfInlineTags;

		/// <summary>
		/// Number of TB examined.
		/// </summary>
		public int NumberOfTBs;

		/// <summary>
		/// Threshold distance for format feature vectors.
		/// </summary>
		public float FormatThreshold;

		/// <summary>
		/// Threshold distance for inline tag feature vectors.
		/// </summary>
		public float InlineThreshold;

		/// <summary>
		/// Threshold distance for TB vectors.
		/// </summary>
		public float TBThreshold;

		/// <summary>
		/// Comment text base for used configuration, for debug/logging. Null means it shouldn't be included in the text unit comments.
		/// </summary>
		public string BaseComment;

		/// <summary>
		/// Default constructor of AlignerConfig.
		/// </summary>
		public AlignerConfig()
		{
			// Penalties are stored as negative natural logs of probabilities, so a less likely
			// correspondence gets a larger cost; here 2.06e-3 gives about 6.18.
			Pen0_1 = -(float)Math.Log(2.061855746433139e-3);
			Pen1_0 = -(float)Math.Log(2.061855746433139e-3);
			// Splits and joins get the probability 10.3e-3, which costs about 4.57, so they are
			// cheaper than a multiple or a strip.
			Pen2_1 = -(float)Math.Log(10.309278033673763e-3);
			Pen1_2 = -(float)Math.Log(10.309278033673763e-3);
			// A joined multiple gets the probability 6.19e-3, which costs about 5.09, between the
			// split and strip costs.
			Pen2_2 = -(float)Math.Log(6.185567006468773e-3);

			// This value scales the confidence band half-width in AnchorFilter; a larger value
			// keeps more anchors.
			TStatValue = 2.2;

			// AnchorFilter raises any value below 3 to 3, so lowering these below 3 has no effect.
			MinHistoFilterPoints = 4;
			MinConfBandFilterPoints = 4;

			AnchorWeight = 80;
			MaxDistFromDPMDiagonal = 40;

			FormatWeight = 80;

			InlineTagWeight = 80;

			TBWeight = 80;
			NumberOfInlineTags = 5;
			NumberOfTBs = 5;

			// A distance above sqrt(2) is treated as no match; the log scoring in the vectors uses
			// 1+sqrt(2) as its reference, so keep the two consistent.
			FormatThreshold = (float)Math.Sqrt(2);
			InlineThreshold = (float)Math.Sqrt(2);
			TBThreshold = (float)Math.Sqrt(2);

			// This is a non-null value, so by the rule in the field's summary the base comment is
			// included by default.
			BaseComment = "null_comment_";
		}
	}
}
