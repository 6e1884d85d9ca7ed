/*
 * Pairs a language code with a locale string for transfer; the parameterless constructor leaves
 * both null, while the two-argument one sets both without any checks.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Languages
{
	[DataContract]
	public class LanguageAndLocale
	{
		[DataMember]
		public String LanguageCode { get; set; }
		[DataMember]
		public String Locale { get; set; }
		public LanguageAndLocale() { }
		public LanguageAndLocale(string languageCode, string locale) { LanguageCode = languageCode; Locale = locale; }
	}
}
