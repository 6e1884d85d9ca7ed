/*
 * Resolves per-file import settings from an ordered list of template filter rules that match file
 * paths by wildcard. GetImportSettings is the entry point. It caches results by file path, or by
 * parent and file path combined. For an embedded file whose parent was already resolved with a
 * composite configuration, it first asks that composite for a nested configuration.
 * getImportSettingsFromTemplate builds settings from the first matching rule and leaves loading
 * the configuration to the derived class through TryGetFilterConfiguration. Names of
 * configurations that fail to load are collected and can be fetched once, after which further
 * lookups throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Languages;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.Project.ImportExport
{
    public abstract class ProjectTemplateFilterConfigHelperBase
    {
        /// <summary>
        /// Rules are tried in list order and the first match wins, so a more specific rule must
        /// come before a broader one.
        /// </summary>
        protected readonly List<TemplateFilterConfigResourceInfo> filterConfigurations;
        /// <summary>
        /// Both caches start empty and are keyed by Guid; nothing in this class reads or fills
        /// them, so any use comes from derived classes.
        /// </summary>
        protected readonly Dictionary<Guid, DocumentConverterConfigurationBase> filterConfigCache;
        protected readonly Dictionary<Guid, ImportMetaData> metaDataCache;

        /// <summary>
        /// Keyed by the file path, or by Path.Combine(parent, file) for an embedded file; null
        /// results are cached too, so a file with no matching rule is not evaluated again.
        /// </summary>
        private Dictionary<string, ProjectTemplateDocumentImportSettings> cachedImportSettings;
        /// <summary>
        /// Embedded document and image extensions; only an embedded file with one of these is
        /// looked up inside a composite parent configuration.
        /// </summary>
        private List<string> supportedExtensions = new List<string>();
        /// <summary>
        /// Once set, GetImportSettings throws and so does a second GetUnavailableFilterConfigs
        /// call.
        /// </summary>
        private bool unavailableFilterConfigsReturned;
        private List<string> unavailableFilterConfigs;

        public ProjectTemplateFilterConfigHelperBase(List<TemplateFilterConfigResourceInfo> filterConfigurations)
        {
            this.filterConfigurations = filterConfigurations;

            unavailableFilterConfigs = new List<string>();

            cachedImportSettings = new Dictionary<string, ProjectTemplateDocumentImportSettings>();

            filterConfigCache = new Dictionary<Guid, DocumentConverterConfigurationBase>();
            metaDataCache = new Dictionary<Guid, ImportMetaData>();

            supportedExtensions.AddRange(DocumentConverterFactory.SupportedExtensionsForEmbeddedDocuments);
            // Null when no image filter is installed (as ImportFolderControl reads it).
            supportedExtensions.AddRange(DocumentConverterFactory.SupportedExtensionsForEmbeddedImages ?? new string[0]);
        }

        /// <summary>
        /// parentPath is null or empty for a top-level file; the result can be null when no rule
        /// matches or the matched configuration cannot be loaded.
        /// </summary>
        public ProjectTemplateDocumentImportSettings GetImportSettings(string filePath, string parentPath = null)
        {
            // Lookups are refused once the unavailable list has been collected, because a lookup
            // can still add names to it.
            if (unavailableFilterConfigsReturned)
            {
                throw new Exception("Unavailable configs were returned already!");
            }

            var combinedPath = filePath;
            if (!string.IsNullOrEmpty(parentPath))
            {
                combinedPath = Path.Combine(parentPath, filePath);
            }

            if (cachedImportSettings.ContainsKey(combinedPath))
            {
                return cachedImportSettings[combinedPath];
            }

            // Passed as the last constructor argument when neither the parent's composite nor the
            // template rules supply a configuration for the embedded file.
            bool ff = false;

            if (!string.IsNullOrEmpty(parentPath))
            {
                //Check if the parent has already been imported and there is something wrong with the embedded config
                if (cachedImportSettings.ContainsKey(parentPath))
                {
                    // Only a cached parent with a composite configuration takes this branch; a
                    // parent cached as null or with a plain configuration falls through to the
                    // template lookup below.
                    if (cachedImportSettings[parentPath]?.FilterConfig is ICompositeConfig)
                    {
                        if (supportedExtensions.Contains(Path.GetExtension(filePath)))
                        {
                            // The filter path has two names: the parent's top-level converter,
                            // then the converter the factory picks for the embedded file.
                            var xPath = new List<string>();
                            xPath.Add((cachedImportSettings[parentPath].FilterConfig as ICompositeConfig).TopLevelConverterName);
                            xPath.Add(DocumentConverterFactory.GetConverter(filePath).FilterName);

                            var c = (cachedImportSettings[parentPath].FilterConfig as ICompositeConfig).GetConfigurationForFilterPath(xPath.ToArray());
                            // With no nested configuration the template rules are tried; only if
                            // they also return null are settings with a null configuration and ff
                            // set returned.
                            if (c == null)
                            {
                                var fromTemplate0 = getImportSettingsFromTemplate(filePath, true);
                                if (fromTemplate0 != null)
                                {
                                    cachedImportSettings.Add(Path.Combine(parentPath, filePath), fromTemplate0);
                                    return fromTemplate0;
                                }

                                ff = true;
                            }

                            // Image, object and auto-picked flags are all false here, in the
                            // argument order used by getImportSettingsFromTemplate.
                            var metaData0 = new ImportMetaData(MetaDataType.None, null);
                            var result0 = new ProjectTemplateDocumentImportSettings(filePath, c, metaData0, false, false, false, ff);
                            cachedImportSettings.Add(Path.Combine(parentPath, filePath), result0);
                            return result0;
                        }
                        else
                        {
                            // For an unsupported embedded extension the composite is never
                            // consulted, only the template rules.
                            var fromTemplate0 = getImportSettingsFromTemplate(filePath, true);
                            if (fromTemplate0 != null)
                            {
                                cachedImportSettings.Add(Path.Combine(parentPath, filePath), fromTemplate0);
                                return fromTemplate0;
                            }

                            ff = true;

                            var metaData0 = new ImportMetaData(MetaDataType.None, null);
                            var result0 = new ProjectTemplateDocumentImportSettings(filePath, null, metaData0, false, false, false, ff);
                            cachedImportSettings.Add(Path.Combine(parentPath, filePath), result0);
                            return result0;
                        }
                    }
                }

                // Parent unknown or not composite: the template result is cached even when it is
                // null.
                var fromTemplate = getImportSettingsFromTemplate(filePath, true);
                cachedImportSettings.Add(Path.Combine(parentPath, filePath), fromTemplate);
                return fromTemplate;
            }

            var result = getImportSettingsFromTemplate(filePath);
            cachedImportSettings.Add(filePath, result);
            return result;
        }

        /// <summary>
        /// Returns null both when no rule matches and when the derived class cannot load the
        /// matched configuration; only the second case records the name, and only once.
        /// </summary>
        private ProjectTemplateDocumentImportSettings getImportSettingsFromTemplate(string filePath, bool isEmbedded = false)
        {
            bool importEmbeddedImages;
            bool importEmbeddedObjects;
            var filterConfigResourceInfo = getFilterConfigResourceInfo(filePath, out importEmbeddedImages, out importEmbeddedObjects);

            if (filterConfigResourceInfo == null)
            {
                return null;
            }

            DocumentConverterConfigurationBase filterConfigUsed = null;
            ImportMetaData metaData = null;
            // An empty ResourceId gives settings with a null configuration and null metadata
            // instead of a failure; the auto-picked XML id is never loaded and only sets the
            // auto-picked flag.
            if (!filterConfigResourceInfo.ResourceId.Equals(Guid.Empty))
            {
                if (!filterConfigResourceInfo.ResourceId.Equals(TemplateFilterConfigResourceInfo.AutoPickedXmlConfigGuid) &&
                    !TryGetFilterConfiguration(filterConfigResourceInfo, out filterConfigUsed, out metaData))
                {
                    if (!unavailableFilterConfigs.Contains(filterConfigResourceInfo.ResourceName))
                    {
                        unavailableFilterConfigs.Add(filterConfigResourceInfo.ResourceName);
                    }
                    return null;
                }
            }

            // Embedded files get false for both embedded-import flags, whatever the rule says.
            var importSettings = new ProjectTemplateDocumentImportSettings(filePath, filterConfigUsed, metaData,
                isEmbedded ? false : importEmbeddedImages,
                isEmbedded ? false : importEmbeddedObjects,
                filterConfigResourceInfo.ResourceId.Equals(TemplateFilterConfigResourceInfo.AutoPickedXmlConfigGuid), false);
            return importSettings;
        }

        /// <summary>
        /// Returns the live list itself and may be called only once.
        /// </summary>
        public List<string> GetUnavailableFilterConfigs()
        {
            if (unavailableFilterConfigsReturned)
            {
                throw new Exception("Unavailable configs were collected already!");
            }
            unavailableFilterConfigsReturned = true;
            return unavailableFilterConfigs;
        }

        /// <summary>
        /// Each rule becomes a case-insensitive regex where '*' matches any run of characters, '?'
        /// matches one character and the rest is literal; for example, '*.docx' becomes ^.*\.docx$.
        /// The regex is tried on the full path, its directory and its file name, so the rule
        /// 'a.docx' matches 'C:\in\a.docx' through the file name. Rules with an empty pattern are
        /// skipped.
        /// </summary>
        private TemplateLightResourceInfo getFilterConfigResourceInfo(string filePath, out bool importEmbeddedImages, out bool importEmbeddedObjects)
        {
            foreach (TemplateFilterConfigResourceInfo templateFilterConfigResourceInfo in filterConfigurations)
            {
                if (!String.IsNullOrEmpty(templateFilterConfigResourceInfo.PathOrFileNameRule))
                {
                    Regex rule = new Regex("^" + Regex.Escape(templateFilterConfigResourceInfo.PathOrFileNameRule).
                        Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
                    string directory = Path.GetDirectoryName(filePath);
                    string fileName = Path.GetFileName(filePath);
                    if (rule.IsMatch(filePath) ||
                        (!String.IsNullOrEmpty(directory) && rule.IsMatch(directory)) ||
                        (!String.IsNullOrEmpty(fileName) && rule.IsMatch(fileName)))
                    {
                        importEmbeddedImages = templateFilterConfigResourceInfo.ImportEmbeddedImages;
                        importEmbeddedObjects = templateFilterConfigResourceInfo.ImportEmbeddedObjects;
                        return templateFilterConfigResourceInfo.FilterConfig;
                    }
                }
            }
            importEmbeddedImages = false;
            importEmbeddedObjects = false;
            return null;
        }

        /// <summary>
        /// Returning false marks the resource unavailable and makes the lookup return null.
        /// </summary>
        protected abstract bool TryGetFilterConfiguration(TemplateLightResourceInfo filterConfigResourceInfo, out DocumentConverterConfigurationBase filterConfig, out ImportMetaData metaData);
    }
}
