/*
 * Front matter choices: skip or import as translatable, numbered from 1.
 */
namespace RentaZo.DocConverters.Markdown
{
    public enum YamlFrontmatterImportOptions
    {
        DoNotImport = 1,
        ImportAsTranslatable = 2
    }
}
