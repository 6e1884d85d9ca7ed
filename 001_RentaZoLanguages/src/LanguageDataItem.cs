/*
 * Holds one language's settings: its code, number settings, punctuation marks, script and font. It
 * is built either from explicit values or from an InnerLanguageDataItem, whose number settings and
 * punctuation marks are wrapped into the public NumberSettings and PunctuationMark types.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Languages
{
    public class LanguageDataItem
    {
        public readonly string LanguageCode;
        public readonly NumberSettings NumberSettings;

        private List<PunctuationMark> punctuationMarks;

        public readonly string Script;
        public readonly string Font;

        /// <summary>
        /// Returns a read-only wrapper over the stored list, not a copy, so later changes to that
        /// list show through; if the list is null, reading this property throws.
        /// </summary>
        public IList<PunctuationMark> PunctuationMarks
        {
            get
            {
                return punctuationMarks.AsReadOnly();
            }
        }

        public LanguageDataItem(string langCode, NumberSettings numberSettings, List<PunctuationMark> punctuationMarks, string script, string font)
        {
            LanguageCode = langCode;
            NumberSettings = numberSettings;
            // The caller's list is kept by reference.
            this.punctuationMarks = punctuationMarks;
            Script = script;
            Font = font;
        }

        public LanguageDataItem(LanguageData.InnerLanguageDataItem d)
        {
            LanguageCode = d.IsoCode3Letter;
            // Missing inner number settings stay null instead of getting a default object.
            NumberSettings = d.NumberSettings == null ? null : new NumberSettings(d.IsoCode3Letter, d.NumberSettings);

            // A null or empty inner list gives a fresh empty list, so on this path
            // PunctuationMarks never wraps null.
            List<PunctuationMark>
                l = d.PunctuationMarks != null && d.PunctuationMarks.Count > 0
                ? d.PunctuationMarks.Select(item => new PunctuationMark(item)).ToList()
                : new List<PunctuationMark>();

            punctuationMarks = l;
            Script = d.Script;
            Font = d.Font;
        }
    }
}
