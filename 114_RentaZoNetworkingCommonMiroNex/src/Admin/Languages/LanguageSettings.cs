/*
 * Combines a language code, a locale code and favourite language codes into one serializable
 * settings record with public setters.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Languages
{
    [DataContract]
    public class LanguageSettings
    {
        [DataMember]
        public string LanguageCode { get; set; }

        [DataMember]
        public string LocaleCode { get; set; }

        [DataMember]
        public string[] FavoriteLanguageCodes { get; set; }

        /// <summary>
        /// No parameterless constructor is declared, so code building this type must pass all three
        /// values; none of them is checked.
        /// </summary>
        public LanguageSettings(string languageCode, string localeCode, string[] favoriteLanguageCodes)
        {
            LanguageCode = languageCode;
            LocaleCode = localeCode;
            FavoriteLanguageCodes = favoriteLanguageCodes;
        }
    }
}
