/*
 * Builds a user's language profile from four wrapper types: language pairs, favorite languages,
 * display language with locale, and the language options to choose from. ProfileLanguages only
 * aggregates them, and each wrapper keeps its arrays or LanguageInfo values as given, with no
 * copying or null checks.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Profile.Languages
{
	[DataContract]
	public class ProfileLanguages
	{
		/// <summary>
		/// The serialized name follows the property, so LanguagesPairs here and LanguagePairs
		/// inside the wrapper differ by one letter on the wire.
		/// </summary>
		[DataMember]
		public UserLanguagePairs LanguagesPairs { get; set; }

		[DataMember]
		public UserFavoriteLanguages FavoriteLanguages { get; set; }

		[DataMember]
		public UserDisplayLanguageAndLocale DisplayLanguageAndLocale { get; set; }

		[DataMember]
		public UserLanguageOptions LanguageOptions { get; set; }

		public ProfileLanguages(
			UserLanguagePairs languagesPairs,
			UserFavoriteLanguages favoriteLanguages,
			UserDisplayLanguageAndLocale displayLanguageAndLocale,
			UserLanguageOptions languageOptions)
		{
			LanguagesPairs = languagesPairs;
			FavoriteLanguages = favoriteLanguages;
			DisplayLanguageAndLocale = displayLanguageAndLocale;
			LanguageOptions = languageOptions;
		}
	}

	[DataContract]
	public class UserLanguagePairs
	{
		[DataMember]
		public LanguagePair[] LanguagePairs { get; set; }

		public UserLanguagePairs(LanguagePair[] languagePairs)
		{
			LanguagePairs = languagePairs;
		}
	}

	[DataContract]
	public class UserFavoriteLanguages
	{
		/// <summary>
		/// Holds LanguageInfo values, not plain codes, despite the property name.
		/// </summary>
		[DataMember]
		public LanguageInfo[] FavoriteLanguageCodes { get; set; }

		public UserFavoriteLanguages(LanguageInfo[] favoriteLanguageCodes)
		{
			FavoriteLanguageCodes = favoriteLanguageCodes;
		}
	}

	[DataContract]
	public class UserDisplayLanguageAndLocale
	{
		/// <summary>
		/// Display and locale are set independently; nothing here keeps them equal.
		/// </summary>
		[DataMember]
		public LanguageInfo DisplayLanguageCode { get; set; }

		[DataMember]
		public LanguageInfo LocaleLanguageCode { get; set; }

		public UserDisplayLanguageAndLocale(LanguageInfo displayLanguageCode, LanguageInfo localeLanguageCode)
		{
			DisplayLanguageCode = displayLanguageCode;
			LocaleLanguageCode = localeLanguageCode;
		}
	}

	[DataContract]
	public class UserLanguageOptions
	{
		/// <summary>
		/// Serialized under this exact spelling, so renaming the property changes the contract
		/// member name.
		/// </summary>
		[DataMember]
		public LanguageInfo[] FavoriteLangaugesOptions { get; set; }

		[DataMember]
		public LanguageInfo[] SourceLanguageOptions { get; set; }

		[DataMember]
		public LanguageInfo[] TargetLanguageOptions { get; set; }

		/// <summary>
		/// Parameters run favorites, then source, then target options, matching the property order.
		/// </summary>
		public UserLanguageOptions(LanguageInfo[] favoriteLangaugesOptions, LanguageInfo[] sourceLanguageOptions, LanguageInfo[] targetLanguageOptions)
		{
			FavoriteLangaugesOptions = favoriteLangaugesOptions;
			SourceLanguageOptions = sourceLanguageOptions;
			TargetLanguageOptions = targetLanguageOptions;
		}
	}
}
