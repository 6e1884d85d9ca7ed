using System.Windows.Forms;

using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.MTInterfaces
{
	/// <summary>
	/// Plugin DLLS implement this interface.
	/// </summary>
	public interface IPluginDirector : IPluginDirectorCommon
	{
		/// <summary>
		/// Create an engine instance which will translate from the given source to the given
		/// target language. Language names are the English names of cultures, only neutral 
		/// cultures are passed here.
		/// </summary>
		IEngine CreateEngine(string srcLangName, string trgLangName);

		/// <summary>
		/// Display the options form of the plugin's options. Options will be stored in this
		/// plugin director from this call and thus will be accessible by the translate calls.
		/// For setting a plugin-specific option value of "XYZ", the plugin is supposed to call 
		/// optionSetValue("XYZ", value) on the plugin objects.
		/// </summary>
		void ShowOptionsForm(Form parentForm);

		/// <summary>
		/// The translation server should try to translate this language combination.
		/// </summary>
		bool IsLanguagePairSupported(string srcLangName, string trgLangName);
	}
}
