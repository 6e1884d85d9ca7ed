using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.TMInterfaces
{
	/// <summary>
	/// Base of a TM plug-in's director: it keeps the host's environment in <c>environment</c>; a plug-in
	/// offers no concordance unless it says so.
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
		public abstract bool SupportsSegmentLookup { get; }
		public virtual bool SupportsConcordance => false;
	}
}
