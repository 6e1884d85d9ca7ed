/*
 * Pairs a language code with a locale string in a serializable contract.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Languages
{
    using JetBrains.Annotations;

    [DataContract]
    public class LanguageAndLocale
    {
        [DataMember]
        public string LanguageCode { get; [UsedImplicitly] set; }

        [DataMember]
        public string Locale { get; [UsedImplicitly] set; }

        /// <summary>
        /// The parameterless constructor leaves both strings null; the other constructor stores its
        /// arguments without any validation.
        /// </summary>
        public LanguageAndLocale() {}

        public LanguageAndLocale(string languageCode, string locale)
        {
            this.LanguageCode = languageCode;
            this.Locale = locale;
        }
    }
}
