using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.TBInterfaces
{
	/// <summary>
	/// Base of a termbase plug-in's director: it keeps the environment the host hands over in
	/// <c>environment</c>; a plug-in that adds or edits no terms gives no URL for it.
	/// </summary>
	public abstract class PluginDirectorBase : IPluginDirector, IModule, IModuleEx
	{
		protected IEnvironment environment;

		public virtual IEnvironment Environment
		{
			set { environment = value; }
		}

		public abstract bool IsActivated { get; }
		public abstract void Initialize(IModuleEnvironment env);
		public abstract void Cleanup();
		public abstract bool PluginConfigured { get; }
		public abstract bool PluginEnabled { get; set; }

		public abstract bool IsLanguagePairSupported(string srcLangName, string trgLangName);
		public abstract Image DisplayIcon { get; }
		public abstract string FriendlyName { get; }
		public abstract string PluginID { get; }
		public abstract string CopyrightText { get; }
		public abstract void ShowOptionsForm(Form parentForm);
		public abstract IEngine CreateEngine(string srcLangName, string trgLangName);
		public abstract bool SupportsAddingNewTerms { get; }
		public abstract bool SupportsModifyingExistingTerms { get; }

		public virtual string GetAddTermsUrl(string externalId, string sourceLang, string sourceTerm, string targetLang, string targetTerm)
		{
			return "";
		}

		public virtual string GetModifyTermsUrl(string externalId)
		{
			return "";
		}
	}
}
