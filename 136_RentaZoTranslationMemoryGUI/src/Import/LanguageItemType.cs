/*
 * Item kinds numbered 0 to 2 in declaration order, so DefaultText is the default.
 */
namespace RentaZo.TranslationMemory.GUI.Import
{
    public enum LanguageItemType
    {
        DefaultText = 0,
        Separator,
        Lang
    }
}
