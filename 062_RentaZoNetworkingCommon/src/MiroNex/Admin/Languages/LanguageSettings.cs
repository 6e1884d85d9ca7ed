/*
 * Bundles a language code, a locale code and favourite language codes into one data-contract
 * object. Its only constructor takes all three and stores each unchecked, keeping the array by
 * reference.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Languages
{
	[DataContract]
	public class LanguageSettings
	{
		[DataMember]
		public String LanguageCode { get; set; }
		[DataMember]
		public String LocaleCode { get; set; }
		[DataMember]
		public String[] FavoriteLanguageCodes { get; set; }
		public LanguageSettings(String languageCode, String localeCode, String[] favoriteLanguageCodes)
		{
			LanguageCode = languageCode;
			LocaleCode = localeCode;
			FavoriteLanguageCodes = favoriteLanguageCodes;
		}
	}
}
