/*
 * Keeps a list of keywords, fills their translations from a resource manager and answers lookups
 * against them. AddKeyword registers a keyword and links its referenced object back to it.
 * Localize must run before the lookups, since it creates each keyword's Translations list and
 * fills it once per language.
 */
using System;

using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Controls.WPF.Common.Legacy
{
    public class KeywordDictionary
    {
        private List<Keyword> keywords = new List<Keyword>();
        public string ResourcePrefix { get; set; }

        public string PropertySeparator
        {
            get { return propertySeparator; }
            set { propertySeparator = value; }
        }
        public string ListSeparator
        {
            get { return listSeparator; }
            set { listSeparator = value; }
        }

        private string propertySeparator = ":";
        private string listSeparator = ",";

        /// <summary>
        /// In design mode it returns at once and every Translations list is left as it was.
        /// Example: Localize("en-US", "de-DE") clears every list, then gives each keyword its
        /// English text first and its German text second.
        /// </summary>
        public void Localize(params string[] langs)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return;
            }
            foreach (Keyword keyword in keywords)
            {
                keyword.Translations = new List<Translation>();
            }

            foreach (string lang in langs)
            {
                foreach (Keyword keyword in keywords)
                {
                    keyword.AddTranslation(new Translation(lang, getLocalizedString(keyword.Key, System.Globalization.CultureInfo.CreateSpecificCulture(lang))));
                }
            }
        }

        /// <summary>
        /// It tries "FreeTextSearch.&lt;prefix&gt;.&lt;key&gt;", then "FreeTextSearch.&lt;key&gt;",
        /// and at last returns the key itself. A result equal to the lookup string counts as not
        /// found. With prefix "Car" and key "Price", the first lookup is
        /// "FreeTextSearch.Car.Price".
        /// </summary>
        private string getLocalizedString(string key, System.Globalization.CultureInfo cinfo)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return string.Empty;
            }

			string lookup = "FreeTextSearch." + ResourcePrefix + "." + key;
            if (!object.Equals(lookup, RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(lookup, cinfo)))
            {
                return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(lookup, cinfo);
            }

            lookup = "FreeTextSearch." + key;
            if (!object.Equals(lookup, RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(lookup, cinfo)))
            {
                return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(lookup, cinfo);
            }
            return key;
        }
        public void AddKeyword(Keyword keyword)
        {
            this.keywords.Add(keyword);
            // The back-link is set on ReferencedObject, so that object must be non-null.
            keyword.ReferencedObject.Keyword = keyword;
        }
        public List<Keyword> GetMatchingKeywords(string word)
        {
            return this.keywords.Where(k => k.IsMyTranslation(word)).ToList();
        }

        /// <summary>
        /// Each keyword's result is either word or null, so this returns word when any keyword has
        /// a translation exactly equal to it, and null otherwise.
        /// </summary>
        public string GetLongestMatchingKeyword(string word)
        {
            return this.keywords.Where(k => k.GetLongestMatchingKeyword(word) != null)
                                 .OrderBy(t => t.GetLongestMatchingKeyword(word))
                                 .Select(tt => tt.GetLongestMatchingKeyword(word))
                                 .FirstOrDefault();
        }
        /// <summary>
        /// The query is lazy and reads the current list each time it is enumerated.
        /// </summary>
        public IEnumerable<Keyword> GetKeywordsStartingWith(string word, bool ignoreCase)
        {
            return this.keywords.Where(k => k.AnyTranslationStartsWith(word, ignoreCase));
        }
        public IEnumerable<Keyword> GetAllKeywords()
        {
            return this.keywords;
        }
        public IEnumerable<Keyword> GetAllPropertyKeywords()
        {
            return this.keywords.Where(k => k.KeywordType == KeywordTypeEnum.Property);
        }
    }
}
