namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Details of a legacy bilingual export; holds the kinds of bilingual file that
	/// LegacyMinorVersionDetailsBilingualUpdate names. Written from its callers: no part of the first commit holds it.
	/// </summary>
	internal class LegacyMinorVersionDetailsBilingExport
	{
		public enum BilingType
		{
			Mbd,
			TwoColRtf,
			Xliff,
			BilingRtf
		}
	}
}
