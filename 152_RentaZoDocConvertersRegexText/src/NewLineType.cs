/*
 * Selects which line break sequence the text uses, or any of them.
 */
namespace RentaZo.DocConverters.RegexText
{
    public enum NewLineType
    {
        Any,
        CRLF,
        LF,
        CR
    }
}
