/*
 * String keys and a style name for the bilingual table DOCX format.
 */
namespace RentaZo.DocConverterFramework.Sdk.BilingualFormat
{
    public static class TableDocxConstants
    {
        public const string RentaZoVersion = "rentaZoVersion";
        /// <summary>
        /// nameof makes these values equal their own names, so a rename changes the stored key.
        /// </summary>
        public const string HasTwoTargetColumn = nameof(HasTwoTargetColumn);
        public const string HasCommentColumn = nameof(HasCommentColumn);
        public const string HasStatusColumn = nameof(HasStatusColumn);
        public const string RentaZoInternalTagStyle = "mqInternal";
        public const string TableTitle = "TableDocxTableTitle";
    }
}
