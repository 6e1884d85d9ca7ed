/*
 * Acts as the plugin's entry point. It reports capability flags and display data, builds a service
 * container holding two named HTTP clients, and creates a version-specific translation engine from
 * serialized settings. Initialize must run before CreateEngine for version 8 and before
 * EditOptions, because both resolve IHttpClientFactory from ServiceProvider. The Environment
 * setter stores the host environment for the options dialog and passes it to the localization
 * helper. ReadSettingsFromFile migrates settings files from a folder into a general/secure
 * settings pair.
 */
#region Using

using System;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Addins.Common.Framework;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

#endregion

namespace RentaZo.SystranMT;

public class PluginDirector : PluginDirectorBase, IModule, IPluginSettingsMigrator
{
    #region Declarations

    public const string PluginId = "SystranMT";

    /// <summary>
    /// Holds the value given to the Environment setter and is later passed to the options dialog;
    /// it stays null until the setter runs.
    /// </summary>
    private IEnvironment environment;

    /// <summary>
    /// Stays null until Initialize assigns it; every later factory lookup goes through it.
    /// </summary>
    internal IServiceProvider ServiceProvider { get; private set; }

    #endregion

    #region IModule Members

    public void Cleanup()
    {
    }

    public void Initialize(IModuleEnvironment env)
    {
        // Ensure TLS 1.2 is enabled for HTTPS connections
        System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;

        ServiceCollection services = new();
        // The two named clients differ only in timeouts and retry policy.
        services
            .AddHttpClient("SystranMTPlugin", c =>
            {
                c.Timeout = SystranRetryPolicyFactory.RecommendedHttpClientTimeout;
            })
            .AddPolicyHandler(SystranRetryPolicyFactory.Create());
        // The interactive client makes no retries and has its own per-attempt timeout, so a
        // failing request ends after one attempt.
        services
            .AddHttpClient("SystranMTPlugin.Interactive", c =>
            {
                c.Timeout = SystranRetryPolicyFactory.RecommendedInteractiveHttpClientTimeout;
            })
            .AddPolicyHandler(SystranRetryPolicyFactory.Create(
                maxRetryAttempts: 0,
                perAttemptTimeout: SystranRetryPolicyFactory.InteractivePerAttemptTimeout));
        ServiceProvider = DependencyContainer.Instance.BuildContainer(services);
    }

    public bool IsActivated => true;

    public override bool InteractiveSupported => true;

    public override bool BatchSupported => true;

    public override string PluginID => PluginId;

    public override string FriendlyName => LocalizationHelper.Instance.GetResourceString("FriendlyName");

    public override string CopyrightText => LocalizationHelper.Instance.GetResourceString("Copyright");

    /// <summary>
    /// Each read opens a new resource stream and creates a new Image.
    /// </summary>
    public override Image DisplayIcon => Image.FromStream(Assembly.GetExecutingAssembly()
                                                                  .GetManifestResourceStream("RentaZo.SystranMT.SystranNewLogo.png"));

    public override IEnvironment Environment
    {
        set
        {
            environment = value;
            LocalizationHelper.Instance.SetEnvironment(value);
        }
    }

    #endregion

    #region PluginDirectorBase Members

    public override bool StoringTranslationSupported => false;

    public override bool SupportFuzzyForwarding => true;

    public override bool IsLanguagePairSupported(LanguagePairSupportedParams args)
    {
        //processing
        var sourceCode = args.SourceLangCode;
        var targetCode = args.TargetLangCode;
        var pluginSettings = args.PluginSettings;

        // A fresh Options is parsed from the serialized settings on every call, and the check
        // depends on the configured API version.
        var options = new Options(pluginSettings);
        return options.IsLanguagePairSupported(sourceCode, targetCode, options.GeneralSettings.Version);
    }

    public override IEngine2 CreateEngine(CreateEngineParams args)
    {
        //processing
        var sourceCode = args.SourceLangCode;
        var targetCode = args.TargetLangCode;
        var pluginSettings = args.PluginSettings;

        var options = new Options(pluginSettings);

        // The configured version chooses both the engine type and the language-code conversion.
        // Only version 8 receives the HTTP client factory, and any other value throws.
        switch (options.GeneralSettings.Version)
        {
            case ApiVersion.Systran7:
                var apiSourceCode = LanguageCodeHelper_v7.ConvertTo2LetterISO(sourceCode);
                var apiTargetCode = LanguageCodeHelper_v7.ConvertTo2LetterISO(targetCode);

                return new Engine_v7(apiSourceCode, apiTargetCode, options);
            case ApiVersion.Systran8:
                var apiSourceCode8 = LanguageCodeHelper_v8.ConvertToSystranCompatible2LetterISOCode(sourceCode, "");
                var apiTargetCode8 = LanguageCodeHelper_v8.ConvertToSystranCompatible2LetterISOCode(targetCode, "");
                // GetRequiredService throws if the factory is not registered, so Initialize must
                // have run first.
                var httpClientFactory = this.ServiceProvider.GetRequiredService<IHttpClientFactory>();
                return new Engine_v8(apiSourceCode8, apiTargetCode8, options, httpClientFactory);
            default:
                throw new Exception("Invalid SYSTRAN API version");
        }
    }

    public override PluginSettings EditOptions(IWin32Window parentForm, PluginSettings settings)
    {
        var httpClientFactory = this.ServiceProvider.GetRequiredService<IHttpClientFactory>();
        // The dialog is disposed after it closes. OK returns the dialog's newly serialized
        // settings, and any other result returns the input unchanged.
        using (var dlg = new SystranMTOptionsDialog(new Options(settings), environment, httpClientFactory))
            if (dlg.ShowDialog(parentForm) == DialogResult.OK)
                return dlg.Settings.GetSerializedSettings();
            else
                return settings;
    }

    /// <summary>
    /// Read the plugin settings from the session folder if they are present there.
    /// </summary>
    public PluginSettings ReadSettingsFromFile(string pluginSettingsDirectory)
    {
        var path7 = Path.Combine(pluginSettingsDirectory, "SystranMTSettings.xml");
        var path8 = Path.Combine(pluginSettingsDirectory, "SystranMTExtendedSettings.xml");
        var newOptions = new Options();

        // A missing or unreadable file yields null, so each of the two files is optional.
        var oldSettings = SerializationHelper.DeserializeXMLFallbackToNullOnError<Options.SerialOptions>(path7);
        if (oldSettings is not null)
        {
            newOptions.GeneralSettings.Url = oldSettings.Url;
            newOptions.GeneralSettings.User = oldSettings.User;
            // Stored secrets are decrypted with machine-scope DPAPI, and a null value stays null.
            newOptions.SecureSettings.Password = oldSettings.Password == null
                ? null
                : DPAPIHelper.Decrypt(oldSettings.Password, DPAPIHelper.Store.Machine);
            // Missing lists become empty lists, so later code never sees null collections.
            newOptions.GeneralSettings.LanguagePairs = oldSettings.LanguagePairs ?? new();
            newOptions.GeneralSettings.Profiles = oldSettings.Profiles ?? new();
            newOptions.GeneralSettings.ActiveProfile = oldSettings.ActiveProfile;
        }

        // The extended file is read second. Where both files exist, its URL, pairs, profiles and
        // active profile overwrite those from the first file, while the user and password from the
        // first file remain.
        var newSettings8 = SerializationHelper.DeserializeXMLFallbackToNullOnError<Options.ExtendedSerialOptions>(path8);
        if (newSettings8 is not null)
        {
            newOptions.GeneralSettings.Url = newSettings8.Version8Options.Url;
            newOptions.SecureSettings.ApiKey = newSettings8.Version8Options.ApiKey == null
                ? null
                : DPAPIHelper.Decrypt(newSettings8.Version8Options.ApiKey, DPAPIHelper.Store.Machine);
            newOptions.GeneralSettings.LanguagePairs = newSettings8.Version8Options.LanguagePairs ?? new();
            newOptions.GeneralSettings.Profiles = newSettings8.Version8Options.Profiles ?? new();
            newOptions.GeneralSettings.ActiveProfile = newSettings8.Version8Options.ActiveProfile;
            // A null VersionString becomes "" so the name check does not fail on null. The check
            // matches enum names only: "Systran8" parses, but "8" or a missing value takes the
            // fallback branch.
            if (!Enum.IsDefined(typeof(ApiVersion), newSettings8.VersionString ?? ""))
            {
                // If unspecified, assume version 8 if it's configured for version 8.
                // Otherwise assume version 7.
                newOptions.GeneralSettings.Version = newOptions.PluginConfiguredForVersion8
                    ? ApiVersion.Systran8
                    : ApiVersion.Systran7;
            }
            else
            {
                newOptions.GeneralSettings.Version = (ApiVersion)Enum.Parse(typeof(ApiVersion), newSettings8.VersionString);
            }
        }

        // Only save settings if the user has set a password or an API key
        if (!string.IsNullOrEmpty(newOptions.SecureSettings.Password) || !string.IsNullOrEmpty(newOptions.SecureSettings.ApiKey))
        {
            // The result pairs the general settings and the secure settings, each serialized as
            // its own XML string.
            return new PluginSettings(SerializationHelper.SerializeAsXmlString(newOptions.GeneralSettings),
                                      SerializationHelper.SerializeAsXmlString(newOptions.SecureSettings));
        }
        return null;
    }
    #endregion
}
