/*
 * Declares five reader states, from group boundaries through keywords to plain text.
 */
namespace RentaZo.DocConverters.MSWord
{
    public enum ReaderState
    {
        StartOfGroup,
        EndOfGroup,
        StartOfKeyword,
        Keyword,
        PlainText
    }
}
