/*
 * Connects a remote translation-memory lookup to the host's plugin framework. The host calls
 * Initialize to fix the settings file location and sets Environment, then asks about
 * configuration, language support and enabled state, which read or write the shared
 * RalvolorTMSettings singleton. Both the options dialog and the enabled toggle tell the host to
 * re-check availability after a change.
 */
using System;
using System.Windows.Forms;

using RentaZo.Addins.Common.Utils;
using RentaZo.TMInterfaces;
using System.Resources;
using System.Reflection;

namespace RentaZo.RalvolorTMPlugin
{
    public class RalvolorTMPluginDirector : PluginDirectorBase
    {
        public const string PluginId = "RalvolorTM";

        public override void Cleanup() { }

        public override string CopyrightText
        {
            get { return "(C) Bridarix - 2018 rentaZo Ltd."; }
        }

        /// <summary>
        /// The language names are ignored and each call returns a new engine; language filtering
        /// happens in IsLanguagePairSupported.
        /// </summary>
        public override IEngine CreateEngine(string srcLangName, string trgLangName)
        {
            return new RalvolorTMEngine();
        }

        public override System.Drawing.Image DisplayIcon
        {
            // Reads the bitmap embedded in this assembly under the given manifest resource name,
            // on every access.
            get { return System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.RalvolorTMPlugin.icon.bmp")); }
        }

        public override string FriendlyName
        {
            get { return "Ralvolor TM Plugin"; }
        }

        public override void Initialize(Addins.Common.Framework.IModuleEnvironment env)
        {
            // Sets the settings file path. Reading RalvolorTMSettings.Instance before this loads
            // defaults from a null path.
            RalvolorTMSettings.Initialize(env.PluginSettingsDirectory);
        }

        public override bool IsActivated
        {
            get { return true; }
        }

        /// <summary>
        /// Both codes must be keys of the service helper's mapping table, matched exactly as
        /// passed, so a pair works only when both sides are mapped.
        /// </summary>
        public override bool IsLanguagePairSupported(string srcLangName, string trgLangName)
        {
            return RalvolorTMServiceHelper.IsLangSupported(srcLangName) && RalvolorTMServiceHelper.IsLangSupported(trgLangName);
        }

        public override string PluginID
        {
            get { return PluginId; }
        }

        public override void ShowOptionsForm(System.Windows.Forms.Form parentForm)
        {
            using (RalvolorTMOptionsForm form = new RalvolorTMOptionsForm())
            {
                // Availability is re-announced only when the dialog closes with OK.
                if ((form.ShowDialog(parentForm) == System.Windows.Forms.DialogResult.OK))
                {
                    environment.PluginAvailabilityChanged();
                }
            }
        }

        public override bool SupportsSegmentLookup
        {
            get { return true; }
        }

        public override IEnvironment Environment
        {
            set
            {
                // Kept for the later PluginAvailabilityChanged calls and handed to the
                // localization helper, which the session uses for its error texts.
                environment = value;
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        public override bool PluginConfigured
        {
            get
            {
                return RalvolorTMSettings.PluginIsConfigured;
            }
        }


        public override bool PluginEnabled
        {
            get
            {
                return RalvolorTMSettings.Instance.PluginEnabled;
            }
            set
            {
                // Saving and notifying happen only on a real change, so assigning the current
                // value again writes no file and triggers no host refresh.
                if (RalvolorTMSettings.Instance.PluginEnabled != value)
                {
                    RalvolorTMSettings.Instance.PluginEnabled = value;
                    RalvolorTMSettings.Instance.SaveSettings();
                    environment.PluginAvailabilityChanged();
                }
            }
        }
    }
}
