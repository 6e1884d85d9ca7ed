using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;
using RentaZo.Addins.Common.Framework;
using RentaZo.MTInterfaces;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RentaZo.ETranslationMT
{
    /// <summary>
    /// This plugin uses the eTranslation MT services via accessing the web interface of the service.
    /// </summary>
    internal class ETranslationMTPluginDirector : PluginDirectorBase, IModule
    {
        private IEnvironment environment = null;
        private enum LanguageType
        {
            source,
            target
        }

        /// <summary>
        /// Static caches keyed by user name only, shared by every instance. Once a list is stored
        /// for a user, later checks read it instead of querying the browser.
        /// </summary>
        private static Dictionary<string, List<string>> _supportedSrcLanguagesByUserName = new Dictionary<string, List<string>>();
        private static Dictionary<string, List<string>> _supportedTrgLanguagesByUserName = new Dictionary<string, List<string>>();

        public const string PluginId = "eTranslationMT";
        
        public ETranslationMTPluginDirector()
        {
        }

        /// <summary>
        /// Static and not keyed by account, so one login outcome applies to all settings and all
        /// instances of this director.
        /// </summary>
        private static LoginState loginState = LoginState.HasNeverBeenTried;

        #region IModule Members

        /// <summary>
        /// Gets a value indicating whether the module is activated.
        /// </summary>
        /// <value><c>true</c> if the module is activated; otherwise, <c>false</c>.</value>
        public bool IsActivated
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Clears up memory and other resources at the end of module initialization.
        /// </summary>
        public void Cleanup()
        {
            // Closes every browser started by this plugin, across all accounts.
            foreach( var wd in GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword )
            {
                wd.Value.CloseDriver();
            }
        }

        /// <summary>
        /// Lets a module initialize its state based on the module provider's environment.
        /// </summary>
        /// <param name="env">Module environment.</param>
        public void Initialize(IModuleEnvironment env)
        {
            // The supporting libraries are loaded here, before any driver is used.
            GlobalInitializationData.LoadDlls();
        }
        #endregion

        /// <summary>
        /// Gets a flag indicating whether this plugin can translate batches or not.
        /// </summary>
        /// <remarks>If true, you have to implement methods to create and process batches.</remarks>
        public override bool BatchSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns copyright info for the provider, that is to be shown in the Plugin Manager window.
        /// </summary>
        public override string CopyrightText
        {
            get
            {
                return "Copyright © rentaZo Zrt.";
            }
        }

        /// <summary>
        /// Returns the (big) icon to be used to represent this MT provider.
        /// </summary>
        /// <remarks>The size of the image can only be 16, 32 or 48 pixels.</remarks>
        public override Image DisplayIcon
        {
            get
            {
                // The resource name must match the embedded file's namespace path, or no stream is
                // returned.
                return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.ETranslationMT.eTranslation.png"));
            }
        }

        public override IEnvironment Environment
        {
            set
            {
                environment = value;
                ETranslationMTLocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        /// <summary>
        /// Shall return the plugin's human readable name. This name will be shown in the UI.
        /// </summary>
        public override string FriendlyName
        {
            get
            {
                return "eTranslation MT plugin";
            }
        }

        /// <summary>
        /// Gets a flag indicating whether this plugin can perform repeated (interactive) translations or not.
        /// </summary>
        public override bool InteractiveSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The plugin's ID. You should use the same id as the plugin's assembly name.
        /// </summary>
        public override string PluginID
        {
            get
            {
                return PluginId;
            }
        }

        /// <summary>
        /// Gets a flag indicating whether this plugin can receive translations back via a web service or not.
        /// </summary>
        public override bool StoringTranslationSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a new interactive engine.
        /// </summary>
        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            // Falls back to default settings when the stored secure settings cannot be
            // deserialized.
            var eTranslationMTSecureSetting = SerializationHelper.DeserializeFromXmlString_FallbackToDefault<ETranslationMTSecureSetting>(args.PluginSettings.SecureSettings);

            // Drivers are keyed by the credential pair, so each account gets its own browser
            // session.
            var key = GlobalInitializationData.CrateKeyFromUsernameAndPassword(eTranslationMTSecureSetting.UserName, eTranslationMTSecureSetting.Password);

            // Makes sure a driver exists under the key before the engine is built from the
            // dictionary lookup below.
            if (string.IsNullOrEmpty(eTranslationMTSecureSetting.UserName) || string.IsNullOrEmpty(eTranslationMTSecureSetting.Password) || !GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword.ContainsKey(key))
            {
                GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword.Add(key, new ETranslationWebDriver());
            }
            GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword[key].ServiceUrl = new ETranslationMTOptions(args.PluginSettings).GeneralSettings.ServiceUrl;

            return new ETranslationMTEngine(args.SourceLangCode, args.TargetLangCode, new ETranslationMTOptions(args.PluginSettings), GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword[key]);
        }

        /// <summary>
        /// Edits plugin options.
        /// </summary>
        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            var options = new ETranslationMTOptions(settings);

            ETranslationWebDriver eTranslationWebDriver = null;
            // Reuses an existing session for these credentials so the options form works with the
            // same browser and login.
            var key = GlobalInitializationData.CrateKeyFromUsernameAndPassword(options.SecureSettings.UserName, options.SecureSettings.Password);
            if (options.SecureSettings != null && !string.IsNullOrEmpty(options.SecureSettings.UserName) && !string.IsNullOrEmpty(options.SecureSettings.Password) && GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword.ContainsKey(key))
            {
                eTranslationWebDriver = GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword[key];
            }
            else
            {
                eTranslationWebDriver = new ETranslationWebDriver();
            }
                
            using (var form = new ETranslationMTOptionsForm(options, environment, eTranslationWebDriver))
            {
                if (form.ShowDialog(parentForm) == DialogResult.OK)
                {
                    if (options.SecureSettings != null)
                    {
                        // Changed credentials invalidate the old key, so its entry is dropped
                        // before the form's driver is registered under the new key.
                        if (options.SecureSettings.UserName != form.Settings.SecureSettings.UserName || options.SecureSettings.Password != form.Settings.SecureSettings.Password)
                        {
                                GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword.Remove(key);
                            }
                    }

                    // The driver the form ended with becomes the session for the saved
                    // credentials.
                    GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword[GlobalInitializationData.CrateKeyFromUsernameAndPassword(form.Settings.SecureSettings.UserName, form.Settings.SecureSettings.Password)] = form.Webdriver;

                    return form.Settings.GetSerializedSettings();
                }
                else
                {
                    // On cancel the settings are not changed, but the form's driver is still kept
                    // under the form's user name paired with the original password.
                    if (form.Settings.SecureSettings.UserName != null)
                    {
                        GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword[GlobalInitializationData.CrateKeyFromUsernameAndPassword(form.Settings.SecureSettings.UserName,
                            options.SecureSettings.Password)] = form.Webdriver;
                    }
                    return settings;
                }
            }
        }
        
        /// <summary>
        /// Checks if an engine can be created for the given source and target languages.
        /// </summary>
        /// <returns>True if processing is possible, and false if processing is not possible.</returns>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            var eTranslationMTOptions = new ETranslationMTOptions(args.PluginSettings);
            // Without both a user name and a password no session can exist, so the pair is
            // reported unsupported and no browser is started.
            if (eTranslationMTOptions.SecureSettings == null ||  string.IsNullOrEmpty(eTranslationMTOptions.SecureSettings.UserName) || string.IsNullOrEmpty(eTranslationMTOptions.SecureSettings.Password))
            {
                return false;
            }
            var key = GlobalInitializationData.CrateKeyFromUsernameAndPassword(eTranslationMTOptions.SecureSettings.UserName, eTranslationMTOptions.SecureSettings.Password);
            // One browser session per user name and password pair is created lazily and kept for
            // reuse.
            if (!GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword.ContainsKey(key))
            {
                GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword.Add(key, new ETranslationWebDriver());
            }
            GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword[key].ServiceUrl = eTranslationMTOptions.GeneralSettings.ServiceUrl;

            var eTranslationMTSecureSetting = SerializationHelper.DeserializeFromXmlString_FallbackToDefault<ETranslationMTSecureSetting>(args.PluginSettings.SecureSettings);

            // Fetching the source list may log in, and may also select srcLang in the page as a
            // side effect.
            IList<string> supportedSrcLanguages = SupportedLanguageCodes(eTranslationMTSecureSetting, GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword[key],
                LanguageType.source, args.SourceLangCode);

            if (supportedSrcLanguages.Contains(args.SourceLangCode))
            {
                // The source is selected in the page before the target list is read, so the target
                // codes checked belong to this source. This only happens when the shared login
                // succeeded.
                if (loginState == LoginState.Succeeded)
                {
                    // The page expects upper-case two-letter codes, so the three-letter code is
                    // converted first.
                    GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword[key].SelcetSourceLanguages(LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(args.SourceLangCode).ToUpper());
                }
                return SupportedLanguageCodes(eTranslationMTSecureSetting, GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword[key], LanguageType.target).Contains(args.TargetLangCode);
            }
            return false;
        }

        /// <summary>
        /// srcLang is used only for source lookups. It defaults to empty for target lookups.
        /// </summary>
        private static List<string> SupportedLanguageCodes(ETranslationMTSecureSetting secureSettings, ETranslationWebDriver webDriver, LanguageType languageType, string srcLang = "")
        {
            List<string> languages = null;
            string selectName;
            if (languageType == LanguageType.source)
            {
                if (_supportedSrcLanguagesByUserName.ContainsKey(secureSettings.UserName))
                {
                    languages = _supportedSrcLanguagesByUserName[secureSettings.UserName];
                }
                selectName = "srcLangSelect";
            }
            else
            {
                if (_supportedTrgLanguagesByUserName.ContainsKey(secureSettings.UserName))
                {
                    languages = _supportedTrgLanguagesByUserName[secureSettings.UserName];
                }
                selectName = "targetL";
            }
            
            // An empty list counts as not cached, so the browser is queried again on the next
            // call.
            if (languages == null || languages.Count == 0)
            {
                if (loginState == LoginState.HasNeverBeenTried)
                {
                    // Login is attempted only while the shared state is HasNeverBeenTried, so one
                    // attempt, successful or not, decides it for every later call and every
                    // account in the process. The login runs on a pool thread and the caller
                    // blocks on Result until it returns.
                    loginState = Task.Run(() => webDriver.Login(secureSettings.UserName, secureSettings.Password, false)).Result;
                }

                // Language lists are read from the page only after a successful login; otherwise
                // no language is offered. The "GEN" domain is selected first because the lists are
                // read per domain.
                if (loginState == LoginState.Succeeded)
                {
                    webDriver.SelectADomain("GEN");
                    languages = webDriver.GetSupportedLangsByDomain(selectName);
                }
                else
                {
                    languages = new List<string>();
                }

                // The result is stored even when the query was skipped, so the cache reflects this
                // call's outcome.
                if (languageType == LanguageType.source)
                {
                    _supportedSrcLanguagesByUserName[secureSettings.UserName] = languages;
                    // Selecting the requested source in the page here means a target list read
                    // right after matches this source.
                    if (languages.Contains(srcLang))
                    {
                        webDriver.SelcetSourceLanguages(LanguageHelper.GetIsoCode2LetterFromIsoCode3Letter(srcLang).ToUpper());
                    }
                }
                else
                {
                    _supportedTrgLanguagesByUserName[secureSettings.UserName] = languages;
                }
            }
            return languages;
        }
    }
}
