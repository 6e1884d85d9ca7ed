/*
 * Represents one entry of a language drop-down: a real language with code and display name, the
 * localized select-language prompt, or a dashed separator. Each kind is built by its own factory
 * method, and ShortName is null for the prompt and the separator.
 */
using RentaZo.Common;
using System;

namespace RentaZo.TranslationMemory.GUI.Import
{
    public class LanguageItem : IComparable<LanguageItem>
    {
        public string ShortName { get; set; }

        public string DisplayName { get; set; }

        public LanguageItemType Type { get; set; }

        /// <summary>
        /// Resolved once, when the type is initialized.
        /// </summary>
        private static string defaultText = RentaZoResourceManager.Instance.GetString("Language.SelectLanguage");

        private static string separatorText = "------------------";

        public static LanguageItem Create(string shortName, string displayName)
        {
            return new LanguageItem(shortName, displayName, LanguageItemType.Lang);
        }

        public static LanguageItem CreateDefaultText()
        {
            return new LanguageItem(null, defaultText, LanguageItemType.DefaultText);
        }

        public static LanguageItem CreateSeparator()
        {
            return new LanguageItem(null, separatorText, LanguageItemType.Separator);
        }

        private LanguageItem(string shortName, string displayName, LanguageItemType type)
        {
            ShortName = shortName;
            DisplayName = displayName;
            Type = type;
        }

        /// <summary>
        /// Orders by DisplayName alone, through string.Compare.
        /// </summary>
        public int CompareTo(LanguageItem other)
        {
            return string.Compare(DisplayName, other.DisplayName);
        }

        /// <summary>
        /// Items with different codes but the same display name count as equal; this is an overload
        /// taking LanguageItem, not an override of object.Equals.
        /// </summary>
        public bool Equals(LanguageItem other)
        {
            return string.Equals(DisplayName, other.DisplayName);
        }
    }
}
