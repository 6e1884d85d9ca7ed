/*
 * Acts as the entry point the host uses to discover, configure and create the AGT plugin.
 * Initialize must run first, because it registers a named HTTP client with a retry policy and
 * builds the service provider that CreateEngine later takes the IHttpClientFactory from. Each call
 * that receives serialized plugin settings wraps them in a new AGTPluginSettings, so no settings
 * are cached between calls. EditOptions shows the settings form and returns new serialized
 * settings only when the user confirmed a change. IsLanguagePairSupported checks both languages
 * against the configured code list.
 */
using RentaZo.AGTPlugin.ApiEntities;
using RentaZo.AGTPlugin.Logic;
using RentaZo.AGTPlugin.Settings;
using RentaZo.Addins.Common.Framework;
using RentaZo.MTInterfaces;
using Microsoft.Extensions.DependencyInjection;
using Polly;
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.AGTPlugin
{
    public class AGTPluginDirector : PluginDirectorBase, IModule
    {
        public const string PluginId = "MemoQAGT";

        private IEnvironment environment;

        public AGTPluginDirector()
        {
        }

        public bool IsActivated => true;

        public void Cleanup()
        {
        }

        /// <summary>
        /// With six retries and a delay of 2 to the power of the attempt number, the waits are 2,
        /// 4, 8, 16, 32 and 64 seconds. A request that keeps failing can therefore take over two
        /// minutes before the last response is handed back to the caller.
        /// </summary>
        public void Initialize(IModuleEnvironment env)
        {
            // Retry when these status codes are encountered.
            HttpStatusCode[] httpStatusCodesWorthRetrying =
            {
               (HttpStatusCode)429, // Too Many Requests
               HttpStatusCode.BadGateway, // 502
               HttpStatusCode.ServiceUnavailable, // 503
               HttpStatusCode.GatewayTimeout // 504
            };

            // In what follows, you will create a policy that will handle
            // the specific status codes listed above.
            // You will also define what to do when this happens.
            // In this case, you will use exponential backoff
            // (a more sophisticated version of a capped retry),
            // hoping that the resource will recover eventually.
            var httpRetryPolicy = Policy.HandleResult<System.Net.Http.HttpResponseMessage>(
                    msg => httpStatusCodesWorthRetrying.Contains(msg.StatusCode))
                        .WaitAndRetryAsync(
                            6, // Retry 6 times, then stop.
                            nAttempt => TimeSpan.FromSeconds(Math.Pow(2, nAttempt))); // Use an exponential backoff.

            // Register the policy in the DI container with the help of a service builder.
            var serviceCollection = new ServiceCollection();
            // The retry policy applies only to clients created from the factory under this name.
            serviceCollection.AddHttpClient("AGTPlugin")
                .AddPolicyHandler(httpRetryPolicy);

            // Then build a new container that will contain all of the application's services.
            this.ServiceProvider = DependencyContainer.Instance.BuildContainer(serviceCollection);
        }

        public override bool BatchSupported => false;

        public override string CopyrightText => "Copyright © Example Translation Ltd.";

        public override System.Drawing.Image DisplayIcon
        {
            get
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                System.IO.Stream stream = assembly.GetManifestResourceStream("RentaZo.AGTPlugin.logo-64.png");
                return System.Drawing.Image.FromStream(stream);
            }
        }

        public override IEnvironment Environment
        {
            set
            {
                this.environment = value;
            }
        }

        public override string FriendlyName => "Adaptive Generative Translation (AGT)";

        public override bool InteractiveSupported => false;

        public override string PluginID => PluginId;

        public override bool StoringTranslationSupported => false;

        public override bool HasCapability(string what)
        {
            return what == Capabilities.AGT;
        }

        /// <summary>
        /// ServiceProvider is assigned only in Initialize, so resolving the factory fails if this
        /// runs earlier. GetRequiredService throws if no factory is registered.
        /// </summary>
        public override IEngine2 CreateEngine(CreateEngineParams args)
        {
            AGTPluginSettings settings = new AGTPluginSettings(args.PluginSettings);
            var httpClientFactory = this.ServiceProvider.GetRequiredService<System.Net.Http.IHttpClientFactory>();
            return new AGTEngine(httpClientFactory, args.SourceLangCode, args.TargetLangCode, settings);
        }

        /// <summary>
        /// Returning the original serialized settings on cancel, or when the form reports no
        /// change, tells the host that nothing changed. Only a real change notifies the
        /// environment, so Environment must have been set by then.
        /// </summary>
        public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings serializedSettings)
        {
            AGTPluginSettings settings = new AGTPluginSettings(serializedSettings);

            // ShowHelp is wired only when the host environment also implements IEnvironment2.
            // Otherwise the form keeps its default.
            IEnvironment2 environment2 = this.environment as IEnvironment2;

            AGTPluginSettings updatedSettings = null;
            using (var form = new AGTPluginSettingsForm(settings))
            {
                if (environment2 != null)
                {
                    form.ShowHelp = environment2.ShowHelp;
                }

                DialogResult dialogResult = form.ShowDialog(parentForm);
                if (dialogResult != DialogResult.OK)
                {
                    return serializedSettings;
                }

                updatedSettings = form.GetSettingsIfChanged();
                if (updatedSettings == null)
                {
                    return serializedSettings;
                }
            }

            this.environment.PluginAvailabilityChanged();
            return updatedSettings.GetSerializedSettings();
        }

        /// <summary>
        /// Both codes must appear in the configured list, compared as exact, case-sensitive
        /// strings. An empty list, or a pair where only one side is listed, yields false. For
        /// example, with eng and ger listed, eng to fre is rejected.
        /// </summary>
        public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
        {
            AGTPluginSettings settings = new AGTPluginSettings(args.PluginSettings);

            bool sourceLangIsSupported = false;
            bool targetLangIsSupported = false;

            foreach (string cod in settings.GeneralSettings.SupportedLangCodes)
            {
                if (cod == args.SourceLangCode)
                {
                    sourceLangIsSupported = true;
                }
                if (cod == args.TargetLangCode)
                {
                    targetLangIsSupported = true;
                }
            }

            return sourceLangIsSupported && targetLangIsSupported;
        }
        internal IServiceProvider ServiceProvider { get; private set; }
    }
}
