using System;
using System.Drawing;

using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT
{
	/// <summary>
	/// Wraps IPlugIn in the rentaZo environment.
	/// </summary>
	public interface IMTPlugin : IDisposable
	{
		/// <summary>
		/// When false, the plugin has no use for CreateStoreTranslationSession.
		/// </summary>
		bool SupportsStoringTranslation { get; }
		string PluginID { get;  }
		string FriendlyName { get; }
		bool IsActivated { get;  }
		bool InteractiveLookupSupported { get;  }
		bool BatchLookupSupported { get;  }
		Image Icon { get;  }
		string CopyrightText { get;  }
		bool SupportFuzzyForwarding { get; }
		/// <summary>
		/// The plugin may use IEnvironment to retrieve the configuration directory and the license directory.
		/// </summary>
		/// <param name="env">RentaZo specific data retrievable from plugin configuration interface</param>
		void SetEnvironment(IEnvironment env);
		bool IsLanguagePairSupported(string srcLangCode, string trgLangCode);
        /// <summary>
        /// Like <see cref="IsLanguagePairSupported(string,string)"/> but takes a parameter objects class.
        /// </summary>
        /// <param name="args">Parameters object.</param>
        bool IsLanguagePairSupported(LanguagePairSupportedParams args);

		/// <summary>
		/// Engine creation can differ by language pair, which is passed in the parameter object.
		/// </summary>
		IMTEngine CreateEngine(CreateEngineParams args);

		/// <summary>
		/// Shows the settings form of the plugin.
		/// </summary>
		/// <param name="parentForm">Reference to owner of modal dialog</param>
		/// <param name="settings">parameter can be used to initialize the engine before showing dialog. (Leave the dialog boxing with null, only if the form already initialized to set default state of dialog form with the old one)</param>
		/// <returns>Returns with a key-value pair structure containing the state of the engine at the moment of pressing the OK button.</returns>
		PluginSettings ShowOptionsForm(object parentForm, PluginSettings settings, Func<string, string, object> customControlFactory);

        /// <summary>
        /// Can return null when the plugin has no settings migrator.
        /// </summary>
        IPluginSettingsMigrator TryGetSettingsMigrator();

        /// <summary>
        /// Capabilities are checked by string name, so new ones need no change to this interface.
        /// </summary>
        bool HasCapability(string what);
    }
}
