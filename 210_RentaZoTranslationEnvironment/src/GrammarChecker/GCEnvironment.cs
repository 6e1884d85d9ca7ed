using System.Windows.Forms;
using RentaZo.GCInterfaces;

namespace RentaZo.TranslationEnvironment.GrammarChecker
{
	// The grammar checker's GUI for the plug-in's configuration
	// will get one of these for hosting. The simplest implementation
	// would do nothing interesting, but we do need to implement
	// IEnvironment.

	public class GCEnvironment : IEnvironment
	{
		/// <summary>
		/// Only stores the UI language, and UILang returns it unchanged, null included.
		/// </summary>
		public GCEnvironment(string lang)
		{
			uiLang = lang;
		}

		private string uiLang;

		#region IEnvironment Members
		public string UILang
		{
			get { return uiLang; }
		}
		#endregion
	}
}
