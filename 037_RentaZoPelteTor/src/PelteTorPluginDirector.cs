/*
 * Answers the host's plug-in calls for the PelteTor service: language-pair checks, the options
 * dialog, engine creation and the enabled and configured flags. Language support is decided only
 * by the saved Profile string, so just the one configured pair is accepted. The host must assign
 * Environment before engines are created or settings are saved, since CreateEngine and
 * PelteTorHelper.SaveSettings both read the static field.
 */
using System;
using RentaZo.MTInterfaces;
using RentaZo.Common.Framework;
using Bridarix.Utils;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace RentaZo.PelteTor
{
    /// <summary>
    /// Entry point the editor calls to check language support, show options and create engines. Its
    /// state is read from the PelteTorHelper singleton.
    /// </summary>
    public class PelteTorPluginDirector : IPluginDirector
    {
        #region fields
        /// <summary>
        /// Static so that PelteTorHelper.SaveSettings can notify the host. It is set by the host
        /// through Environment.
        /// </summary>
        internal static IEnvironment environment;

        #endregion

        #region IPluginDirector Members
        public IEnvironment Environment
        {
            // The value lands in a static field, so every director instance shares the last
            // environment assigned.
            set { environment = value; }
        }

        public bool IsLanguagePairSupported(string srcLangName, string trgLangName)
        {
                string lang = PelteTorHelper.Instance.Settings.Profile;
                // An unset profile means no pair is supported.
                if (string.IsNullOrEmpty(lang))
                {
                    return false;
                }
                string langString = lang;
                // A profile like "en-lv" splits into two codes that are trimmed, converted to
                // three-letter form and compared exactly with the requested names; "en-US-lv"
                // gives three parts and is rejected.
                string[] result = langString.Split('-');
                if (result.Length != 2)
                {
                    return false; //something wrong
                }
                else
                {
                    string srcLanguage = result[0].Trim();
                    string trgLanguage = result[1].Trim();
                    //convert two letters code into three ones 
                    if (srcLangName != LanguageData.GetIsoCode3LetterFromIsoCode2Letter(srcLanguage))
                    {
                        return false;
                    }
                    if (trgLangName != LanguageData.GetIsoCode3LetterFromIsoCode2Letter(trgLanguage))
                    {
                        return false;
                    }

                    return true;
                }
        }

        public System.Drawing.Image DisplayIcon
        {
            get { 
                // Each read decodes a new Image from the embedded PNG, whose manifest name must
                // match the one written here.
                Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                System.IO.Stream stream = thisExe.GetManifestResourceStream("RentaZo.PelteTor.PelteTorIcon.png");

                return System.Drawing.Image.FromStream(stream); }
        }

        public string FriendlyName
        {
            get { return "Let'sMT! plugin"; }
        }

        public string PluginID
        {
            get { return "PelteTor"; }
        }

        public string CopyrightText
        {
            get { return "(C) Obvalio Worldwide 2012"; }
        }

        public bool BatchSupported
        {
            get { return true; }
        }

        public bool InteractiveSupported
        {
            get { return true; }
        }

        public void ShowOptionsForm(System.Windows.Forms.Form parentForm)
        {
            // The using block disposes the dialog once ShowDialog returns, whatever the result.
            using (PelteTorOptionsFormEx optForm = new PelteTorOptionsFormEx())
            {
                optForm.ShowDialog(parentForm);
                
            }
        }

        public IEngine CreateEngine(string srcLangName, string trgLangName)
        {
            // Engines get the static environment, so it must already be assigned.
            return new PelteTorEngine(srcLangName, trgLangName, environment);
        }

        #endregion

        #region IModule Members
        public bool IsActivated
        {
            get { return true; }
        }

        /// <summary>
        /// No setup is needed here; settings load on the first PelteTorHelper.Instance access.
        /// </summary>
        public void Initialize()
        {
        }

        public void Cleanup()
        {
        }
        #endregion

        #region IModuleEx Members

        public bool PluginConfigured
        {
            // Configured means the settings file exists, whether or not it parses.
            get { return PelteTorHelper.DoesConfigFileExist(); }
        }

        public bool PluginEnabled
        {
            get { return PelteTorHelper.Instance.Settings.PluginEnabled; }
            set
            {
                // Saving only on a real change avoids rewriting the file and the host notification
                // SaveSettings sends; the settings object is changed in place, so the cached
                // provider is kept.
                if (PelteTorHelper.Instance.Settings.PluginEnabled != value)
                {
                    PelteTorHelper.Instance.Settings.PluginEnabled = value;
                    PelteTorHelper.Instance.SaveSettings();
                }
            }
        }
        #endregion
    }
}
