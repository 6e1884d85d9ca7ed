/*
 * Lists the three warning dialog kinds; only Discard leaves custom entries untouched.
 */
namespace RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes.Models
{
    public enum DialogType
    {
        Restore,
        Remove,
        Discard
    }
}
