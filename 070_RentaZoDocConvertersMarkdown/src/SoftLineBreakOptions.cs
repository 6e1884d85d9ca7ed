/*
 * Soft line break choices: import, skip, or skip while generating average length.
 */
namespace RentaZo.DocConverters.Markdown
{
    public enum SoftLineBreakOptions
    {
        Import,
        DoNotImport,
        DoNotImportButGenerateAverageLength
    }
}
