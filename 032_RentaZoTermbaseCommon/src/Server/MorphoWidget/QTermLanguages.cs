/*
 * Data-contract result of a language listing with two lists. Search languages carry a code, a
 * localized name and main/secondary flags. Locale languages carry a code and a localized name.
 * Only properties marked DataMember travel through DataContractSerializer, so a new property needs
 * that attribute to reach the other side.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Termbase.Common.Server.MorphoWidget
{
    [DataContract]
    public class QTermLanguages
    {
        /// <summary>
        /// Both lists are stored by reference, and null is kept as null; DataContractSerializer
        /// does not run this constructor when deserializing.
        /// </summary>
        public QTermLanguages(List<SearchLanguage> searchLanguages, List<LocaleLanguage> localeLanguages)
        {
            SearchLanguages = searchLanguages;
            LocaleLanguages = localeLanguages;
        }

        [DataMember]
        public List<LocaleLanguage> LocaleLanguages { get; set; }

        [DataMember]
        public List<SearchLanguage> SearchLanguages { get; set; }
    }

    [DataContract]
    public class SearchLanguage
    {
        /// <summary>
        /// The localizedLangName argument fills LocalizedName; IsMain and IsSecondary are
        /// independent flags, so nothing here stops both being true.
        /// </summary>
        public SearchLanguage(string langCode, string localizedLangName, bool isMain, bool isSecondary)
        {
            LangCode = langCode;
            LocalizedName = localizedLangName;
            IsMain = isMain;
            IsSecondary = isSecondary;
        }

        [DataMember]
        public string LangCode { get; set; }

        [DataMember]
        public string LocalizedName { get; set; }

        [DataMember]
        public bool IsMain { get; set; }

        [DataMember]
        public bool IsSecondary { get; set; }
    }

    [DataContract]
    public class LocaleLanguage
    {
        public LocaleLanguage(string langCode, string localizedName)
        {
            LangCode = langCode;
            LocalizedName = localizedName;
        }

        [DataMember]
        public string LangCode { get; set; }

        [DataMember]
        public string LocalizedName { get; set; }
    }
}
