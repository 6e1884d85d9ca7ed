/*
 * Carries the inputs for creating a project from a template and finds the template's filter
 * configurations. CreateProjectFromTemplateParams bundles the project metadata, languages,
 * template and optional deadline. CreateProjectFromTemplateDocSourceParams holds one of three
 * document sources: local file paths, a content-source connection, or a CG connection with
 * translation jobs. LocalProjectTemplateFilterConfigHelper looks up a filter configuration by
 * resource id in several steps. It checks its caches first, then local resources when neither the
 * entry nor the template has a URL, and otherwise a server URL. A resource that is found is
 * opened, refreshed if remote, read, cached and then closed.
 */
using RentaZo.CommonControls;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.MonolingualReview;
using RentaZo.Networking.Client;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ImportExport;
using RentaZo.QA;
using RentaZo.ReferenceDocuments;
using RentaZo.Security;
using RentaZo.Security.Model;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using System;
using System.Collections.Generic;
using System.Linq;
namespace RentaZo.Project
{
    // =============================================================
    //                           DATA
    // =============================================================

    internal class CreateProjectFromTemplateParams
    {
        public readonly string ProjectName;
        public readonly string Client;
        public readonly string Project;
        public readonly string Subject;
        public readonly string Domain;
        public readonly string Description;
        public readonly string SourceLanguage;
        /// <summary>
        /// Only the list reference is stored, so later changes the caller makes to the list show
        /// through this readonly field.
        /// </summary>
        public readonly List<string> TargetLanguages;
        public readonly ResourceInfo TemplateResource;
        public readonly ProjectTemplateData TemplateData;
        public readonly DateTime? Deadline;
        // The Language Terminal project's changes that the new-from-template dialog collects; RentaZoApp hands them to
        // the server project's creation.
        public readonly RentaZo.Networking.Common.LanguageTerminal.LTServerProjectModificationInfo LTServerProjectModificationInfo;

        /// <summary>
        /// Every argument is assigned as given, with no checks, so null values are accepted.
        /// </summary>
        public CreateProjectFromTemplateParams(
            string projectName,
            string client,
            string project,
            string subject,
            string domain,
            string description,
            string sourceLanguage,
            List<string> targetLanguages,
            ResourceInfo templateResource,
            ProjectTemplateData templateData,
            DateTime? deadline = null,
            RentaZo.Networking.Common.LanguageTerminal.LTServerProjectModificationInfo ltServerProjectModificationInfo = null)
        {
            ProjectName = projectName;
            Client = client;
            Project = project;
            Subject = subject;
            Domain = domain;
            Description = description;
            SourceLanguage = sourceLanguage;
            TargetLanguages = targetLanguages;
            TemplateResource = templateResource;
            TemplateData = templateData;
            Deadline = deadline;
            LTServerProjectModificationInfo = ltServerProjectModificationInfo;
        }
    }

    /// <summary>
    /// Each constructor sets only its own source's fields and leaves the others at null or false,
    /// so the fields that are set show which kind of source was given.
    /// </summary>
    internal class CreateProjectFromTemplateDocSourceParams
    {
        public readonly List<string> FilePaths;
        public readonly ServerProjectContentSourceConnectionInfo ContentSourceConnectionInfo;
        public readonly List<CGTranslationJob> TranslationJobs;
        public readonly bool SetExportPathRuleAsFolderStructure;
        public readonly string BaseFolder;
        public readonly bool ImportInitialContent;

        /// <summary>
        /// The flag is stored under a name different from the parameter's;
        /// ContentSourceConnectionInfo and TranslationJobs stay null and ImportInitialContent stays
        /// false.
        /// </summary>
        public CreateProjectFromTemplateDocSourceParams(List<string> filePaths, bool isOnlyOneFolderStructureGiven, string baseFolder)
        {
            FilePaths = filePaths;
            SetExportPathRuleAsFolderStructure = isOnlyOneFolderStructureGiven;
            BaseFolder = baseFolder;
        }

        /// <summary>
        /// FilePaths, BaseFolder and TranslationJobs stay null here.
        /// </summary>
        public CreateProjectFromTemplateDocSourceParams(ServerProjectSourceConnectionInfo ccConnectionInfo, bool importInitialContent)
        {
            ContentSourceConnectionInfo = new ServerProjectContentSourceConnectionInfo(ccConnectionInfo);
            ImportInitialContent = importInitialContent;
        }

        /// <summary>
        /// ImportInitialContent and SetExportPathRuleAsFolderStructure stay false here.
        /// </summary>
        public CreateProjectFromTemplateDocSourceParams(ServerProjectCGConnectionInfo cgConnectionInfo, List<CGTranslationJob> translationJobs)
        {
            ContentSourceConnectionInfo = new ServerProjectContentSourceConnectionInfo(cgConnectionInfo);
            TranslationJobs = translationJobs;
        }
    }



    // =============================================================
    //                           HELPERS
    // =============================================================

    // This class is for overridden server templates.
    // If a template is overridden, then it's still a common one, but it lives in a different URI.
    // This class can be used based on the template URI. If the URI is null, the default local resources are used.

    internal class LocalProjectTemplateFilterConfigHelper : ProjectTemplateFilterConfigHelperBase
    {
        /// <summary>
        /// Fallback server URL for entries that carry no URL of their own; when it is also empty,
        /// the local resource manager is used.
        /// </summary>
        private readonly string templateUrl;

        public LocalProjectTemplateFilterConfigHelper(string templateUrl, List<TemplateFilterConfigResourceInfo> filterConfigurations)
            : base(filterConfigurations)
        {
            this.templateUrl = templateUrl;
        }

        /// <summary>
        /// Returns true with both outputs set, or false with both null when the resource is not
        /// found or cannot be read.
        /// </summary>
        protected override bool TryGetFilterConfiguration(TemplateLightResourceInfo filterConfigResourceInfo, out DocumentConverterConfigurationBase configuration, out ImportMetaData metaData)
        {
            // Use cache.
            if (filterConfigCache.ContainsKey(filterConfigResourceInfo.ResourceId))
            {
                configuration = filterConfigCache[filterConfigResourceInfo.ResourceId];
                metaData = metaDataCache[filterConfigResourceInfo.ResourceId];
                return true;
            }

            ResourceInfo resource = null;
            // For example, an empty entry URL with a null templateUrl reads local FilterConfigs.
            // An entry URL that is set always wins over templateUrl. An empty entry URL with
            // templateUrl set uses templateUrl.
            if (string.IsNullOrEmpty(filterConfigResourceInfo.Url) && string.IsNullOrEmpty(templateUrl))
            {
                resource = RentaZo.Common.ResFx.ResourceManager.Instance.GetResourceInfo("FilterConfigs", filterConfigResourceInfo.ResourceId, false);
            }
            else
            {
                var url = string.IsNullOrEmpty(filterConfigResourceInfo.Url) ? templateUrl : filterConfigResourceInfo.Url;
                resource = ClientResourceManager.Instance.GetResourceInfo(url, "FilterConfigs", filterConfigResourceInfo.ResourceId, false);

                // The client manager does not know the resource, so the server is listed for that
                // one id, and the first match or null is taken.
                if (resource == null)
                {
                    resource = ClientResourceManager.Instance.GetServerResourceManager(url).ListResources("FilterConfigs", new List<Guid> { filterConfigResourceInfo.ResourceId }, ListingAccessLevel.ListOnly).FirstOrDefault();
                    if (resource != null)
                    {
                        // The listed resource's properties and data are fetched synchronously, and
                        // it is tagged with the URL before it is opened below.
                        ClientResourceManager.Instance.GetLatestProps(url, "FilterConfigs", new List<Guid> { resource.Guid });
                        ClientResourceManager.Instance.GetLatestSync(url, "FilterConfigs", resource.Guid, false, true);
                        resource.RemoteInfo = new RemoteResourceInfo(url);
                    }
                }
                else
                {
                    // A resource the client already knows is tagged remote only if it appears
                    // among the remote FilterConfigs; otherwise its RemoteInfo is left unchanged.
                    if (ClientResourceManager.Instance.ListRemoteResources("FilterConfigs").Any(r => r.Guid.Equals(resource.Guid)))
                        resource.RemoteInfo = new RemoteResourceInfo(url);
                }
            }

            if (resource != null)
            {
                // The resource is opened before reading, and the finally block closes it on both
                // success and failure.
                ClientResourceManager.Instance.OpenResource(resource.Url, "FilterConfigs", resource.Guid);
                try
                {
                    // Only resources tagged remote are updated before their data is read.
                    if (resource.RemoteInfo != null)
                        RemoteResourceUpdater.UpdateResourcesSync(new[] { new ResourceRef(resource) }, "FilterConfigs", true, true);

                    // The cast throws if the stored data is not a
                    // DocumentConverterConfigurationBase. The catch turns that, or any other
                    // exception, into false without caching, so a later call tries again.
                    configuration = (DocumentConverterConfigurationBase)ClientResourceManager.Instance.GetData(resource.Url, "FilterConfigs", resource.Guid).Data;
                    metaData = new ImportMetaData(resource.Guid, resource.Name, resource.Description, resource.Url);

                    filterConfigCache[filterConfigResourceInfo.ResourceId] = configuration;
                    metaDataCache[filterConfigResourceInfo.ResourceId] = metaData;

                    return true;
                }
                catch
                {
                    configuration = null;
                    metaData = null;
                    return false;
                }
                finally
                {
                    ClientResourceManager.Instance.CloseResource(resource.Url, resource.Guid);
                }
            }

            // Reached when no resource was found locally or on the server; nothing is cached, so a
            // later call looks it up again.
            configuration = null;
            metaData = null;
            return false;
        }
    }
}
