/*
 * Keyed collection of an entry's per-language items, with one item per exact language code.
 * Lookups can be strict or lazy. A lazy lookup falls back from a full code to its major language,
 * and then to any stored code that shares that major language. A nested enumerator lets foreach
 * yield the items themselves. Clone copies each item, and an explicit operator converts the
 * collection to the legacy TBLanguageData.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using System.Xml.Serialization;

namespace RentaZo.Termbase.Common
{
    [Serializable()]
    public class TBLanguageDataEx
    {
        private Dictionary<String, TBItemEx> languages;

        public TBLanguageDataEx()
        {
            languages = new Dictionary<string, TBItemEx>();
        }

        /// <summary>
        /// A missing language throws a plain Exception, not KeyNotFoundException, so callers should
        /// test with ContainsStrict first.
        /// </summary>
        public TBItemEx this[string language]
        {
            get
            {
                if (languages.ContainsKey(language))
                {
                    return languages[language];
                }
                throw new Exception("Accessing TBLanguageDataEx for a non-existing language.");
            }
        }

        public int Count
        {
            get
            {
                return languages.Count;
            }
        }

        /// <summary>
        /// Keys by the item's own Language. A duplicate throws instead of replacing the stored
        /// item.
        /// </summary>
        public void Add(TBItemEx langItem)
        {
            if (ContainsStrict(langItem.Language))
            {
                throw new Exception("Language is already present in TBLanguageDataEx");
            }
            languages.Add(langItem.Language, langItem);
        }

        public void Clear()
        {
            languages.Clear();
        }
        
        public bool ContainsStrict(string language)
        {
            return languages.ContainsKey(language);
        }

        public bool ContainsLazy(string lang)
        {
            return GetNearestContained(lang) != null;
        }

        /// <summary>
        /// foreach finds GetEnumerator, MoveNext and Current by pattern, so no IEnumerable is
        /// needed. The struct enumerator is held in a non-readonly field so that MoveNext advances
        /// the stored copy.
        /// </summary>
        public class TBItemExEnumerator : IDisposable
        {
            private Dictionary<string, TBItemEx>.Enumerator dictEnum;

            public TBItemExEnumerator(Dictionary<string, TBItemEx>.Enumerator dictEnum)
            {
                this.dictEnum = dictEnum;
            }

            public TBItemEx Current
            {
                get { return dictEnum.Current.Value; }
            }

            public bool MoveNext()
            {
                return dictEnum.MoveNext();
            }

            public void Dispose()
            {
                dictEnum.Dispose();
            }
        }

        public TBItemExEnumerator GetEnumerator()
        {
            return new TBItemExEnumerator(languages.GetEnumerator());
        }

        /// <summary>
        /// Example: with only en-GB stored, asking for en-US misses the strict test. The major
        /// language is tried next, and then en-GB is returned if GetMajorLang gives it the same
        /// value. When several keys match, dictionary order decides which one wins; null means no
        /// match.
        /// </summary>
        public string GetNearestContained(string lang)
        {
            if (ContainsStrict(lang)) return lang;
            string majorLang = Language.GetMajorLang(lang);
            if (ContainsStrict(majorLang)) return majorLang;
            foreach (string sLang in languages.Keys)
            {
                if (Language.GetMajorLang(sLang) == majorLang) return sLang;
            }
            return null;
        }

        /// <summary>
        /// Removing a language that is not present does nothing.
        /// </summary>
        public void Remove(string language)
        {
            languages.Remove(language);
        }

        public TBLanguageDataEx Clone()
        {
            TBLanguageDataEx result = new TBLanguageDataEx();
            foreach (KeyValuePair<string, TBItemEx> kvp in languages)
            {
                result.languages.Add(kvp.Key, kvp.Value.Clone());
            }
            return result;
        }

        /// <summary>
        /// Each item goes through TBItemEx's explicit conversion to TBItem and is stored by its
        /// language through the TBLanguageData indexer.
        /// </summary>
        public static explicit operator TBLanguageData(TBLanguageDataEx newData)
        {
            TBLanguageData result = new TBLanguageData();
            foreach (TBItemEx item in newData)
            {
                result[item.Language] = (TBItem)item;
            }
            return result;
        }
    }
}
