/*
 * Holds serializable options for storing more than one translation of a source.
 */
using System;

namespace RentaZo.TranslationMemory.Common
{
    [Serializable]
    public struct TMMultipleTranslationSetting
    {
        public bool AllowForMultipleTranslation;

        public bool UseExisting;

        /// <summary>
        /// A string, so it may be null when unset.
        /// </summary>
        public string PreferredAuthor;
    } // TMMultipleTranslationSetting
}
