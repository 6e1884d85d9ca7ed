/*
 * Plugin entry point. Initialize creates one client factory and one language provider and builds
 * the DI container with a named HttpClient. Options editing, language-pair checks and engine
 * creation each read the settings, write their service URL into that shared factory, and then use
 * it. Engines receive these same factory and provider instances, so the URL written by the most
 * recent of these calls is the one that later requests use.
 */
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.DeepLV2MT.Settings;
using RentaZo.MTInterfaces;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.DeepLV2MT.ApiClient;

namespace RentaZo.DeepLV2MT
{
    public class DeepLV2MTPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "DeepLV2MT";
        public const string DeepLMTPluginId = "DeepLMT";

        /// <summary>
        /// Default base address for the named client. A non-empty ServiceUrl in the settings
        /// replaces it for each client created in DeepLApiClientFactory.
        /// </summary>
        private const string DeeplBaseAddress = "https://api.deepl.com/v2/";

        private IEnvironment environment;
        private ILanguageProvider languageProvider;
        private DeepLApiClientFactory deeplApiClientFactory;

        public DeepLV2MTPluginDirector()
        {
        }

        public bool IsActivated => true;

        public void Cleanup()
        {
        }

        /// <summary>
        /// Has to run before any translation, because DeepLApiClientFactory resolves
        /// IHttpClientFactory from the container. BuildContainer throws if this runs a second time.
        /// </summary>
        public void Initialize(IModuleEnvironment env)
        {
            deeplApiClientFactory = new DeepLApiClientFactory();
            languageProvider = new LanguageProvider(deeplApiClientFactory);

            // Build the DI container here — this is the earliest RentaZo call we can hook into.
            var services = new ServiceCollection();

            // Every client created under the "DeepLPlugin" name carries the user agent and the
            // hashed instance-id header. The name must match the one used in
            // DeepLApiClientFactory.Create.
            services.AddHttpClient("DeepLPlugin", client =>
            {
                client.BaseAddress = new Uri(DeeplBaseAddress);
                client.DefaultRequestHeaders.UserAgent.TryParseAdd(EnvironmentInfoProvider.UserAgent);
                client.DefaultRequestHeaders.Add("X-Instance", EnvironmentInfoProvider.InstanceId);
            });

            DependencyContainer.Instance.BuildContainer(services);
        }

        public override bool BatchSupported => true;

        public override string CopyrightText => "Copyright © rentaZo Zrt.";

        /// <summary> The icon, which appears next to the plugin in the rentaZo client. </summary>
        public override Image DisplayIcon
        {
            get
            {
                return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DeepLV2MT.Resources.deepl.bmp"));
            }
        }

        /// <summary> The engine injects implementation into the plugin. </summary>
        public override IEnvironment Environment
        {
            set
            {
                environment= value;
                // Also hands the environment to the shared localization helper, which supplies the
                // error and glossary messages.
                LocalizationHelper.Instance.SetEnvironment(value);
            }
        }

        public override string FriendlyName => "DeepL MT plugin (API v2)";

        /// <summary> The method is performs the configuration. </summary>
        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
        {
            DeepLMTOptions tmpMTOpts = new DeepLMTOptions(settings);
            // Set before the form opens, so calls the form makes through the factory go to the URL
            // from these settings.
            deeplApiClientFactory.ServiceUrl = tmpMTOpts.GeneralSettings.ServiceUrl;

            using (DeepLV2MTOptionsForm optionsForm = new DeepLV2MTOptionsForm(tmpMTOpts, this.environment, deeplApiClientFactory))
            {
                if (optionsForm.ShowDialog(parentForm) == DialogResult.OK)
                {
                    return optionsForm.Settings.GetSerializedSettings();
                }

                // Cancelling the dialog returns the incoming settings unchanged.
                return settings;
            }
        }

        /// <summary> It returns true, if the given configuration (and languages) are supported. </summary>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            DeepLMTOptions mtOpts = new DeepLMTOptions(args.PluginSettings);
            deeplApiClientFactory.ServiceUrl = mtOpts.GeneralSettings.ServiceUrl;
            // The selected model is pushed into the shared provider before both language checks
            // run with the auth key.
            languageProvider.SetModelType(mtOpts.GeneralSettings.SelectedModel);
            return languageProvider.IsSupportedSourceLanguage(mtOpts.SecureSettings.AuthKey, args.SourceLangCode)
                && languageProvider.IsSupportedTargetLanguage(mtOpts.SecureSettings.AuthKey, args.TargetLangCode);
        }

        /// <summary> This method creates the engine itself. </summary>
        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            // Secure settings are deserialized directly here, falling back to defaults. The same
            // plugin settings are also parsed into DeepLMTOptions for the URL and the engine.
            DeepLMTPluginSecureSetting mtPlSetting = SerializationHelper.DeserializeFromXmlString_FallbackToDefault<DeepLMTPluginSecureSetting>(args.PluginSettings.SecureSettings);
            deeplApiClientFactory.ServiceUrl = new DeepLMTOptions(args.PluginSettings).GeneralSettings.ServiceUrl;
            // Source and target codes are resolved separately, differing only in the final flag.
            string deepLSrcLangCode = this.languageProvider.TryGetDeepLLangCodeForRentaZoCode(mtPlSetting.AuthKey, args.SourceLangCode, false);
            string deepLTrgLangCode = this.languageProvider.TryGetDeepLLangCodeForRentaZoCode(mtPlSetting.AuthKey, args.TargetLangCode, true);
            DeepLMTEngine engine = new DeepLMTEngine(deepLSrcLangCode, deepLTrgLangCode, new DeepLMTOptions(args.PluginSettings), this.deeplApiClientFactory, this.languageProvider);

            return engine;
        }

        public override bool InteractiveSupported => true;

        public override string PluginID => PluginId;

        public override bool StoringTranslationSupported => false;

        /// <summary>
        /// Values are turned into strings and lowercased when sent, so member names become the
        /// request's formality strings; for example, Less gives "less".
        /// </summary>
        public enum Formality
        {
            Default = 0,
            More = 1,
            Less = 2
        }
    }
}
