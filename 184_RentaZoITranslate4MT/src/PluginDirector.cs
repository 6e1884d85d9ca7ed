using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using RentaZo.MTInterfaces;
using RentaZo.Addins.Common.Framework;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.ITranslate4MT
{
    /// <summary>
    /// Starting point for the iTranslate4.eu MT plugin.
    /// </summary>
    public class PluginDirector : IPluginDirector, IPluginDirector2, IModule, IModuleEx
    {
        private string uiLang;  // user's UI language code
        /// <summary>
        /// Static so the options dialog can reach it; it stays null until the Environment setter
        /// runs.
        /// </summary>
        internal static IEnvironment environment;

        // For MT plugins:
        // FriendlyName, BatchSupported, InteractiveSupported, DisplayIcon, CopyrightText,
        // CreateEngine(), IsLanguagePairSupported()

        #region IPluginDirector Members

        public IEnvironment Environment
        {
            set
            {
                this.uiLang = value.UILang;
                environment = value;
            }
        }

        /// <summary>
        /// Both codes are mapped through LangMapper, then checked against the source and target
        /// lists from the last saved key check; a pair is rejected if either code fails to map or
        /// is absent from its list. With empty lists, before any check, every pair is rejected.
        /// </summary>
        public bool IsLanguagePairSupported(string srcLangName, string trgLangName)
        {
            string srcPluginGuess = LangMapper.Instance.GetPluginCodeFromRentaZo(srcLangName);
            if(srcPluginGuess==null)
                return false;

            string trgPluginGuess = LangMapper.Instance.GetPluginCodeFromRentaZo(trgLangName);
            if(trgPluginGuess==null)
                return false;

            if(!ITranslate4Settings.Instance.SrcLangCodes.Contains(srcPluginGuess))
                return false;

            if(!ITranslate4Settings.Instance.TrgLangCodes.Contains(trgPluginGuess))
                return false;

            return true;
        }

        public System.Drawing.Image DisplayIcon
        {
            get
            {
                // The embedded PNG is read on every get, so each call returns a new Image.
                Assembly asm = Assembly.GetExecutingAssembly();
                string resName = "RentaZo.ITranslate4MT.itranslate4-icon.png";
                Stream sourceStream = asm.GetManifestResourceStream(resName);
                return Image.FromStream(sourceStream);
            }
        }

        public string FriendlyName
        {
            get
            {
                return RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName");
            }
        }

        public string PluginID
        {
            get
            {
                return "ITranslate4MT";
            }
        }

        public string CopyrightText
        {
            get
            {
                return RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.CopyrightText");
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
            using(ITranslate4MTOptionsDialog optManager = new ITranslate4MTOptionsDialog())
            {
                optManager.ShowDialog(parentForm);
            }
        }

        /// <summary>
        /// Creates an engine that is ready to translate from
        /// the given source language to the given target language.
        /// </summary>
        // The host's MT manager calls the newer director contract (IPluginDirector2); the plug-in keeps its settings in its
        // own file, so the host's plug-in settings are not read and are handed back unchanged.
        public bool StoringTranslationSupported => false;
        public bool SupportFuzzyForwarding => false;
        public bool HasCapability(string what) => false;
        public bool IsLanguagePairSupported(LanguagePairSupportedParams args) => IsLanguagePairSupported(args.SourceLangCode, args.TargetLangCode);
        /// <summary>
        /// The codes reach Engine exactly as the host passed them; no mapping is done here.
        /// </summary>
        public IEngine2 CreateEngine(CreateEngineParams args) => new Engine(args.SourceLangCode, args.TargetLangCode);
        public PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            // For a window that is not a Form, the cast yields null and the dialog is shown with
            // no explicit owner.
            ShowOptionsForm(parentForm as Form);
            return settings;
        }

        public IEngine CreateEngine(string srcLangName, string trgLangName)
        {
            // Assuming that languages were converted by
            // IsLanguagePairSupported() every translation call is converted
            // within the engine itself.

            return new Engine(srcLangName, trgLangName);
        }

        #endregion

        #region IModule Members

        public bool IsActivated
        {
            get { return true; }
        }

        public void Initialize(IModuleEnvironment env)
        {
            // Do nothing.
        }

        public void Cleanup()
        {
            // Do nothing.
        }

        #endregion

        #region IModuleEx Members

        public bool PluginConfigured
        {
            get
            {
                // True only after a successful key check has been saved with OK.
                return ITranslate4Settings.Instance.LanguagesLoaded;
            }
        }

        public bool PluginEnabled
        {
            get
            {
                return ITranslate4Settings.Instance.PluginEnabled;
            }
            set
            {
                // Saves only when the value actually changes, so setting the same value does not
                // rewrite the file.
                if(ITranslate4Settings.Instance.PluginEnabled != value)
                {
                    ITranslate4Settings.Instance.PluginEnabled = value;
                    ITranslate4Settings.Instance.Save();
                }
            }
        }

        #endregion
    }
}
