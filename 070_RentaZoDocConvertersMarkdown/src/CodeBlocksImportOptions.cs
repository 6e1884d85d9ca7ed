/*
 * Choices for code blocks: skip or import as translatable, numbered from 1.
 */
namespace RentaZo.DocConverters.Markdown
{
    public enum CodeBlocksImportOptions
    {
         DoNotImport = 1,
         ImportAsTranslatable = 2
    }
}
