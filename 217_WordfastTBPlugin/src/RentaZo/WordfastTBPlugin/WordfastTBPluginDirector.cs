/*
 * Connects the Wordfast termbase plug-in to the host: it reports the plug-in's identity, icon and
 * localized texts, and reads enablement and configuration from the shared WordfastSettings
 * singleton. Initialize loads those settings from the plug-in settings directory and subscribes to
 * their change event, and Cleanup unsubscribes. Any settings change, and any options dialog closed
 * with OK, tells the host environment that plug-in availability changed. Engines are created per
 * language pair, every pair is accepted, and adding or modifying terms is not offered.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Framework;
using RentaZo.TBInterfaces;
using RentaZo.WordfastCommon;


namespace RentaZo.WordfastTBPlugin {
	// Public, as every other director: the module manager tells a termbase plug-in (held for the unsigned-plug-in approval) by its exported types.
	public class WordfastTBPluginDirector: PluginDirectorBase {
		public const string PluginId = "WordfastTBPlugin";


		public override RentaZo.TBInterfaces.IEnvironment Environment {
			set {
				base.Environment = value;
				LocalizationHelper.Instance.SetTBEnvironment(value);
			}
		}

		public override bool IsActivated {
			get {
				return true;
			}
		}

		public override void Initialize (IModuleEnvironment env) {
			WordfastSettings.Initialize (env.PluginSettingsDirectory);
			WordfastSettings.Instance.SettingsChanged += settingsChangedHandler;
		}

		public override void Cleanup() {
			WordfastSettings.Instance.SettingsChanged -= settingsChangedHandler;
			
		}

		/// <summary>
		/// Fires for any settings change and only notifies the host, which then re-reads
		/// PluginConfigured and PluginEnabled as it needs.
		/// </summary>
		void settingsChangedHandler (object sender, EventArgs e) {
			environment.PluginAvailabilityChanged ();
		}

		public override bool PluginConfigured {
			get {
				return WordfastSettings.Instance.TBPluginIsConfigured;;
			}
		}


		public override bool PluginEnabled {
			get {
				return WordfastSettings.Instance.TBPluginEnabled;
			}
			set {
				// Compares first, so the settings file is saved only when the value really
				// changes.
				if (WordfastSettings.Instance.TBPluginEnabled != value) {
					WordfastSettings.Instance.TBPluginEnabled = value;
					WordfastSettings.Instance.SaveSettings ();
				}
			}
		}

		public override bool IsLanguagePairSupported (string srcLangName, string trgLangName) {
			return true;
		}

		/// <summary>
		/// Reads the embedded PNG resource again on each get, so every call returns a new Image.
		/// </summary>
		public override Image DisplayIcon {
			get {
				return Image.FromStream (Assembly.GetExecutingAssembly ().GetManifestResourceStream ("RentaZo.WordfastTBPlugin.WFPlugin.png"));
			}
		}

		public override string FriendlyName {
			get {
				return LocalizationHelper.Instance.GetResourceString ("TBPluginFriendlyName");
			}
		}

		public override string PluginID {
			get {
				return PluginId;
			}
		}

		public override string CopyrightText {
			get {
				return LocalizationHelper.Instance.GetResourceString ("CopyrightText");
			}
		}

		/// <summary>
		/// The using block disposes the form whatever the result; the host is notified only when
		/// the user confirms with OK.
		/// </summary>
		public override void ShowOptionsForm (Form parentForm) {
			using (Form optionsForm = new WordfastOptionsForm (false)) {
				if (optionsForm.ShowDialog (parentForm) == DialogResult.OK) {
					environment.PluginAvailabilityChanged ();
				}
			}
		}

		/// <summary>
		/// The host's language names become the engine's source and target codes as given.
		/// </summary>
		public override IEngine CreateEngine (string srcLangName, string trgLangName) {
			return new WordfastTBEngine (srcLangName, trgLangName);
		}

		public override bool SupportsAddingNewTerms {
			get {
				// Not implemented by Wordfast plugin
				return false;
			}
		}

		public override string GetAddTermsUrl (string externalId, string sourceLang, string sourceTerm, string targetLang, string targetTerm) {
			// Not implemented by Wordfast plugin
			return "";
		}

		public override bool SupportsModifyingExistingTerms {
			get {
				return false;
			}
		}

		public override string GetModifyTermsUrl (string externalId) {
			return "";
		}
	}
}
