using System.Collections.Generic;
using System.Linq;

using RentaZo.Languages;

namespace RentaZo.Languages
{
    /// <summary>
    /// Encapsulates all static data of the language of a 3-char ISO code.
    /// </summary>
    public class LanguageAllDataItem
    {
        /// <summary>
        /// 3-char ISO code.
        /// </summary>
        public readonly string IsoCode3Letter;

        /// <summary>
        /// 2-char ISO code. This one is usually the same as the major-language string of LocaleCode,
        /// not always, so the two values can be used independently.
        /// </summary>
        public readonly string IsoCode2Letter;

        /// <summary>
        /// A locale code.
        /// </summary>
        public readonly string LocaleCode;

        /// <summary>
        /// Code for the Hunspell dictionary, or null if there is no Hunspell for this language.
        /// </summary>
        public readonly string HunspellCode;

        /// <summary>
        /// Code for MultiTerm.
        /// </summary>
        public readonly string MultiTermCode;

        /// <summary>
        /// Locale code for MS Translator.
        /// </summary>
        public readonly string MSLangCode;

        /// <summary>
        /// Culture ID. This one is a value of LCID type, it is not a sequential ID,
        /// it represents actual culture.
        /// </summary>
        public readonly string CultureID;

        /// <summary>
        /// True if and only if the language is RTL.
        /// </summary>
        public readonly bool RTL;

        /// <summary>
        /// True if and only if the language is Chinese, Japanese, or Korean.
        /// </summary>
        public readonly bool CCJK;

        public readonly bool OnlyTarget;

        public readonly NumberSettings NumberSettings;

        public readonly SmartQuote SingleQuote;

        public readonly SmartQuote DoubleQuote;

        private List<PunctuationMark> punctuationMarks;

        public IList<PunctuationMark> PunctuationMarks
        {
            // Each get wraps the list in a new read-only view, so callers cannot add or remove
            // marks.
            get { return punctuationMarks.AsReadOnly(); }
        }

        public readonly string Script;
        public readonly string Font;

        public LanguageAllDataItem(string isoCode3Letter, string isoCode2Letter, string locale, string hunSpellCode, bool rtl, bool ccjk, bool onlyTarget, NumberSettings numberSettings, List<PunctuationMark> punctuationMarks, string script, string font, string MSLangCode, string CultureID, SmartQuote singleQuote, SmartQuote doubleQuote)
        {
            IsoCode3Letter = isoCode3Letter;
            IsoCode2Letter = isoCode2Letter;
            LocaleCode = locale;
            HunspellCode = hunSpellCode;
            RTL = rtl;
            CCJK = ccjk;
            OnlyTarget = onlyTarget;
            // A missing setting falls back to the per-language defaults, so NumberSettings is
            // never null after construction.
            if (numberSettings == null)
            {
                NumberSettings = LanguageData.GetDefaultNumberSettings(isoCode3Letter);
            }
            else
            {
                NumberSettings = numberSettings;
            }
            // A passed list is stored by reference, so changes made through the caller's list show
            // through PunctuationMarks.
            this.punctuationMarks = punctuationMarks == null ? new List<PunctuationMark>() : punctuationMarks;
            Script = script;
            Font = font;
            this.MSLangCode = MSLangCode;
            this.CultureID = CultureID;
            SingleQuote = singleQuote;
            DoubleQuote = doubleQuote;
        }

        public LanguageAllDataItem(LanguageData.InnerLanguageDataItem di)
        {
            IsoCode3Letter = di.IsoCode3Letter;
            IsoCode2Letter = di.IsoCode2Letter;
            LocaleCode = di.LocaleCode;
            HunspellCode = di.HunspellCode;
            RTL = di.RTL;
            CCJK = di.CCJK;
            OnlyTarget = di.OnlyTarget;
            // Unlike the other constructor, this one copies the settings and marks, so the item
            // shares no mutable state with the catalog record.
            NumberSettings = di.NumberSettings == null ? LanguageData.GetDefaultNumberSettings(di.IsoCode3Letter) : new NumberSettings(di.IsoCode3Letter, di.NumberSettings);
            var punctuationMarks = di.PunctuationMarks != null && di.PunctuationMarks.Count > 0 ? di.PunctuationMarks.Select(item => new PunctuationMark(item)).ToList() : new List<PunctuationMark>();
            this.punctuationMarks = punctuationMarks;
            Script = di.Script;
            Font = di.Font;
            this.MSLangCode = di.MSLangCode;
            this.CultureID = di.CultureID;

            // A missing quote stays null; no default is filled in here.
            SingleQuote = di.SingleQuote != null ?
                new SmartQuote(di.SingleQuote.Opening, di.SingleQuote.Closing) :
                null;
            DoubleQuote = di.DoubleQuote != null ?
                new SmartQuote(di.DoubleQuote.Opening, di.DoubleQuote.Closing) :
                null;
        }
    }
}
