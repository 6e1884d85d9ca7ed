/*
 * Three escape modes: fine-tuned escape, forced escape, or no unescaping at all.
 */
namespace RentaZo.DocConverters.Markdown
{
    public enum EscapeOptions
    {
        FineTunedEscape,
        ForcedEscape,
        DoNotUnescape
    }
}
