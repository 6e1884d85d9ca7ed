/*
 * Connects the plugin to the host by reporting its identity and capabilities and by building a
 * MosesMTOptions from the host's serialized settings for each language check, each engine creation
 * and the settings dialog. It also converts an older standalone XML settings file into the current
 * serialized format. Setting Environment passes the environment on to LocalizationHelper, which
 * must happen before any localized text is requested. Because every call builds its own options
 * object from the settings it receives, no settings are kept between calls.
 */
using RentaZo.MTInterfaces;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.MosesMT
{
    public class MosesMTPluginDirector : PluginDirectorBase, IModule, IPluginSettingsMigrator
    {
        #region Private members
        /// <summary>
        /// This is the same value as the resource group name that LocalizationHelper passes to the
        /// environment.
        /// </summary>
        public const string PluginId = "MosesMT";
        #endregion

        #region Constructor
        public MosesMTPluginDirector()
        {
        }
        #endregion

        #region Methods
        public void Cleanup()
        {
        }

        public void Initialize(IModuleEnvironment env)
        {
        }
        #endregion Methods

        # region Properties
        /// <summary>
        /// No check is made; the module always reports itself as activated.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                // Return True if the module is all right.
                return true;
            }
        }

        public override bool InteractiveSupported { get { return true; } }

        public override bool BatchSupported { get { return true; } }

        public override string PluginID
        {
            get
            {
                return PluginId;
            }
        }

        public override string FriendlyName
        {
            get
            {               
                return "Moses MT Plugin";
            }
        }

        public override string CopyrightText
        {
            get
            {
                return "(C) Sample Plugin Author";                
            }
        }

        public override Image DisplayIcon
        {
            get
            {
                // Decodes a new Image from the embedded bitmap on every read.
                return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.MosesMT.moses.bmp"));
            }
        }

        private IEnvironment environment = null;
        public override IEnvironment Environment
        {
            set
            {
                environment = value;
                // Forwarding the environment here gives the shared LocalizationHelper something to
                // query; until this setter runs, its lookups have no environment to call.
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }


        public override bool StoringTranslationSupported
        {
            get { return false; } //NO support for 'Store back' API function. 
        }

        #endregion Properties

        #region Function overrides

        /// <summary>
        /// Determines if the plugin supports translation from the source language
        /// to the target language given in <paramref name="args">args</paramref>, based on the configured language pair.
        /// </summary>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {           
            MosesMTOptions tmp_options = new MosesMTOptions(args.PluginSettings);
            // An exact, case-sensitive comparison with the configured pair: with settings "en" to
            // "de", only source "en" and target "de" match, while "de" to "en" or "EN" to "de" do
            // not.
            return args.SourceLangCode == tmp_options.GeneralSettings.SourceMTLanguage
                   &&
                   args.TargetLangCode == tmp_options.GeneralSettings.TargetMTLanguage;
        }

        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            // The engine takes the requested pair from args; only IsLanguagePairSupported compares
            // that pair with the configured one.
            return new MosesMTEngine(args.SourceLangCode, args.TargetLangCode, new MosesMTOptions(args.PluginSettings));
        }
        #endregion
      
    
    /// <summary>
    /// Opens the dialog on an options object built from the incoming settings. On OK, the dialog's
    /// settings are serialized and returned; on any other result, the original settings object is
    /// returned unchanged.
    /// </summary>
    public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {            
            MosesMTOptions tmp_options = new MosesMTOptions(settings);

            using (var settingsDlg = new MosesMTOptionsForm(tmp_options))
            {
                if (settingsDlg.ShowDialog(parentForm) == DialogResult.OK)
                {
                    return settingsDlg.Settings.GetSerializedSettings();
                }
            }

            return settings;
        }

        public PluginSettings ReadSettingsFromFile(string pluginSettingsDirectory)
        {
            var oldSettings = SerializationHelper.DeserializeXMLFallbackToNullOnError<MosesMTOptions>(Path.Combine(pluginSettingsDirectory, "MosesMTSettings.xml"));
            // A null result or an old file without a server URL migrates to null, even if
            // languages were set in it.
            if (oldSettings != null && !string.IsNullOrEmpty(oldSettings.ServerURL))
            {
                var newOptions = new MosesMTOptionsGeneral()
                {
                    ServerURL = oldSettings.ServerURL,
                    SourceMTLanguage = oldSettings.SourceMTLanguage,
                    TargetMTLanguage = oldSettings.TargetMTLanguage,
                };
                // Copies the three old top-level fields into the general-settings shape and
                // serializes that as the new settings XML.
                return new PluginSettings(SerializationHelper.SerializeAsXmlString(newOptions));
            }
            else
                return null;
        }

    }
}
