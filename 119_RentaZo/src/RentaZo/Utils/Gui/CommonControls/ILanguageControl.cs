using System.Windows.Forms;
using RentaZo.Languages;

namespace RentaZo.Utils.Gui.CommonControls
{
	/// <summary>
	/// Interface to use instead of LanguageControl.
	/// </summary>
	public interface ILanguageControl
	{
		/// <summary>
		/// Initializes the API. The API cannot be used before this is invoked.
		/// You should invoke this immediately after creating an instance of the control.
		/// </summary>
		/// <param name="supportedLanguages">Supported language IDs (ISO 639 2T + '-' + ISO 3166 3C)</param>
		/// <param name="supportsNeutralLang">Indicates if neutral languages are supported or not.
		/// See LanguageHelpers.NeutralLanguages to find out which neutral languages are supported.</param>
		void Initialize(string[] supportedLanguages, bool supportsNeutralLang = false);
		
		/// <summary>
		/// The selected language.
		/// </summary>
		Language SelectedLanguage { get; set; }

		/// <summary>
		/// Raised when the selected language is changed. In other words, when SelectedLanguage is modified,
		/// because of a user action or programmatically.
		/// </summary>
		event SelectedLanguageChangedEventHandler SelectedLanguageChanged;

		/// <summary>
		/// The control.
		/// </summary>
		UserControl Control { get; }
		
		/// <summary>
		/// Enables/disables the control.
		/// </summary>
		bool Enabled { get; set; }
	}
}
