/*
 * Holds the emphasis kinds active during import as flags: FormattingHandler's ProcessDelimiterChar
 * sets them, and its append helpers turn them into character flags or inline tags.
 */
namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal class FormattingInformation
    {
        public bool IsBold { get; set; }

        public bool IsBoldWithUnderline { get; set; }

        public bool IsItalic { get; set; }

        public bool IsItalicWithUnderline { get; set; }

        public bool IsStrikethrough { get; set; }

        public bool IsHighlighted { get; set; }

        public bool IsSubscript { get; set; }

        public bool IsSuperscript { get; set; }

        public bool IsOtherFormatting { get; set; }

        /// <summary>
        /// Literal delimiter run of an unrecognised delimiter, such as "++"; it is filled only
        /// together with IsOtherFormatting.
        /// </summary>
        public string DelimiterCharForOtherFormatting { get; set; } = string.Empty;

        public FormattingInformation()
        {
        }

        /// <summary>
        /// Copy constructor; every member is a bool or a string, so changing the copy leaves the
        /// source unchanged.
        /// </summary>
        public FormattingInformation(FormattingInformation formattingInformation)
        {
            IsBold = formattingInformation.IsBold;
            IsBoldWithUnderline = formattingInformation.IsBoldWithUnderline;
            IsItalic = formattingInformation.IsItalic;
            IsItalicWithUnderline = formattingInformation.IsItalicWithUnderline;
            IsSuperscript = formattingInformation.IsSuperscript;
            IsSubscript = formattingInformation.IsSubscript;
            IsStrikethrough = formattingInformation.IsStrikethrough;
            IsHighlighted = formattingInformation.IsHighlighted;
            IsOtherFormatting = formattingInformation.IsOtherFormatting;
            DelimiterCharForOtherFormatting = formattingInformation.DelimiterCharForOtherFormatting;
        }
    }
}
