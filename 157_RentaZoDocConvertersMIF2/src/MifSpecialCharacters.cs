/*
 * Holds single characters and their backslash-escaped forms as string constants, each a regular C#
 * literal in which a doubled backslash stands for one.
 */
namespace RentaZo.DocConverters.MIF2
{
    public class MifSpecialCharacters
    {
        /// <summary>
        /// The value is three characters: two backslashes then t.
        /// </summary>
        public const string TabCharacter = "\\\\t";
        public const string GreaterThanSign = ">";
        public const string StraightQuotationMark = "\'";
        public const string LeftQuotationMark = "`";
        public const string BackSlash = "\\";
        public const string EscapedGreaterThanSign = "\\>";
        public const string EscapedStraightQuotationMark = "\\q";
        public const string EscapedLeftQuotationMark = "\\Q";
        public const string EscapedBackSlash = "\\\\";
    }
}
