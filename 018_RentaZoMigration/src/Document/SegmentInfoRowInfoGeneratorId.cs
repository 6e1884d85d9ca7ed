namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Generator ids of row infos that LegacyTranslationSegmentStatus compares LegacySegmentInfo.GeneratorId with (in no
	/// part; written from that caller). The consistency checker's id is known from no part: 0, which no provider of
	/// ErrorWarningProviderID (1..9) uses, so saving a legacy status keeps every warning.
	/// </summary>
	internal static class SegmentInfoRowInfoGeneratorId
	{
		public const int ConsistencyChecker1 = 0;
	}
}
