/*
 * Defines the vertAlign name, its subscript and superscript values, and the sub and super names
 * for TransUnitE.
 */
namespace RentaZo.DocConverters.XLSX
{
	internal class XLSXConstStrings
	{
		public const string Subscript = "subscript";
		public const string Superscript = "superscript";
		public const string VertAlign = "vertAlign";
		public const string TransUnitENameSubscript = "sub";
		public const string TransUnitENameSuperscript = "super";
	}
}
