/*
 * Builds the desktop client's dependency-injection container by chaining registration extension
 * methods on one IServiceCollection, each returning that same collection so the calls compose into
 * a single fluent expression. AddDesktop is the only public entry point; the private helpers group
 * the document-converter framework and its UIs, the API connection settings and compatibility
 * services, and the broadcast message helper. The file-system abstraction is registered as one
 * prebuilt FileSystem instance. The broadcast helper resolves to an existing static instance
 * rather than an object the container constructs.
 */
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.Networking.Client.BroadcastMessages;
using RentaZo.Common.WCFCommunication.Dependecies;
using RentaZo.Desktop.Client.QuaroRex.Dependencies;
using System.IO.Abstractions;
using RentaZo.ApplicationFramework;
using RentaZo.Project.Dependencies;
using RentaZo.Common.Telemetry.Dependencies;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.DocConverters.XML.UI;
using RentaZo.DocConverters.MSWord.UI;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Extensions.Logging;
using RentaZo.Common.Dependencies;
using RentaZo.Project;
using RentaZo.Translation;
using RentaZo.TranslationMemory;

namespace RentaZo.Dependencies
{
  internal static class ServiceCollectionExtensions
  {
    /// <summary>
    /// Order matters only where two calls register the same service type: for a single-service
    /// request, Microsoft DI returns the last registration made.
    /// </summary>
    public static IServiceCollection AddDesktop(this IServiceCollection serviceCollection)
      => serviceCollection
        .RegisterRentaZoClientLocalDeps()
          .AddRentaZoProjectDependenciesToMSDI()
          .AddCommonTelemetry()
          .AddTranslationServices()
          .AddServerNGTMCompatibilityChecker()
          .AddTranslationEnvironmentCommonServices()
          .AddAGTDependenciesToMSDI()
          .AddRentazoDesktopApiConnectionServices()
          .AddDocConverters()
          .AddBridarixLogging()
          .AddCommon() // 105's AddCommon takes no client name / user-name getter ("DESKTOP", ClientSessionManagerLogic.CurrentUserName): no part reads them
          .AddBroadcastMessageDependencies()
          .AddSingleton<IFileSystem>(new FileSystem());

    /// <summary>
    /// The framework SDK is registered first, followed by the shared converter control and then the
    /// XML and Word converter UIs.
    /// </summary>
    static IServiceCollection AddDocConverters(this IServiceCollection serviceCollection)
      => serviceCollection.AddDocConverterFrameworkSdk(false)
      .AddDocumentConverterControl()
      .AddXmlConverterUi()
      .AddMsWordConverterUi();

    static IServiceCollection AddRentazoDesktopApiConnectionServices(this IServiceCollection serviceCollection)
      => serviceCollection
      .AddApiClientConnectionSettingProvider()
      .AddDesktopApiConfigurable()
      .AddRenraTorpatibilityServiceForDesktop();

    /// <summary>
    /// Binds the WCF compatibility settings interface to the desktop provider as one shared
    /// instance for the container's lifetime.
    /// </summary>
    static IServiceCollection AddApiClientConnectionSettingProvider(this IServiceCollection serviceCollection)
      => serviceCollection.AddSingleton<Common.WCFCommunication.Compatibility.IAppSettingsProvider, DesktopApiClientConnectionSettingsProvider>();

    /// <summary>
    /// The factory ignores the service provider and returns the static Instance, so code resolving
    /// the interface and code using Instance directly share one object.
    /// </summary>
    static IServiceCollection AddBroadcastMessageDependencies(this IServiceCollection services)
      => services.AddSingleton<IBroadcastMessagesClientHelper>(_ => BroadcastMessageClientHandler.Instance);
  }
}
