/*
 * Connects the plugin to the host through the shared TAUSHelper singleton. Initialize loads the
 * settings object, and Cleanup saves it. Configuration and enablement are read from those
 * settings, and language support comes from the helper's code table. An engine is created for each
 * language pair. Initialize must run before anything reads Settings, because Load is what creates
 * the settings object. TAUSBasicData gives static access to the same credentials and the same save
 * call.
 */
using RentaZo.TMInterfaces;
using RentaZo.Addins.Common.Framework;
using System.Drawing;
using RentaZo.Common;
using System.Windows.Forms;
using System.Security;
using Bridarix.Utils;
using Bridarix.Utils.Net.Proxy;
using System.Reflection;
using System.Text;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.TAUS
{
	public class PluginDirector: PluginDirectorBase
	{
		public override bool IsActivated { get { return true; } }

		public override void Initialize(IModuleEnvironment env)
		{
			TAUSHelper.Instance.Load(env.PluginSettingsDirectory);
		}

		public override void Cleanup()
		{
			TAUSHelper.Instance.Save();
		}

		/// <summary>
		/// Configured means both user name and password are non-empty; a null or empty value in
		/// either one reads as not configured.
		/// </summary>
		public override bool PluginConfigured { get { return (!string.IsNullOrEmpty(TAUSHelper.Instance.Settings.UserName)) && (!string.IsNullOrEmpty(TAUSHelper.Instance.Settings.Password)); } }
		public override bool PluginEnabled { 
			get { return TAUSHelper.Instance.Settings.PluginEnabled; }
			set {
				// Comparing first means saving and the availability notification happen only on a
				// real change; assigning the current value again does nothing.
				if (TAUSHelper.Instance.Settings.PluginEnabled != value)
				{
					TAUSHelper.Instance.Settings.PluginEnabled = value;
					TAUSHelper.Instance.Save();
					environment.PluginAvailabilityChanged();
				}
			}
		}

		/// <summary>
		/// A pair is supported only when both codes are keys in the helper's mapping, e.g. eng-US
		/// with ger passes, while any code without an entry rejects the whole pair.
		/// </summary>
		public override bool IsLanguagePairSupported(string srcLangName, string trgLangName) { return TAUSHelper.Instance.IsLangSupported(srcLangName) && TAUSHelper.Instance.IsLangSupported(trgLangName); }

		public override Image DisplayIcon {
			get {
				Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
				// The name must match the embedded bitmap's full manifest name; if it does not,
				// GetManifestResourceStream returns null and Image.FromStream throws.
				string SUFFIX = "RentaZo.TAUS.icon.bmp";
				return global::System.Drawing.Image.FromStream(thisExe.GetManifestResourceStream(SUFFIX));
			}
		}

		public override string FriendlyName { get { return RentaZoResourceManager.Instance.GetString("TAUS.FriendlyName"); } }
		public override string PluginID { get { return "TAUS"; } }
		public override string CopyrightText { get { return RentaZoResourceManager.Instance.GetString("TAUS.CopyrightText"); } }

		public override void ShowOptionsForm(Form parentForm)
		{
			using (TAUSOptionsForm dialog = new TAUSOptionsForm())
			{
				// Availability is re-announced only when the dialog returns OK, which btnOk's
				// DialogResult produces after its click handler has saved the settings.
				if (dialog.ShowDialog(parentForm) == DialogResult.OK)
				{
					environment.PluginAvailabilityChanged();
				}
			}
		}

		public override IEngine CreateEngine(string srcLangName, string trgLangName) { return new TAUSEngine(srcLangName, trgLangName); }

		public override bool SupportsSegmentLookup { get { return true; } }
	}

	/// <summary>
	/// Static pass-through to the credentials on the helper's current Settings object; assigning
	/// them changes memory only until Save is called.
	/// </summary>
	public class TAUSBasicData
	{
		public static string Password
		{
			get { return TAUSHelper.Instance.Settings.Password; }
			set { TAUSHelper.Instance.Settings.Password = value; }
		}

		public static string UserName
		{
			get { return TAUSHelper.Instance.Settings.UserName; }
			set { TAUSHelper.Instance.Settings.UserName = value; }
		}

		public static string ApiUrl { get { return TAUSHelper.ApiUrl; } }
		public static void Save() { TAUSHelper.Instance.Save(); }
	}
}
