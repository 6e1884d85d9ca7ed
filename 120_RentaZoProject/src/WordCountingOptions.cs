namespace RentaZo.Project
{
	/// <summary>
	/// In no part; written from its callers (the two StatisticsControllerForServerProject handlers, through
	/// FormStatisticsController, and the statistics form): which word counting the statistics use.
	/// </summary>
	public class WordCountingOptions
	{
		public enum StatCountType
		{
			/// <summary>rentaZo's own word count (071's WordCountModes.RentaZo).</summary>
			UseWordCount,
			/// <summary>Trados's word count (071's WordCountModes.Trados).</summary>
			UseTradosWordCount
		}

		public StatCountType Type = StatCountType.UseWordCount;
	}
}
