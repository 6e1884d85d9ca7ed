/*
 * Checks a set of import tasks against a local project's documents and target languages to pick
 * recommended actions and decide whether the user must configure the import before it runs. The
 * shared examination logic comes from the generic base examiner. This subclass supplies the local
 * pieces: the project's target languages, the rules that force configuration, and lookup of filter
 * configurations. Those configurations are searched among locally listed resources first and then
 * among remote ones, and a chosen configuration is read by opening its resource, fetching its data
 * and closing it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using static RentaZo.DocConverterFramework.Sdk.ImportOptions;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.Project.ImportExport;

namespace RentaZo.Project.TranslationDocImportExport {
    internal class LocalProjectImportExaminer : ProjectImportExaminer<IGuiContextProgressForm> {
        /// <summary>
        /// Read only to pass a single target language to the recommended-action choice when the
        /// project has exactly one.
        /// </summary>
        private readonly IEnumerable<string> targetLangCodes;
        public LocalProjectImportExaminer(ImportTask[] importTasks, IEnumerable<DocumentMatchForUpdate> documentsInProject, IEnumerable<string> targetLangCodes, string currentSelectedTargetLangIfAny, Func<ImportTask, ImportTask, IEnumerable<DocumentMatchForReimport>> getDocumentMatchForEmbeddedReimport = null, LocalProjectTemplateFilterConfigHelper templateFilterConfigHelper = null)
            : base(importTasks, documentsInProject, currentSelectedTargetLangIfAny, getDocumentMatchForEmbeddedReimport, templateFilterConfigHelper) {
            this.targetLangCodes = targetLangCodes;
        }

        /// <summary>
        /// Takes the target languages and the current language from the project document, so a null
        /// projectDocument fails here before the base constructor runs.
        /// </summary>
        public LocalProjectImportExaminer(ImportTask[] importTasks, IEnumerable<DocumentMatchForUpdate> documentsInProject, ProjectDocumentBase projectDocument, Func<ImportTask, ImportTask, IEnumerable<DocumentMatchForReimport>> getDocumentMatchForEmbeddedReimport = null, LocalProjectTemplateFilterConfigHelper templateFilterConfigHelper = null)
            : this(importTasks, documentsInProject, projectDocument.TargetLangCodes, projectDocument.CurrentTargetLangCode, getDocumentMatchForEmbeddedReimport, templateFilterConfigHelper) { }

        public void AutoChooseRecommendedAction(bool skipNoUpdateDocuments) {
            // With codes ["de"] this passes "de". With zero or two or more codes it passes null,
            // leaving the language choice open.
            AutoChooseRecommendedAction(skipNoUpdateDocuments, targetLangCodes.Count() == 1 ? targetLangCodes.First() : null);
        }

        /// <summary>
        /// True as soon as any task meets any one of the checks below, tested in this order.
        /// </summary>
        public bool RequiresConfiguration {
            get {
                if (importTasks.Any(i => i.ImportOptions.BilingualFormat != BilingualFormats.none))
                    return true;

                // Returning here when a configuration is missing also keeps the ConverterName
                // check below from seeing a null ImportConfig.
                if (importTasks.Any(i => i.ImportOptions.ImportConfig == null))
                    return true;

                // A reimport match counts only if the list is non-empty and its first entry is not
                // the default value.
                if (importTasks.Any(i => i.GetTranslationDocAspect().MatchesForReimport != null &&
                    i.GetTranslationDocAspect().MatchesForReimport.Count() != 0 &&
                    i.GetTranslationDocAspect().MatchesForReimport.First() != default(DocumentMatchForReimport)))
                    return true;

                if (importTasks.Any(i => AmbiguousFilterExtensions.Contains(i.ImportOptions.FileExtension.ToLower()) &&
                    !i.ImportOptions.ImportConfigDeterminedByTemplate &&
                    !i.ImportOptions.ImportConfigDeterminedBasedOnExamination))
                    return true;

                if (importTasks.Any(i => FiltersThatRequireConfiguration.Contains(i.ImportOptions.ImportConfig.ConverterName)))
                    return true;

                if (importTasks.Any(i => i.Status == ImportTask.ImportStatus.Error || i.KnownProblem != ImportTask.KnownIssues.None))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Locally listed resources win and are marked Established. Otherwise remote resources,
        /// filtered by the same criteria, are marked Recommended. When neither source has a match,
        /// it returns null with the type set to Established.
        /// </summary>
        protected override List<ResourceInfo> getMatchingResources(FilterConfigResourceFilterInfo configFilter, out AutoSelectedConfigTypes resourceType) {
            List<ResourceInfo> resources = ResourceManager.Instance.ListResources("FilterConfigs", configFilter);

            if (resources != null && resources.Count > 0) {
                resourceType = AutoSelectedConfigTypes.Established;

                return resources;
            }

            resources = ResourceManager.Instance.ApplyFilterOnList(
                    ClientResourceManager.Instance.ListRemoteResources("FilterConfigs"), configFilter);

            if (resources != null && resources.Count > 0) {
                resourceType = AutoSelectedConfigTypes.Recommended;

                return resources;
            }

            resourceType = AutoSelectedConfigTypes.Established;
            return null;
        }

        protected override bool tryGetFilterConfig(string url, Guid guid, out DocumentConverterConfigurationBase config) {
            // Set only after OpenResource succeeds, so CloseResource in the finally block runs
            // only for a resource that was actually opened.
            bool resourceFound = false;

            try {
                ClientResourceManager.Instance.OpenResource(url, "FilterConfigs", guid);
                resourceFound = true;
                config = (DocumentConverterConfigurationBase)ClientResourceManager.Instance.GetData(url, "FilterConfigs", guid);
                return true;
            }
            catch {
                config = null;
                return false;
            }
            finally {
                if (resourceFound)
                    ClientResourceManager.Instance.CloseResource(url, guid);
            }
        }
    }
}
