/*
 * Emphasis delimiter kinds: single or double asterisk or underscore, or none.
 */
namespace RentaZo.DocConverters.Markdown
{
    public enum FormattingType
    {
         SingleAsterisk,
         SingleUnderline,
         DoubleAsterisk,
         DoubleUnderline,
         None
    }
}
