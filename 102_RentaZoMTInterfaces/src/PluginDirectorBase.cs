/*
 * Abstract base implementing IPluginDirector2: concrete plug-ins supply identity, icon, mode
 * flags, engine creation, options editing and language-pair checks, while fuzzy forwarding and
 * named capabilities get default answers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.MTInterfaces
{
	public abstract class PluginDirectorBase : IPluginDirector2
	{
		public abstract bool BatchSupported { get; }
		public abstract string CopyrightText { get; }
		public abstract Image DisplayIcon { get; }
        public abstract IEnvironment Environment { set; }
        public abstract string FriendlyName { get; }
		public abstract bool InteractiveSupported { get; }
		public abstract string PluginID { get; }
		public abstract bool StoringTranslationSupported { get; }

        public abstract IEngine2 CreateEngine(CreateEngineParams args);
        /// <summary>
        /// The three-argument overload falls back to this two-argument overload, so every subclass
        /// must implement it even when hosts always pass a control factory.
        /// </summary>
        public abstract PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings);
        /// <summary>Hosts offering a custom control factory call this; by default the factory is unused.</summary>
        public virtual PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings, Func<string, string, Control> customControlFactory)
            => EditOptions(parentForm, settings);
        public abstract bool IsLanguagePairSupported(LanguagePairSupportedParams args);
        public virtual bool SupportFuzzyForwarding => false;
        public virtual bool HasCapability(string what) => false;
	}
}
