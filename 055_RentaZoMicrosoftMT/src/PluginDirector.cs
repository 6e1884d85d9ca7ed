/*
 * Entry point through which the host discovers and drives the translation plugin. It reports fixed
 * capabilities and metadata, answers language-pair and configuration queries from the global
 * Options, opens the settings dialog, and builds an Engine for a language pair. Language names
 * arrive as three-letter ISO codes and are converted to two-letter codes before use. The
 * host-supplied Environment is stored in a static field that Options.Save uses to report
 * availability changes.
 */
using System;
using RentaZo.MTInterfaces;
using System.Drawing;
using RentaZo.Common;
using System.Windows.Forms;
using System.Reflection;
using Bridarix.Utils;

namespace RentaZo.MicrosoftMT
{
    public class PluginDirector : IPluginDirector
    {
        #region IPluginDirector Members
        //Required by the RentaZo.MTInterfaces.IPluginDirector interface.
        internal static IEnvironment environment;

        public IEnvironment Environment
        {
            // Options.Save calls PluginAvailabilityChanged on this field, so it must be set before
            // any save, including one from PluginEnabled below.
            set { environment = value; }
        }
        #endregion

        public bool IsLanguagePairSupported(string srcLangName, string trgLangName)
        {
            // Both codes must appear in the list saved after Check login. That list stores the
            // remapped Chinese codes, such as zh-CN instead of zh-CHS.
            string srcLang = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(srcLangName);
            string trgLang = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(trgLangName);
            return Options.Instance.Languages.Contains(srcLang) && Options.Instance.Languages.Contains(trgLang);
        }
        //Required by interface IPluginDirector

        public System.Drawing.Image DisplayIcon
        {
            get
            {
                // Each read decodes the embedded image into a new Image object.
                return System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().
                    GetManifestResourceStream("RentaZo.MicrosoftMT.mtpluginsMicrosoft-translat64x64.gif"));
            }
        }

        public string FriendlyName
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("MicrosoftMT.FriendlyName");
            }
        }

        public string PluginID
        {
            get
            {
                return "MicrosoftMT";
            }
        }

        public string CopyrightText
        {
            get
            {
                return RentaZoResourceManager.Instance.GetString("MicrosoftMT.Copyright");
            }
        }

        public bool BatchSupported
        {
            get
            {
                return true;
            }
        }

        public bool InteractiveSupported
        {
            get
            {
                return true;
            }
        }

        public void ShowOptionsForm(Form parentForm)
        {
            // The dialog saves to Options itself on OK; here it is only shown modally and disposed
            // afterwards.
            using (MSMTOptionsForm optionsForm = new MSMTOptionsForm())
            {
                optionsForm.ShowDialog(parentForm);
            }
        }

        public IEngine CreateEngine(string srcLangName, string trgLangName)
        {
            // The same conversion as IsLanguagePairSupported, so the engine receives the codes
            // that were checked against the supported list.
            string srcLang = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(srcLangName);
            string trgLang = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(trgLangName);
            return new Engine(srcLang, trgLang);
        }


        //Required by interface IModule

        public bool IsActivated
        {
            get
            {
                return true;
            }
        }

        public void Initialize()
        {
        }

        public void Cleanup()
        {
        }

        //Required by IModuleEx

        public bool PluginConfigured
        {
            get { return Options.Instance.PluginConfigured; }
        }

        public bool PluginEnabled
        {
            get
            {
                return Options.Instance.PluginEnabled;
            }
            set
            {
                // Saving only on a real change avoids rewriting the settings file and sending an
                // availability notice when nothing changed.
                if (Options.Instance.PluginEnabled != value)
                {
                    Options.Instance.PluginEnabled = value;
                    Options.Instance.Save();
                }
            }
        }
    }
}
