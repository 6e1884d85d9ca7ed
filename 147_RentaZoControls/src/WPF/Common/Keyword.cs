/*
 * Stores a search keyword with its translated texts and answers text queries against them. A
 * Keyword pairs a key and a type with a referenced object and a list of Translation entries, each
 * holding a language and a text. Translations starts null, so it must be assigned, as
 * KeywordDictionary.Localize does, before any query or AddTranslation call.
 */
using System;

using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class Keyword
    {
        public List<Translation> Translations;
        public string Key { get; set; }
        public IReference ReferencedObject
        {
            get;
            set;
        }
        public KeywordTypeEnum KeywordType { get; set; }
        public string DefaultTranslation { get; set; }
        public Keyword(string key, IReference refObject, KeywordTypeEnum type)
        {
            this.ReferencedObject = refObject;
            KeywordType = type;
            Key = key;
        }
        public override string ToString()
        {
            return string.Format("{0}:{1}", Key, KeywordType.ToString());
        }
        /// <summary>
        /// The copy shares the same ReferencedObject and starts with no Translations and no
        /// DefaultTranslation.
        /// </summary>
        public Keyword Clone()
        {
            return new Keyword(Key, ReferencedObject, KeywordType);
        }
        /// <summary>
        /// The ordinal case-insensitive comparison makes "price" match a translation "Price".
        /// </summary>
        public bool IsMyTranslation(string str)
        {
            return Translations.Any(t => t.Text.Equals(str, StringComparison.OrdinalIgnoreCase));
        }

        public bool AnyTranslationStartsWith(string str, bool ignoreCase)
        {
            if (ignoreCase)
            {
                return Translations.Any(t => t.Text.StartsWith(str, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                return Translations.Any(t => t.Text.StartsWith(str));
            }
        }
        public IEnumerable<string> GetTranslationsStartingWith(string str, bool ignoreCase)
        {
            if (ignoreCase)
            {
                return Translations.Where(t => t.Text.StartsWith(str, StringComparison.OrdinalIgnoreCase)).Select(k => k.Text);
            }
            else
            {
                return Translations.Where(t => t.Text.StartsWith(str)).Select(k => k.Text);
            }
        }
        /// <summary>
        /// Only translations exactly equal to s, case included, pass the filter, so the result is
        /// either s itself or null when none matches.
        /// </summary>
        public string GetLongestMatchingKeyword(string s)
        {
            return Translations.Where(t => t.Text.Equals(s)).OrderBy(tt => tt.Text.Length).Select(a => a.Text).FirstOrDefault();
        }
        public void AddTranslation(Translation translation)
        {
            // Only the first text ever added becomes the default. A later Localize that clears
            // Translations keeps the earlier value, because it is no longer null.
            if (DefaultTranslation == null)
            {
                DefaultTranslation = translation.Text;
            }

            Translations.Add(translation);
        }
    }
    public class Translation
    {
        public Translation(string lang, string getLocalizedString)
        {
            this.Text = getLocalizedString;
            this.Language = lang;
        }
        public string Text { get; set; }
        public string Language { get; set; }
    }
}
