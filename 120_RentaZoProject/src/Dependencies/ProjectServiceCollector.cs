/*
 * Extension methods that register this project's services in a
 * Microsoft.Extensions.DependencyInjection collection and return the same collection so calls can
 * be chained. One method registers the alert download proxy as a singleton and the view models,
 * lookup providers, version history serializer and TM creation validator as transient. The other
 * registers the AGT job pieces as scoped, so all of them share instances within one scope.
 */
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.AGT;
using RentaZo.Project.ManageProjects.Details;
using RentaZo.Project.MinorStore;
using RentaZo.Project.ProjectOperations;
using RentaZo.Project.ProjectOperations.AGT;
using RentaZo.Project.ServerProject;
using RentaZo.Project.TabDocuments.Dashboard.PM.Alerts;
using RentaZo.Translation.Versioning;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project.Dependencies
{
    public static class ProjectServiceCollector
    {
        /// <summary>
        /// Every interface here except IAlertDownloadProxy gets a new instance on each resolve,
        /// while IAlertDownloadProxy has one instance for the provider's lifetime. Registering one
        /// of these interfaces again adds a second descriptor, and a plain resolve returns the last
        /// one added.
        /// </summary>
        public static IServiceCollection AddRentaZoProjectDependenciesToMSDI(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddSingleton<IAlertDownloadProxy, AlertDownloadProxy>()
                .AddTransient<IAlertsViewModelFactory, AlertsViewModelFactory>()
                .AddTransient<IMultipleDetailsViewModel, MultipleDetailsViewModel>()
                .AddTransient<IOfflineDetailsViewModel, OfflineDetailsViewModel>()
                .AddTransient<IOfflineHandoffDetailsViewModel, OfflineHandoffDetailsViewModel>()
                .AddTransient<IOnlineDetailsViewModel, OnlineDetailsViewModel>()
                .AddTransient<IPackageViewModel, PackageViewModel>()
                .AddTransient<IProgressTabViewModel, ProgressTabViewModel>()
                .AddTransient<IProjectDetailsViewModel, ProjectDetailsViewModel>()
                .AddTransient<IProgressViewModel, ProgressViewModel>()
                .AddTransient<IProjectViewModel, ProjectViewModel>()
                .AddTransient<IUserViewModel, UserViewModel>()
                .AddTransient<IVersionHistorySerializer, LocalVersionHistorySerializer>()
                .AddTransient<ITBLookupProvider, TBLookupProvider>()
                .AddTransient<ITMLookupProvider, TMLookupProvider>()
                .AddTransient<ICorpusLookupProvider, CorpusLookupProvider>()
                .AddTransient<ITMCreationValidator, TMCreationValidator>();
        }

        /// <summary>
        /// Within one scope, each resolve of AGTJobContext, the three factories and DesktopAGTJob
        /// returns the same instance, and a new scope gives fresh ones. AGTJobContext and
        /// DesktopAGTJob are registered as their own concrete types, so callers resolve them by
        /// class rather than by interface.
        /// </summary>
        public static IServiceCollection AddAGTDependenciesToMSDI(this IServiceCollection serviceColleection)
        {
            return serviceColleection
                .AddScoped<AGTJobContext>()
                .AddScoped<IAGTDocumentProcessorFactory, AGTDocumentProcessorFactory>()
                .AddScoped<IAGTDocumentTranslationSetterFactory, AGTDocumentTranslationSetterFactory>()
                .AddScoped<IScopeManagerFactory, AGTScopeManagerFactory>()
                .AddScoped<DesktopAGTJob>();
        }
    }
}
