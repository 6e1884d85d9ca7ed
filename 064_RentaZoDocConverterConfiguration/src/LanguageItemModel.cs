using RentaZo.Languages;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// One target language offered in the action and languages popup of the import document list.
	/// For a group node (forGroup) the check state may be mixed. (In no part of the first commit;
	/// written from ConfigurationDialogModel.GetLanguageList and ImportDocumentListItemModel.)
	/// </summary>
	public class LanguageItemModel
	{
		public string LanguageCode { get; private set; }

		public bool IncludeAllLanguagesItem { get; private set; }

		public bool ForGroup { get; private set; }

		public string LanguageName
		{
			get { return Language.GetLongName(LanguageCode); }
		}

		public LanguageItemModel(string languageCode, bool includeAllLanguagesItem, bool forGroup)
		{
			LanguageCode = languageCode;
			IncludeAllLanguagesItem = includeAllLanguagesItem;
			ForGroup = forGroup;
		}
	}
}
