/*
 * Exposes the TAUS lookup to the host as a plugin. Settings are loaded from the TAUSHelper
 * singleton in Initialize and saved in Cleanup. The plugin counts as configured only when both
 * user name and password are non-empty. Language pairs are accepted when both codes are keys in
 * TAUSHelper's mapping table. CreateEngine passes the raw RentaZo language names to TAUSEngine,
 * which converts them itself. Changing the enabled flag, or confirming the options dialog with OK,
 * calls environment.PluginAvailabilityChanged.
 */
namespace RentaZo.TAUS
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using RentaZo.CoreStructures;
    using RentaZo.TMInterfaces;
    using RentaZo.TranslationMemory;
    using RentaZo.Common;

    public class PluginDirector : PluginDirectorBase
    {
        public override bool IsActivated
        {
            get { return true; }
        }

        /// <summary>
        /// Load is what gives TAUSHelper a settings object, so this must run before anything reads
        /// Settings, such as PluginConfigured or PluginEnabled.
        /// </summary>
        public override void Initialize(RentaZo.Addins.Common.Framework.IModuleEnvironment env)
        {
            TAUSHelper.Instance.Load();
        }

        /// <summary>
        /// Writes the in-memory settings, including any unsaved edits, to TAUSSettings.xml.
        /// </summary>
        public override void Cleanup()
        {
            TAUSHelper.Instance.Save();
        }

        public override bool PluginConfigured
        {
            get
            {
                return !String.IsNullOrEmpty(TAUSHelper.Instance.Settings.UserName)
                    && !String.IsNullOrEmpty(TAUSHelper.Instance.Settings.Password);
            }
        }

        public override bool PluginEnabled
        {
            get { return TAUSHelper.Instance.Settings.PluginEnabled; }
            set
            {
                // The guard means that assigning the current value causes no disk write and no
                // availability notification.
                if (TAUSHelper.Instance.Settings.PluginEnabled != value)
                {
                    TAUSHelper.Instance.Settings.PluginEnabled = value;
                    TAUSHelper.Instance.Save();
                    environment.PluginAvailabilityChanged();
                }
            }
        }

        /// <summary>
        /// Lookups are exact, case-sensitive key matches with no fallback from region to base
        /// language. For example, ("eng-GB", "hun") is supported, but ("eng-XX", "hun") is not,
        /// even though "eng" is a key.
        /// </summary>
        public override bool IsLanguagePairSupported(string srcLangName, string trgLangName)
        {
            return TAUSHelper.Instance.IsLangSupported(srcLangName)
                && TAUSHelper.Instance.IsLangSupported(trgLangName);
        }

        public override Image DisplayIcon
        {
            get
            {
                // The resource is read on every get, so each call builds a new Image. The name
                // must match the embedded resource's namespace-qualified name, or the stream is
                // null and Image.FromStream fails.
                Assembly asm = Assembly.GetExecutingAssembly();
                string iconLocation = "RentaZo.TAUS.icon.bmp";
                return Image.FromStream(asm.GetManifestResourceStream(iconLocation));
            }
        }

        public override string FriendlyName
        {
            get { return RentaZoResourceManager.Instance.GetString("TAUS.FriendlyName");}
        }

        public override string PluginID
        {
            get { return "TAUS";}
        }

        public override string CopyrightText
        {
            get { return RentaZoResourceManager.Instance.GetString("TAUS.CopyrightText");}
        }

        public override void ShowOptionsForm(Form parentForm)
        {
            using (TAUSOptionsForm optionsForm = new TAUSOptionsForm())
            {
                // Only OK triggers the notification. The dialog's own OK handler has already
                // stored and saved the new values.
                if (optionsForm.ShowDialog(parentForm) == DialogResult.OK)
                    environment.PluginAvailabilityChanged();
            }
        }

        public override IEngine CreateEngine(string srcLangName, string trgLangName)
        {
            // Language validity is not checked here. An unmapped language reaches TAUSEngine and
            // becomes a null TAUS code.
            return new TAUSEngine(srcLangName, trgLangName);
        }

        public override Boolean SupportsSegmentLookup
        {
            get { return true; }
        }
    }
}
