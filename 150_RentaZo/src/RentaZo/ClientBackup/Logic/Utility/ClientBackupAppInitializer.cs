/*
 * Prepares the client-side services the backup app needs. InitializeApp runs its steps in a fixed
 * order, and some later steps depend on earlier ones. The term base choice reads CustomConfig,
 * which InitConfigs loads. Telemetry resolves its lifecycle from the container built just before
 * it and gathers context from the activation handler set up in the second step. InitializeApp does
 * not call InitializeLog or ShutDownTelemetry; callers make those public calls separately.
 * Telemetry start-up and shutdown both block on their tasks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using RentaZo.Activator;
using RentaZo.Activator.Common;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Dependencies;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Common.Telemetry.Dependencies;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Muse.Lifecycle;
using RentaZo.TMEngineWrapper;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using Bridarix.Utils;
using Bridarix.Utils.Logging;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.ClientBackup.Logic.Utility;

public static class ClientBackupAppInitializer
{
    public static void InitializeApp()
    {
        InitExceptionHandler();
        InitActivation();
        InitConfigs();
        InitializeLocalization();
        InitializeObjCtrs();
        InitializeTmComponents();
        InitializeTbComponents();
        InitializeMuseEngine();
        InitializeDependencyInjections();
        InitializeTelemetry();
    }

    /// <summary>
    /// The client's handler, as the desktop program's start installs it: the client's settings classes report their
    /// failures to it.
    /// </summary>
    private static void InitExceptionHandler()
    {
        Bridarix.Utils.Application.ExceptionHandler.InitializeInstance(new RentaZo.Controls.Application.ExceptionHandler());
    }

    private static void InitActivation()
    {
        ActivationHandler.Activator = new Activator.Activator(ProductGroups.Client);
    }

    private static void InitConfigs()
    {
        // Uses the machine-wide program data folder under the client's directory name; the
        // telemetry connection file lives in the same folder.
        var appDataDir = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            AppDefines.ClientAppDirName);

        ConfigBase<CustomConfig>.Init("CustomConfig.xml", false, appDataDir);
        ConfigBase<DevActivatorConfig>.Init("DevActivatorConfig.xml", false, appDataDir);
    }

    /// <summary>
    /// The trace level comes from the LogLevel app setting through BackupWizardAppHelper and
    /// defaults to Info.
    /// </summary>
    public static void InitializeLog(string applicationId, string applicationName)
    {
        var logDirectoryPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "rentaZo",
            "Log");
        var fileLogListener = new FileLogListener(
            logDirectoryPath,
            applicationId,
            "log",
            true,
            Process.GetCurrentProcess().Id);

        Log.Initialize(applicationId, applicationName);
        Log.TraceLevel = BackupWizardAppHelper.GetTraceLevel();
    }

    private static void InitializeLocalization()
    {
        RentaZoResourceManager.InitForFixedLangMode(UserApplicationData.Instance.CurrentUILanguage);
    }

    private static void InitializeObjCtrs()
    {
        ClientApplication.InitResFx();
        // Only translation memory is registered as a heavy resource type.
        HrLifecycleManager.InitInstance(new[] { HeavyResourceTypes.TranslationMemory });
    }

    private static void InitializeTmComponents()
    {
        TMEngineWrapper.TranslationMemory.InitModule();
    }

    private static void InitializeTbComponents()
    {
        // Relies on InitConfigs having loaded CustomConfig; EnableNGTB picks the NGTB factory,
        // otherwise the legacy one is used.
        ITermBaseFactory termBaseFactory = CustomConfig.Instance.EnableNGTB
            ? new NgtbTermBaseFactory()
            : new LegacyTermBaseFactory();

        // The factory is stored first because InitModule is reached through the provider's Factory
        // property.
        TermBaseFactoryProvider.SetFactory(termBaseFactory);
        TermBaseFactoryProvider.Factory.InitModule();
    }

    private static void InitializeMuseEngine()
    {
        MuseManager.InitInstance(AppPreferences.Instance.MusePath);
    }

    private static void InitializeDependencyInjections()
    {
        IServiceCollection services = new ServiceCollection();
        // Both registration calls run before BuildContainer, and InitializeTelemetry later
        // resolves IRentazoTelemetryLifecycle from the built provider.
        services.AddCommonTelemetry();
        services.AddCommon();
        MSDependencyContainer.Instance.BuildContainer(services);
    }

    private static void InitializeTelemetry()
    {
        var lifecycle = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLifecycle>();

        var telemetryConnectionStorageFilePath = GetTelemetryConnectionStorageFilePath();
        var telemetryContextParams = ComposeTelemetryContextParams();

        // Wait blocks start-up until telemetry is initialized, and a failure surfaces here as an
        // AggregateException.
        lifecycle.Initialize(
                 TelemetryCollectionSettings.Instance,
                 telemetryConnectionStorageFilePath,
                 telemetryContextParams)
             .Wait();
    }

    public static void ShutDownTelemetry()
    {
        var lifecycle = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLifecycle>();
        // The null check makes shutdown a no-op when no lifecycle is registered; otherwise the
        // call blocks until shutdown finishes.
        lifecycle?.ShutDown().Wait();
    }

    private static string GetTelemetryConnectionStorageFilePath()
    {
        return Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            AppDefines.ClientAppDirName,
            "TelemetryConnection.dat");
    }

    private static Dictionary<string, string?> ComposeTelemetryContextParams()
    {
        // The serial stays empty when none is stored, and version and edition become null when the
        // activation handler returns none. Each call draws a new session id, so every
        // InitializeApp run reports a different one.
        var serial = string.Empty;
        if (ActivationHandler.IsSerialStored())
        {
            var sn = new SerialNumber();
            ActivationHandler.GetSerialInfo(sn);
            serial = sn.GetPartsInOne();
        }

        return new Dictionary<string, string?>
        {
            ["serial"] = serial,
            ["pcid"] = ActivationHandler.GetPcIdStr(),
            ["version"] = ActivationHandler.GetMainProductVersion()?.ToString(),
            ["edition"] = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client))?.ToString(),
            ["platform"] = "RentazoClient",
            ["sessionId"] = Guid.NewGuid().ToString()
        };
    }
}
