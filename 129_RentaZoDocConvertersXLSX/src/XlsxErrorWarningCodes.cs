/*
 * Defines a numeric code constant for the warning about cell content that is too long.
 */
namespace RentaZo.DocConverters.XLSX
{
    internal class XlsxErrorWarningCodes
    {
        public const int CellContentIsTooLongWarningCode = 12345;
    }
}
