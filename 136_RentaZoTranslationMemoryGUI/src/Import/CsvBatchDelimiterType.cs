/*
 * Delimiter choices, where NotSet is 0, the default of an unset field.
 */
namespace RentaZo.TranslationMemory.GUI.Import
{
    public enum CsvBatchDelimiterType
    {
        NotSet = 0,
        Tab,
        Comma,
        Semicolon,
        Other
    }
}
