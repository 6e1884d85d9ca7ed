/*
 * Maps each resource key to a list of Translation entries, one per localized language. It also
 * keeps a flat set of every translation text, which is used for prefix and longest-match lookups.
 * Keys are first added with AddKey. Localize then asks the configurator's lookup function for each
 * key in each language, trying a key prefixed with the resource prefix before a shorter one, and
 * falls back to the bare key. Keyword holds one grammar keyword with its translations.
 * KeywordCreationParams carries the values used to create one, and KeywordTypes defines the
 * numeric keyword kinds and their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
    //A glossary is part of the free-text-search system.
    //The glossary maintains the set valid translations for a given key.
    public class Glossary
    {
        /// <summary>
        /// Taken from the configurator. It is called with a prefixed resource key and a culture.
        /// </summary>
        Func<string, System.Globalization.CultureInfo, string> lookupLocalizedText;
        private string resourcePrefix;
        //keyword to all translation dictionary
        private Dictionary<String, List<Translation>> translationDictionary = new Dictionary<string, List<Translation>>();
        /// <summary>
        /// Holds the text of every translation, with duplicates merged. It is the only source for
        /// the lookups below.
        /// </summary>
        private HashSet<string> translationsHashSet = new HashSet<string>();

        public Glossary(ICustomConfigurator customConfigurator)
        {
            lookupLocalizedText = customConfigurator.GetLocalizedText;
            resourcePrefix = customConfigurator.ResourcePrefix;
        }

        /// <summary>
        /// Fills only the text set from existing keywords. The lookup function and the resource
        /// prefix stay unassigned.
        /// </summary>
        public Glossary(List<Keyword> keywords)
        {
            foreach (var k in keywords)
                foreach (var tr in k.Translations)
                    translationsHashSet.Add(tr.Text);
        }

        //a value is added to the dictionary, but with no translations. Is needed for the full localization function
        public void AddKey(string key)
        {
            // Adding the same key again does nothing, so existing translations are kept.
            if (!translationDictionary.ContainsKey(key))
                translationDictionary.Add(key, new List<Translation>());
        }

        //gets translation for a key out of the dictionary
        public List<Translation> GeTranslations(string key) { return translationDictionary[key]; }

        //Fills in the glossary with the localized texts of the given languages
        public void Localize(params string[] langs)
        {
            // Duplicate language names are dropped, so each key gets at most one entry per
            // language from a call.
            var distinctLangs = langs.Distinct();
            foreach (var lang in distinctLangs)
            {
                foreach (KeyValuePair<string, List<Translation>> kvp in translationDictionary)
                {
                    // CreateSpecificCulture must accept each language name. Only the list values
                    // are changed, not the dictionary, so enumerating it stays valid.
                    string localizedTranslation = getLocalizedString(kvp.Key,System.Globalization.CultureInfo.CreateSpecificCulture(lang));
                    kvp.Value.Add(new Translation(lang, localizedTranslation));
                    // Untranslated keys come back as themselves, so the key text is also added to
                    // the set.
                    translationsHashSet.Add(localizedTranslation);
                }
            }
        }

        /// <summary>
        /// A lookup that returns its own input counts as not found. With prefix "Cars" and key
        /// "Price" it tries "FreeTextSearch.Cars.Price", then "FreeTextSearch.Price", then returns
        /// "Price".
        /// </summary>
        private string getLocalizedString(string key, System.Globalization.CultureInfo cinfo)
        {
            var prefixedKey = @"FreeTextSearch." + resourcePrefix + "." + key;
            var trans = lookupLocalizedText(prefixedKey, cinfo);

            if (!string.Equals(prefixedKey, trans))
            {
                return trans; // given prefixed translation was found
            }

            prefixedKey = @"FreeTextSearch." + key;
            trans = lookupLocalizedText(prefixedKey, cinfo);

            if (!string.Equals(prefixedKey, trans))
            {
                return trans; // given prefixed translation was found
            }

            return key; //key does not need to be locaized
        }

        public string GetLongestMatchingKeyword(string word)
        {
            // Returns the longest stored text that begins the word, ignoring case under the
            // invariant culture. With "pri" and "price" stored, "prices" gives "price". Returns
            // null when none match.
            return translationsHashSet.Where(t => word.StartsWith(t, StringComparison.InvariantCultureIgnoreCase)).OrderByDescending(t=>t.Length).FirstOrDefault();
        }

        public IEnumerable<string> GetKeywordsStartingWith(string str, bool ignoreCase)
        {
            if (ignoreCase)
            {
                // Matching here uses the current culture, while the case-sensitive branch uses the
                // default culture-sensitive StartsWith.
                return translationsHashSet.Where(t => t.StartsWith(str, StringComparison.CurrentCultureIgnoreCase));
            }
            else
            {
                return translationsHashSet.Where(t => t.StartsWith(str));
            }
        }

        internal void Clear()
        {
            // New instances replace the old ones, so lists handed out earlier by GeTranslations
            // are no longer connected to the glossary.
            translationDictionary = new Dictionary<string, List<Translation>>();
            translationsHashSet = new HashSet<string>();
        }
    }

    /// <summary>
    /// A keyword with no referenced language element is phantom. In that case the first constructor
    /// sets its ID to null, because the ID is copied from the element.
    /// </summary>
    public class Keyword
    {
        public string ResKey { get; private set; }
        public Language.LanguageElement ReferencedLanguageElement { get; private set; }
        public ushort KeywordType { get; private set; }
        public List<Translation> Translations { get; set; }
        public KeywordContext Context { get; private set; }
        public string ID { get; private set; }
        public bool Phantom { get { return ReferencedLanguageElement == null; } }
        public int GlobalID { get; set; }
        public int Priority { get; set; }
        /// <summary>
        /// Returns the first entry in Translations and throws if the list is empty.
        /// </summary>
        public string DefaultTranslation { get { return Translations.First().Text; } }
        public bool SuggestionDisplayStyleIsItalic { get; set; }
        public int? SuggestionRank { get; set; }
        public string LangElementID
        {
            get { return ReferencedLanguageElement != null ? ReferencedLanguageElement.ID : null; }
        }

        public Keyword(string resKey, Language.LanguageElement refLanguageElement, ushort type, KeywordContext context)
        {
            this.ReferencedLanguageElement = refLanguageElement;
            this.KeywordType = type;

            this.ResKey = resKey;
            this.Context = context;
            this.Translations = new List<Translation>();
            this.ID = LangElementID;
        }

        /// <summary>
        /// Copies the array into a new list, so later changes to the array do not affect the
        /// keyword.
        /// </summary>
        public Keyword(string id, KeywordContext context, ushort keywordType, Translation[] translations, int priority = 0)
        {
            this.ID = id;
            this.Context = context;
            this.KeywordType = keywordType;
            this.Translations = translations.ToList();
            this.Priority = priority;
        }

        /// <summary>
        /// Translations is not assigned here, so it is null until the public setter is used.
        /// </summary>
        public Keyword(string resKey, string id, KeywordContext context, ushort keywordType, int priority = 0)
        {
            this.ID = id;
            this.ResKey = resKey;
            this.Context = context;
            this.KeywordType = keywordType;
            this.Priority = priority;
        }

        public bool IsMyTranslation(string str)
        {
            return Translations.Any(t => t.Text.Equals(str,StringComparison.CurrentCultureIgnoreCase));
        }

        public bool AnyTranslationStartsWith(string str, bool ignoreCase)
        {
            if (ignoreCase)
            {
                return Translations.Any(t => t.Text.StartsWith(str, StringComparison.CurrentCultureIgnoreCase));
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
                return Translations.Where(t => t.Text.StartsWith(str, StringComparison.CurrentCultureIgnoreCase)).Select(k => k.Text);
            }
            else
            {
                return Translations.Where(t => t.Text.StartsWith(str)).Select(k => k.Text);
            }
        }

        protected bool Equals(Keyword other)
        {
            // Translations and GlobalID are not compared, so keywords that differ only in those
            // are equal.
            return string.Equals(ResKey, other.ResKey) && object.Equals(ReferencedLanguageElement, other.ReferencedLanguageElement) && KeywordType == other.KeywordType && Context == other.Context && string.Equals(ID, other.ID) && Priority == other.Priority && SuggestionDisplayStyleIsItalic.Equals(other.SuggestionDisplayStyleIsItalic) && SuggestionRank == other.SuggestionRank;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Keyword) obj);
        }

        public override int GetHashCode()
        {
            // The fields are combined by multiplying by 397 and XORing. Unchecked lets the
            // multiplication wrap around on overflow.
            unchecked
            {
                int hashCode = (ResKey != null ? ResKey.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ReferencedLanguageElement != null ? ReferencedLanguageElement.ID.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ KeywordType.GetHashCode();
                hashCode = (hashCode * 397) ^ (int) Context;
                hashCode = (hashCode * 397) ^ (ID != null ? ID.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Priority;
                hashCode = (hashCode * 397) ^ SuggestionDisplayStyleIsItalic.GetHashCode();
                hashCode = (hashCode * 397) ^ SuggestionRank.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            // For GlobalID 5, ID "price" and type 300 this gives "5;price;Property".
            return String.Format("{0};{1};{2}", GlobalID, ID, KeywordTypes.KeywordTypeToString(KeywordType));
        }
    }

    public class KeywordCreationParams
    {
        public string LangelementId { get; private set; }
        public string Id { get; private set; }
        public string ResKey { get; private set; }
        public KeywordContext Context { get; private set; }
        public ushort KeywordType { get; private set; }
        public int Priority { get; private set; }
        public bool Phantom { get; private set; }

        public bool SuggestionDisplayStyleIsItalic { get; set; }
        public int? SuggestionRank { get; set; }

        /// <summary>
        /// By default KeywordType and Priority stay 0 and the keyword is not phantom.
        /// </summary>
        public KeywordCreationParams(string langId, string resKey, KeywordContext context = KeywordContext.SearchBox | KeywordContext.EditGrid, bool phantom = false)
        {
            this.LangelementId = langId;
            this.ResKey = resKey;
            this.Context = context;
            this.Phantom = phantom;
        }

        /// <summary>
        /// Uses resKey as the language element ID too, always marks the keyword phantom, and
        /// defaults Priority to -1.
        /// </summary>
        public KeywordCreationParams(string resKey, ushort keywordType, KeywordContext context = KeywordContext.SearchBox | KeywordContext.EditGrid, int prio = -1)
        {
            this.LangelementId = resKey;
            this.ResKey = resKey;
            this.Context = context;
            this.Priority = prio;
            this.KeywordType = keywordType;
            this.Phantom = true;
        }

        /// <summary>
        /// Sets Id instead of a language element ID. The keyword is phantom and Priority defaults
        /// to -1.
        /// </summary>
        public KeywordCreationParams(string id, string resKey, ushort keywordType, KeywordContext context = KeywordContext.SearchBox | KeywordContext.EditGrid, int prio = -1)
        {
            this.Id = id;
            this.ResKey = resKey;
            this.Context = context;
            this.Priority = prio;
            this.KeywordType = keywordType;
            this.Phantom = true;
        }
    }

    public static class KeywordTypes
    {
        public const ushort LogicalOperator = 100;
        public const ushort FilterOperator = 200;
        public const ushort Property = 300;

        public const ushort FilterExpr = 400;
        public const ushort DataExpr = 500;

        public const ushort Qualifier = 600;
        public const ushort SpecialText = 700;

        /// <summary>
        /// Any value other than the seven constants gives "unknown".
        /// </summary>
        public static string KeywordTypeToString(ushort type)
        {
            switch (type)
            {
                case LogicalOperator: return "LogicalOperator";
                case FilterOperator: return "FilterOperator";
                case Property: return "Property";
                case FilterExpr: return "FilterExpr";
                case DataExpr: return "DataExpr";
                case Qualifier: return "Qualifier";
                case SpecialText: return "SpecialText";

                default: return "unknown";
            }
        }
    }
}
