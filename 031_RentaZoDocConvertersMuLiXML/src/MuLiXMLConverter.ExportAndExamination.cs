using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.MuLiXML
{
    /// <summary>
    /// Represents the MuLiXML Converter, enabling  rentaZo to import and export XML documents.
    /// </summary>
    public partial class MuLiXMLConverter : ParagraphBasedConverterBase, IDocumentExaminer
    {
        /// <summary>
        /// Constant which is true since MuLiXML is a bilingual format.
        /// </summary>
        public const bool IsBilingualConst = true;

        /// <summary>
        /// Constant which is true since MuLiXML is a multilingual format.
        /// </summary>
        public const bool IsMultilingualConst = true;

        /// <summary>
        /// The filter name and extensions inside the Document Converter configuration window when browsing files.
        /// </summary>
        public const string ExtensionDescriptionConst = "Multilingual XML files (*.mulix)";

        public const string SkeletonLabelValue = "MMQLABEL";

        /// <summary>
        /// Determines whether the filter is bilingual.
        /// </summary>
        public override bool IsBilingual
        {
            get
            {
                return IsBilingualConst;
            }
        }

        /// <summary>
        /// Determines whether the filter is multilingual.
        /// </summary>
        public override bool IsMultilingual
        {
            get
            {
                return IsMultilingualConst;
            }
        }

        /// <summary>
        /// The filter name and file extensions that are displayed inside the configuration window.
        /// </summary>
        public override string ExtensionDescriptionRaw { get { return ExtensionDescriptionConst; } }

        public const string DefaultNSAttributeName = "xmlnsRentaZoDoesNotAllowDefaultNamespace28374s";

        /// <summary>
        /// Without reimport info every possible target language is returned. Otherwise a language
        /// is kept only if its stored skeleton configuration has a content rule for it or any
        /// in-place rule, and unusable languages make the whole call throw.
        /// </summary>
        private static List<string> createTargetLanguages(ImportTask input)
        {
            if (input.ImportOptions.ReimportOptions == null || input.ImportOptions.ReimportOptions.DocumentReimportInfo == null ||
                input.ImportOptions.ReimportOptions.DocumentReimportInfo.Count == 0)
                return input.ImportOptions.PossibleTargetLangs.ToList();

            List<string> returnVal = new List<string>();

            List<string> forbiddenLangCods = new List<string>();

            bool emptyConfigFound = false;
            foreach (DocumentReimportInfo dri in input.ImportOptions.ReimportOptions.DocumentReimportInfo)
            {
                // Reimport entries for languages that this import does not offer are ignored, so
                // they can be neither allowed nor forbidden.
                if (!input.ImportOptions.PossibleTargetLangs.Contains(dri.TargetLang)) continue;

                ImportMetaData imd = ImportMetaData.LoadImportMetaData(dri.SkeletonPath, true);
                // A skeleton whose metadata cannot be loaded is skipped without raising any error.
                if (imd == null) continue;

                MuLiXMLConfig config = null;
                // For a chained configuration only the first filter counts; if that is not MuLiXML
                // the entry is skipped without setting emptyConfigFound.
                if (imd.CorrespondingConfiguration is IChainedConfig)
                {
                    DocumentConverterConfigurationBase lastEntry = (imd.CorrespondingConfiguration as IChainedConfig).GetFirstFilterConfiguration();
                    if (!(lastEntry is MuLiXMLConfig))
                        continue;
                    config = lastEntry as MuLiXMLConfig;
                }
                else
                {
                    if (!(imd.CorrespondingConfiguration is MuLiXMLConfig))
                    {
                        emptyConfigFound = true;
                        continue;
                    }
                    config = imd.CorrespondingConfiguration as MuLiXMLConfig;
                }
                // One in-place rule allows every language. A language listed twice is added to
                // returnVal once, but may appear twice in the forbidden list.
                if (config.ImportRules.Any(r => (r.ContentXPath != null && r.RentaZoLanguageCode == dri.TargetLang) || r.InPlaceTranslation))
                {
                    if (!returnVal.Contains(dri.TargetLang))
                        returnVal.Add(dri.TargetLang);
                }
                else
                    forbiddenLangCods.Add(dri.TargetLang);
            }

            if (forbiddenLangCods.Count == 0)
                forbiddenLangCods = returnVal.Except(input.ImportOptions.PossibleTargetLangs).ToList();

            // The filter mismatch error wins only when no language was allowed at all. A single
            // forbidden language still fails the call even when other languages were allowed.
            if (!returnVal.Any() && emptyConfigFound)
                throw new Exception(String.Format(RentaZoResourceManager.Instance.GetString("Project.Reimport.NoMatchForDocumentByFilter"), input.ImportOptions.DocumentName));

            if (forbiddenLangCods.Count > 0)
                throw new Exception(String.Format(RentaZoResourceManager.Instance.GetString("Project.Reimport.NoMatchForDocumentInConfig"), String.Join(", ", forbiddenLangCods)));

            return returnVal;
        }

        /// <summary>
        /// Exports a translated document after translating it in rentaZo.
        /// </summary>
        /// <param name="sections">A list of translatable texts that need to be exported.</param>
        /// <param name="docExportInfo">Export information containing source location of the original file and destination folder for the translated file.</param>
        /// <param name="config">Configuration state based on which the XML export needs to be performed.</param>
        public override void ExportDocument(
            List<TranslatableSection> sections,
            ParagraphBasedDocumentExportInfo docExportInfo,
            ParagraphBasedConverterConfigBase config)
        {
            // A configuration of another filter makes this cast throw an InvalidCastException
            // before any file is written.
            MuLiXMLConfig muLiXMLConfig = (MuLiXMLConfig)config;
            BasicDotNetExport.ExportDocument(sections, docExportInfo, muLiXMLConfig);
        }

        /// <summary>
        /// Retrieves a simple description of the document filter.
        /// </summary>
        /// <returns>The name of the filter.</returns>
        public override string ToString()
        {
            return "Multilingual XML filter";
        }

        /// <summary>
        /// Defines whether the configuration which is currently loaded
        /// is a configuration of MuLiXML or not.
        /// </summary>
        /// <param name="configuration">The filter configuration.</param>
        /// <returns>True if the filter configuration is a configuration of MuLiXML, false otherwise.</returns>
        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is MuLiXMLConfig;
        }

        /// <summary>
        /// Returns the default filter-specific configuration for a XML document
        /// whose filename is <param name="fileName"></param> or whose
        /// filenames are <param name="fileNames"></param>.
        /// </summary>
        /// <param name="fileName">Current XML file name for which the configuration is needed, if any.</param>
        /// <param name="fileNames">Multiple XML file names for which the configuration is needed, if any.</param>
        /// <returns>XML-specific configuration.</returns>
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(
            string fileName = null,
            string[] fileNames = null)
        {
            return new MuLiXMLConfig(fileName, fileNames);
        }

        /// <summary>
        /// The file is passed on as one task; it is split by language only after the user has
        /// configured it.
        /// </summary>
        public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return new List<ImportTask>() { input };
        }

        /// <summary>
        /// Builds one import task per target language, all sharing one group id and one common
        /// storage. A configuration that is not MuLiXML, or whose chain does not start with
        /// MuLiXML, throws an InvalidCastException.
        /// </summary>
        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            MuLiXMLConfig config = null;
            if (input.ImportOptions.ImportConfig is IChainedConfig)
            {
                DocumentConverterConfigurationBase lastEntry = (input.ImportOptions.ImportConfig as IChainedConfig).GetFirstFilterConfiguration();
                config = (MuLiXMLConfig)lastEntry;
            }
            else
                config = (MuLiXMLConfig)input.ImportOptions.ImportConfig;

            List<string> sourceLangCodes = config.LanguageCodes;
            
            // "InPlaceTranslation" among the language codes lets any source language through.
            if (!sourceLangCodes.Contains(input.SourceLangCode) && !sourceLangCodes.Contains("InPlaceTranslation"))
                return signalMissingRule(input, progress);
            
            // Targets are the configured codes that were also requested. If none match and
            // in-place translation is configured, all requested targets are used instead.
            List<string> targetLangCodes = sourceLangCodes.Intersect(input.ImportOptions.TargetLangCodes).ToList();
            if (targetLangCodes.Count() == 0)
            {
                if (sourceLangCodes.Contains("InPlaceTranslation"))
                    targetLangCodes.AddRange(input.ImportOptions.TargetLangCodes);
                else
                    return signalMissingRule(input, progress);
            }

            // All tasks from this file share this id so that they stay grouped as one multilingual
            // document.
            Guid multiDocGroupId = Guid.NewGuid();

            // The narrowed list is set on the input before the reimport check and before cloning,
            // so every clone starts from it.
            input.ImportOptions.SetTargetLanguages(new System.Collections.ObjectModel.ReadOnlyCollection<string>(targetLangCodes.ToArray()), targetLangCodes.ToList());

            List<string> tlc = createTargetLanguages(input);

            CommonStorage importStorage = new CommonStorage();
            var resultList = tlc.Select(langCode =>
            {
                // Each task gets its own cloned configuration, so setting CurrentTargetLanguage on
                // one never changes another. The import metadata and the storage are shared, not
                // cloned.
                ImportTask neocom = input.CloneForTaskReproduction();
                neocom.ImportOptions.SetTargetLanguages(new System.Collections.ObjectModel.ReadOnlyCollection<string>(new string[] { langCode }), new List<string>() { langCode });
                neocom.ImportOptions.SetImportConfigAndMetaData(input.ImportOptions.ImportConfig.Clone(), input.ImportOptions.ImportMetaData, true);

                if (input.ImportOptions.ImportConfig is IChainedConfig)
                    ((MuLiXMLConfig)((IChainedConfig)neocom.ImportOptions.ImportConfig).GetFirstFilterConfiguration()).CurrentTargetLanguage = langCode;
                else
                    ((MuLiXMLConfig)neocom.ImportOptions.ImportConfig).CurrentTargetLanguage = langCode;

                neocom.MultiDocGroupId = multiDocGroupId;
                neocom.LangIndependentGroupId = input.LangIndependentGroupId;
                neocom.CommonStorageFolder = importStorage;
                return neocom;
            }).ToList();
            return resultList;
        }

        /// <summary>
        /// The input is still returned, marked to skip, so the caller sees the file as skipped
        /// rather than dropped.
        /// </summary>
        private List<ImportTask> signalMissingRule(ImportTask input, IProgressContext progress)
        {
            string err = RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.Import.RuleMissing.Error");
            progress.LogError(err);
            input.ImportOptions.Skip = true;
            return new List<ImportTask>() { input };
        }

        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return new List<string>();
        }

        /// <summary>
        /// True when ExamineAfterUserConfigurations finds no target language: no configured language code
        /// is requested and in-place translation is not configured.
        /// </summary>
        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
        {
            MuLiXMLConfig config = (MuLiXMLConfig)(input.ImportOptions.ImportConfig is IChainedConfig chained ? chained.GetFirstFilterConfiguration() : input.ImportOptions.ImportConfig);
            return !config.LanguageCodes.Contains("InPlaceTranslation") && !config.LanguageCodes.Intersect(input.ImportOptions.TargetLangCodes).Any();
        }
    }
}
