using RentaZo.Controls.WPF.Common;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// Check box of one target language in the action and languages popup. LanguageChecked is
	/// null when a group node's documents differ in that language (a tri-state box); such a
	/// language keeps each document's own state (ImportDocumentListItemModel.ChangeTargetLanguagesForNode).
	/// (In no part of the first commit; written from its callers.)
	/// </summary>
	public class LanguageItemViewModel : ViewModelBase
	{
		private readonly LanguageItemModel languageItemModel;
		private bool? languageChecked = false;
		private bool isEnabled = true;

		public LanguageItemViewModel(LanguageItemModel languageItemModel)
		{
			this.languageItemModel = languageItemModel;
		}

		public string LanguageCode
		{
			get { return languageItemModel.LanguageCode; }
		}

		public string LanguageName
		{
			get { return languageItemModel.LanguageName; }
		}

		/// <summary>Only a group's box can be in the third (mixed) state.</summary>
		public bool IsThreeState
		{
			get { return languageItemModel.ForGroup; }
		}

		public bool? LanguageChecked
		{
			get { return languageChecked; }
			set { Set(ref languageChecked, value, "LanguageChecked"); }
		}

		/// <summary>False for a language the document cannot be imported into.</summary>
		public bool IsEnabled
		{
			get { return isEnabled; }
			set { Set(ref isEnabled, value, "IsEnabled"); }
		}
	}
}
