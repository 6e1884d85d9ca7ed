namespace RentaZo.Project
{
	/// <summary>
	/// Match rates with a meaning of their own, as a segment's decoration stores them (in no part of the first commit;
	/// written from StatisticsJob; 102 is the rate the two-column RTF and table exports read as X-translated).
	/// </summary>
	public enum MatchRates : ushort
	{
		XTranslated = 102
	}
}
