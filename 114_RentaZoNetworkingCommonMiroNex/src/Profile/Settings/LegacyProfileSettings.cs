/*
 * Holds a user's general preferences, such as UI and locale language, terminology paging and
 * search-view options, time zone, favorite languages, progress unit, term sorting, search-history
 * sorting and filters, export options and the last-used template per language, as a plain
 * XML-serializable class whose root element is named ProfileSettings. XmlSerializer builds it
 * through the parameterless constructor; the long constructor sets every property, and
 * CreateWithDefaults feeds that constructor a fixed default set.
 */
using Bridarix.Utils;
using RentaZo.Networking.Common.MiroNex.Profile.Settings.Enums;
using System;
using System.Xml.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Profile.Settings
{
	/// <summary>
	/// Not a data contract, can't be used in WCF message. Can be used for serialization in
	/// DB.
	/// </summary>
	[XmlRoot("ProfileSettings")]
	public class LegacyProfileSettings
	{
		/// <summary>
		/// Being const, these strings are compiled into any assembly that uses them, so changing
		/// one needs those assemblies rebuilt.
		/// </summary>
		public const string DBKey = "WebTrans.User.General";

		public const string DBKeyGlobalDefault = "WebTrans.User.General.Default";

		public string UILangCode { get; set; }

		public string LocaleCode { get; set; }

		public bool LocaleSameAsUILang { get; set; }

		public int QTermEntryCountPerPage { get; set; }

		/// <summary>
		/// Hogy a QTerm-ben hagyjuk-e a "history" mezokoz
		/// </summary>
		public bool QTermSearchViewEntryHistory { get; set; }

		public string TimeZoneInfoId { get; set; }

		public bool IsLanguagesLimited { get; set; }

		public string FavoriteLanguageCodes { get; set; }

		public TranslationProgress TranslationProgress { get; set; }

		public TermBaseSortExpression TermBaseSortExpression { get; set; }
		
		public TermBaseSortDirection TermBaseSortDirection { get; set; }

		public TBSearchHistoryOrderByField SearchHistoryOrderBy { get; set; }

		public bool SearchHistoryIsAscending { get; set; }

		public string SearchHistoryTermFilter { get; set; }

		/// <summary>
		/// Nullable, so it has three states; CreateWithDefaults leaves it null.
		/// </summary>
		public bool? SearchHistorySuccessfulFilter { get; set; }

		/// <summary>
		/// Option for package export.
		/// </summary>
		public bool ExportOptionQTermRelated { get; set; }

		/// <summary>
		/// Option for package export
		/// </summary>
		public bool ExportOptionCompatibility { get; set; }

		public SerializableDictionary<string, Guid> LastUsedProjectTemplateByLanguage { get; set; }

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor; properties missing from the XML
		/// keep their defaults, such as null strings, 0 and false.
		/// </summary>
		public LegacyProfileSettings()
		{
		}

		/// <summary>
		/// Parameter order differs from property order: localeSameAsUiLang comes before localeCode,
		/// so positional callers must follow this list.
		/// </summary>
		public LegacyProfileSettings(
			string uiLangCode,
			bool localeSameAsUiLang,
			string localeCode,
			int qTermEntryCountPerPage,
			bool qTermSearchViewEntryHistory,
			string timeZoneInfoId,
			bool isLanguagesLimited,
			string favoriteLanguageCodes,
			TranslationProgress translationProgress,
			TermBaseSortExpression termBaseSortExpression,
			TermBaseSortDirection termBaseSortDirection,
			TBSearchHistoryOrderByField searchHistoryOrderBy,
			bool searchHistoryIsAscending,
			string searchHistoryTermFilter,
			bool? searchHistorySuccessfulFilter,
			bool exportOptionQTermRelated,
			bool exportOptionCompatibility,
			SerializableDictionary<string, Guid> projectTemplateByLangs)
		{
			UILangCode = uiLangCode;
			LocaleCode = localeCode;
			LocaleSameAsUILang = localeSameAsUiLang;
			QTermEntryCountPerPage = qTermEntryCountPerPage;

			TimeZoneInfoId = timeZoneInfoId;

			IsLanguagesLimited = isLanguagesLimited;
			FavoriteLanguageCodes = favoriteLanguageCodes;

			QTermSearchViewEntryHistory = qTermSearchViewEntryHistory;
			TranslationProgress = translationProgress;

			TermBaseSortExpression = termBaseSortExpression;
			TermBaseSortDirection = termBaseSortDirection;

			SearchHistoryOrderBy = searchHistoryOrderBy;
			SearchHistoryIsAscending = searchHistoryIsAscending;
			SearchHistoryTermFilter = searchHistoryTermFilter;
			SearchHistorySuccessfulFilter = searchHistorySuccessfulFilter;

			ExportOptionQTermRelated = exportOptionQTermRelated;
			ExportOptionCompatibility = exportOptionCompatibility;

			LastUsedProjectTemplateByLanguage = projectTemplateByLangs;
		}

		public static LegacyProfileSettings CreateWithDefaults()
		{
			// Arguments map by position: "en-US" to UILangCode, true to LocaleSameAsUILang,
			// string.Empty to LocaleCode, 20 to QTermEntryCountPerPage, null to TimeZoneInfoId,
			// true to ExportOptionQTermRelated. Each call builds a new instance with its own empty
			// dictionary.
			return new LegacyProfileSettings(
				"en-US",
				true,
				string.Empty,
				20,
				false,
				null,
				false,
				String.Empty,
				TranslationProgress.Segments,
				TermBaseSortExpression.LastModified,
				TermBaseSortDirection.DESC,
				TBSearchHistoryOrderByField.LastSearch,
				false,
				null,
				null,
				true,
				false,
				new SerializableDictionary<string, Guid>());
		}
	}
}
