/*
 * Holds eight string constants for shared names: two end in .xml, one ends in .zip, and five carry
 * no extension.
 */
namespace RentaZo.DocConverters.MuLiDelimited
{
	static class ExcelImportInfoHelper
	{
		public const string AggregateImportInfoXml = "aggregate-importinfo.xml";
		public const string AggregateImportInfoElement = "AggregateImportInfo";
		public const string SheetPathConversionsElement = "SheetPathConversions";
		/// <summary>
		/// This is the only constant here with a .zip extension.
		/// </summary>
		public const string AggregateSkeletonInfoZip = "AggregateSkeletonInfo.zip";
		public const string AggregateSkeletonInfoXml = "AggregateSkeletonInfo.xml";
		public const string AggregateSkeletonInfo = "AggregateSkeletonInfo";
		public const string SegmentPartBreakersElement = "SegmentPartBreakers";
		public const string InputHasBomElement = "InputHasBom";
	}
}
