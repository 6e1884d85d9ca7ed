using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.TMInterfaces
{
	/// <summary>The entry point of a TM plug-in: it creates engines for the language pairs it supports.</summary>
	public interface IPluginDirector
	{
		/// <summary>Write-only: the plug-in keeps the host's environment itself.</summary>
		IEnvironment Environment { set; }
		bool IsLanguagePairSupported(string srcLangName, string trgLangName);
		Image DisplayIcon { get; }
		string FriendlyName { get; }
		string PluginID { get; }
		string CopyrightText { get; }
		void ShowOptionsForm(Form parentForm);
		IEngine CreateEngine(string srcLangName, string trgLangName);
		bool SupportsSegmentLookup { get; }
		bool SupportsConcordance { get; }
	}
}
