/*
 * Decides once per export which bold and which italic delimiter style to write, by comparing how
 * often each style was counted; the underscore form is chosen only when its count is strictly
 * higher.
 */
namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal class FormattingToUseAtExport
    {
        private readonly FormattingType formattingTypeForBoldText;
        private readonly FormattingType formattingTypeForItalicText;

        public FormattingType FormattingTypeForBoldText
        {
            get { return formattingTypeForBoldText; }
        }

        public FormattingType FormattingTypeForItalicText
        {
            get { return formattingTypeForItalicText; }
        }

        public FormattingToUseAtExport(NumberOfFormattingsUsed numberOfFormattingsUsed)
        {
            this.formattingTypeForBoldText = FormattingType.DoubleAsterisk;

            // Ties keep asterisks: 3 asterisk and 5 underscore bold runs give DoubleUnderline,
            // while 4 and 4 keep DoubleAsterisk.
            if (numberOfFormattingsUsed.BoldWithAsteriskCount < numberOfFormattingsUsed.BoldWithUnderscoreCount)
            {
                this.formattingTypeForBoldText = FormattingType.DoubleUnderline;
            }

            this.formattingTypeForItalicText = FormattingType.SingleAsterisk;

            // Italic is decided by the same rule, independently of the bold choice.
            if (numberOfFormattingsUsed.ItalicWithAsteriskCount < numberOfFormattingsUsed.ItalicWithUnderscoreCount)
            {
                this.formattingTypeForItalicText = FormattingType.SingleUnderline;
            }
        }
    }
}
