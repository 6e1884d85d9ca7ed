/*
 * Handles import, export and task planning for delimited text and Excel files whose columns hold
 * several languages. ImportDocument checks the configuration's column mapping, the source language
 * and the overlap of target languages, then hands the work to ExcelImport or CsvImport.
 * ExportDocument picks CsvExport or ExcelExport from the same IsExcel flag. After the user has
 * configured the columns, ExamineAfterUserConfigurations splits one import task into one task per
 * target language. Each of these tasks gets a cloned configuration with its own
 * SelectedTargetLanguage, and all of them share one CommonStorage. When reimporting,
 * createTargetLanguages takes these languages from the metadata of earlier imports and throws when
 * that metadata does not fit.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;
using RentaZo.Languages;
using System.Security;
using System.Collections.ObjectModel;
using RentaZo.CoreStructures;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;

namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// Converter for multilingual delimited text files (csv, tsv, txt) and Excel workbooks.
    /// Validates the column mapping of the configuration, creates one import task per target language,
    /// and hands import and export over to the text or Excel specific classes.
    /// </summary>
    public class MuLiDelimitedConverter :
        ParagraphBasedConverterBase,
        IDocumentExaminer
    {

        #region Constants
        public const Boolean IsBilingualConst = true;
        public const Boolean IsMultilingualConst = true;
        public const String ExtensionDescriptionConst = "Multilingual delimited text files (*.csv, *.tsv, *.txt, *.xls, *.xlsx, *.xlsm)";
        public const String RprTagName = "rpr";
        public const String IdAttributeName = "id";

        #endregion

        #region ParagraphBasedConverterBase abstract method implementations

        public override Boolean IsBilingual { get { return IsBilingualConst; } }

        public override Boolean IsMultilingual { get { return IsMultilingualConst; } }

        public override String ExtensionDescriptionRaw
        { 
              get { return ExtensionDescriptionConst; }
        }

        public override ParagraphBasedImportResult ImportDocument(

            ParagraphBasedImportOptions pbio,
            ParagraphBasedConverterConfigBase documentConverterConfigurationBase
            )
        {
            // The cast throws InvalidCastException for any other configuration type;
            // IsMyConfiguration is the matching type test.
            var config = (MuLiDelimitedConfig)documentConverterConfigurationBase;
            string error;
            // A failed mapping validation stops the import, with the validator's message as the
            // exception text.
            if (!config.ColMappings.ValidateMappingAfterConfigurations(out error))
            {
                throw new Exception(error);
            }
            
            
            // Simple bilingual configurations skip this check. Otherwise only major languages are
            // compared, so the configured major language must equal the one derived from the
            // requested source code.
            if (!config.IsSimpleBilingual && config.MajorLanguage != Language.GetMajorLang(pbio.SourceLangCode))
            {
                    throw new Exception(
                        RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Import.MismatchingSourceLanguage.Error"));
            }
            // When the options do not forbid breaking whitespace, line-break segmentation and
            // inline tags on line breaks are switched off. The change is made on the config object
            // that the importers then receive, so it also stays on the caller's configuration.
            if (!pbio.MustNotEmitBreakingWS)
            {
                config.ShouldSegmentOnLineBreak = false;
                config.IncludeInlineTagOnLineBreak = false;
            }
            string[] targetlangCodesInConfig = config.ColMappings.ConfiguredTargetLangCodes;
            // If any sheet maps in-place translation columns, the import goes on even when no
            // configured target language was requested.
            bool anyInPlaceTranslation = config.ColMappings.SheetMapping.Any(m => m.GetInPlaceTranslationColumnHeaders().Any());
            // Example: configured {de, fr, it} and requested {de, fr, es} give {de, fr}. An empty
            // result with no in-place columns throws the invalid-configuration error.
            List<string> matchingTargetLangCodes =
                targetlangCodesInConfig.Intersect(pbio.TargetLangCodes).ToList();
            if (matchingTargetLangCodes.Count == 0 && !anyInPlaceTranslation)
            {
                    throw new Exception(
                        RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Import.InvalidConfiguration.Error"));
            }
            if (config.IsExcel)
            {
                ExcelImport excelImport = new ExcelImport();
                return excelImport.ImportDocument(pbio, config);
            }
            else
            {
                CsvImport textImport = new CsvImport();
                return textImport.ImportDocument(pbio, config);
            }
        }

        

        public override void ExportDocument(
            List<TranslatableSection> sections, 
            ParagraphBasedDocumentExportInfo docExportInfo, 
            ParagraphBasedConverterConfigBase config
            )
        {
            MuLiDelimitedConfig muLiConfig = (MuLiDelimitedConfig)config;
            // Both export paths are static calls that get the cast config, so the export follows
            // the same IsExcel flag as the import.
            if (muLiConfig.IsExcel)
            {
                ExcelExport.ExportDocument(sections, docExportInfo, muLiConfig);
            }
            else
            {
                CsvExport.ExportDocument(sections, docExportInfo, muLiConfig);
            }
        }

        /// <summary>
        /// Only the primary file name reaches the new config; additional file names are ignored.
        /// </summary>
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new MuLiDelimitedConfig(primaryFileName);
        }

        public override String ToString()
        {
            return "Multilingual delimited text filter";
        }



        #endregion


        #region IMatchableDocConverter methods

        

        /// <summary>
        /// A pure type test; the casts in ImportDocument and ExportDocument throw for any config
        /// that fails it.
        /// </summary>
        public override Boolean IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is MuLiDelimitedConfig;
        }

        #endregion
        #region IDocumentExaminer methods


        public List<ImportTask> ExamineFile(
            ImportTask input,
            IProgressContext progress,
            Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod
        )
        {
            // No splitting happens before configuration: the input task comes back as the only
            // element.
            return new List<ImportTask> { input };
        }

        public List<ImportTask> ExamineAfterUserConfigurations(
            ImportTask input,
            IProgressContext progress,
            Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod
        )
        {


            // The converter's config may sit inside a chain, in which case its first filter
            // configuration is used; either cast throws if that is not a MuLiDelimitedConfig.
            MuLiDelimitedConfig cfg;
            if (input.ImportOptions.ImportConfig is IChainedConfig)
            {
                cfg =
                (MuLiDelimitedConfig)
                    ((input.ImportOptions.ImportConfig as IChainedConfig).GetFirstFilterConfiguration());
            }
            else
            {
                cfg = (MuLiDelimitedConfig)input.ImportOptions.ImportConfig;
            }
            
            // On a major-language mismatch the task is returned unsplit; ImportDocument raises an
            // exception for the same condition.
            if (!cfg.IsSimpleBilingual && cfg.MajorLanguage != Language.GetMajorLang(input.SourceLangCode))
            {
                return new List<ImportTask> { input };
            }
            if (cfg.IsSimpleBilingual)
            {
                return createBilingualImportTasks(input);
            }
            // Same intersection test as in ImportDocument; an empty overlap without in-place
            // columns leaves the task unsplit.
            string[] targetlangCodesInConfig = cfg.ColMappings.ConfiguredTargetLangCodes;
            bool anyInPlaceTranslation = cfg.ColMappings.SheetMapping.Any(m => m.GetInPlaceTranslationColumnHeaders().Any());
            IEnumerable<string> matchingTargetLangCodes =
                targetlangCodesInConfig.Intersect(input.ImportOptions.TargetLangCodes);
            if (matchingTargetLangCodes.Count() == 0 && !anyInPlaceTranslation)
            {
                return new List<ImportTask> { input };
            }

            //One Document multiple tasks setup
            Guid multiDocGroupId = Guid.NewGuid();
            // The input's target list becomes every requested language when in-place columns
            // exist, otherwise just the matching ones; the second argument is always the matching
            // list.
            input.ImportOptions.SetTargetLanguages(
                new ReadOnlyCollection<string>(
                    anyInPlaceTranslation ? input.ImportOptions.TargetLangCodes.ToArray() : matchingTargetLangCodes.ToArray()
                    ), matchingTargetLangCodes.ToList());

            // One storage object is given, through CommonStorageFolder, to every task created from
            // this input.
            CommonStorage xlsCsvConversionStorage = new CommonStorage();

            // The language list comes from PossibleTargetLangs, or from earlier imports when
            // reimporting, and gives one task per entry.
            List<string> targetLands = createTargetLanguages(input);
            // True only when some sheet has in-place translation columns and no sheet has ordinary
            // translation columns.
            bool onlyInPlaceTranslationInConfig = anyInPlaceTranslation && !cfg.ColMappings.SheetMapping.Any(m => m.GetTranslationColumnHeaders().Any());
            return targetLands.Select(
                langCode =>
                {
                    // Each task gets its own Clone of the configuration, so setting
                    // SelectedTargetLanguage on one task does not touch the others' config
                    // objects.
                    var outputTask = input.CloneForTaskReproduction();
                    outputTask.ImportOptions.SetTargetLanguages(new ReadOnlyCollection<string>(new List<string> { langCode }), new List<string> { langCode });
                    outputTask.ImportOptions.SetImportConfigAndMetaData(
                        input.ImportOptions.ImportConfig.Clone(),
                        input.ImportOptions.ImportMetaData,
                        silent: true);
                    // The chained test is made on the input's config, while the language is
                    // written to the clone's first filter configuration.
                    if (input.ImportOptions.ImportConfig is IChainedConfig)
                    {
                        ((MuLiDelimitedConfig)((IChainedConfig)outputTask.ImportOptions.ImportConfig).GetFirstFilterConfiguration())
                            .SelectedTargetLanguage = langCode;
                    }
                    else
                    {
                        ((MuLiDelimitedConfig)outputTask.ImportOptions.ImportConfig).SelectedTargetLanguage = langCode;
                    }
                    // With only in-place columns every language task is its own group. Otherwise
                    // all tasks share multiDocGroupId as parts of one document.
                    if (onlyInPlaceTranslationInConfig)
                    {
                        outputTask.MultiDocGroupId = Guid.NewGuid();
                    }
                    else
                    {
                        outputTask.MultiDocGroupId = multiDocGroupId;
                    }

                    outputTask.LangIndependentGroupId = input.LangIndependentGroupId;
                    outputTask.CommonStorageFolder = xlsCsvConversionStorage;
                    return outputTask;
                }).ToList();
        }

        /// <summary>
        /// Used for simple bilingual configs: one task per requested target language, each with a
        /// cloned config whose column mapping is rebuilt for that language from
        /// BilingualConfigurationOptions. Every task gets a fresh MultiDocGroupId and all share one
        /// CommonStorage. An empty TargetLangCodes gives an empty list.
        /// </summary>
        private List<ImportTask> createBilingualImportTasks(ImportTask input)
        {
            List<ImportTask> outputTasks = new List<ImportTask>();
            CommonStorage xlsCsvConversionStorage = new CommonStorage();
            foreach (string targetLang in input.ImportOptions.TargetLangCodes)
            {
                var outputTask = input.CloneForTaskReproduction();
                outputTask.ImportOptions.SetTargetLanguages(new ReadOnlyCollection<string>(new string[] { targetLang }), new List<string>() { targetLang });
                // Here the clone is assigned directly, not through SetImportConfigAndMetaData as
                // in the multilingual path.
                outputTask.ImportOptions.ImportConfig = input.ImportOptions.ImportConfig.Clone();
                MuLiDelimitedConfig outputTaskConfig;
                if (input.ImportOptions.ImportConfig is IChainedConfig)
                {
                    outputTaskConfig =
                        (MuLiDelimitedConfig)
                            (((IChainedConfig)outputTask.ImportOptions.ImportConfig).GetFirstFilterConfiguration());
                }
                else
                {
                    outputTaskConfig =
                        (MuLiDelimitedConfig)
                            outputTask.ImportOptions.ImportConfig;
                }
                outputTaskConfig.SelectedTargetLanguage = targetLang;
                // The column mapping is replaced after SelectedTargetLanguage is set, so each task
                // maps only its own language.
                outputTaskConfig.ColMappings = outputTaskConfig.BilingualConfigurationOptions.Convert2ColumnMapping(targetLang);
                outputTask.MultiDocGroupId = Guid.NewGuid();
                outputTask.LangIndependentGroupId = input.LangIndependentGroupId;
                outputTask.CommonStorageFolder = xlsCsvConversionStorage;
                outputTasks.Add(outputTask);
            }
            return outputTasks;
        }

        /// <summary>
        /// This format reports no embedded files.
        /// </summary>
        public List<String> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return new List<String>();
        }

        #endregion

        /// <summary>
        /// Repeats the split test of ExamineAfterUserConfigurations without its simple-bilingual
        /// and source-language checks. It returns true when no configured target language was
        /// requested and no sheet has in-place columns.
        /// </summary>
        public Boolean ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(
            ImportTask input)
        {
            MuLiDelimitedConfig cfg;
            if (input.ImportOptions.ImportConfig is IChainedConfig)
            {
                cfg =
                (MuLiDelimitedConfig)
                    ((input.ImportOptions.ImportConfig as IChainedConfig).GetFirstFilterConfiguration());
            }
            else
            {
                cfg = (MuLiDelimitedConfig)input.ImportOptions.ImportConfig;
            }
            string[] targetlangCodesInConfig = cfg.ColMappings.ConfiguredTargetLangCodes;
            bool anyInPlaceTranslation = cfg.ColMappings.SheetMapping.Any(m => m.GetInPlaceTranslationColumnHeaders().Any());
            IEnumerable<string> matchingTargetLangCodes =
                targetlangCodesInConfig.Intersect(input.ImportOptions.TargetLangCodes);
            var value = matchingTargetLangCodes.Count() == 0 && !anyInPlaceTranslation;
            return value;
        }

        /// <summary>
        /// With no reimport info this returns PossibleTargetLangs. Otherwise it keeps each possible
        /// language whose earlier import configuration has a fitting column, listed once each, and
        /// throws when some entry cannot be matched.
        /// </summary>
        private static List<string> createTargetLanguages(ImportTask input)
        {
            if (input.ImportOptions.ReimportOptions == null || input.ImportOptions.ReimportOptions.DocumentReimportInfo == null ||
               input.ImportOptions.ReimportOptions.DocumentReimportInfo.Count == 0)
            {
                return input.ImportOptions.PossibleTargetLangs.ToList();
            }

            var reimporLanguages = new List<string>();
            var badReimporMetadata = new List<string>();
            var anyBadConfig = false;
            foreach (var dri in input.ImportOptions.ReimportOptions.DocumentReimportInfo)
            {
                // Reimport entries for languages outside PossibleTargetLangs are ignored, and so
                // are entries whose skeleton yields no metadata.
                if (input.ImportOptions.PossibleTargetLangs.Contains(dri.TargetLang))
                {
                    ImportMetaData oldMetaData = ImportMetaData.LoadImportMetaData(dri.SkeletonPath, true);
                    if (oldMetaData != null)
                    {
                        MuLiDelimitedConfig oldConfig = null;

                        if (oldMetaData.CorrespondingConfiguration is IChainedConfig)
                        {
                            DocumentConverterConfigurationBase config =
                                (oldMetaData.CorrespondingConfiguration as IChainedConfig).GetFirstFilterConfiguration();
                            // A chain whose first filter belongs to another converter is skipped
                            // without setting anyBadConfig.
                            if (!(config is MuLiDelimitedConfig))
                            {
                                continue;
                            }
                            oldConfig = config as MuLiDelimitedConfig;
                        }
                        else
                        {
                            // A non-chained configuration of another type is skipped but marked
                            // with anyBadConfig, which can trigger the filter error below.
                            if (!(oldMetaData.CorrespondingConfiguration is MuLiDelimitedConfig))
                            {
                                anyBadConfig = true;
                                continue;
                            }
                            oldConfig = oldMetaData.CorrespondingConfiguration as MuLiDelimitedConfig;
                        }

                        // An earlier config fits this language when some mapping has an in-place
                        // translation column for exactly dri.TargetLang, or has any secondary
                        // source column. Example: an old config with an in-place column for fr
                        // only and no secondary source puts a de reimport into badReimporMetadata.
                        if (oldConfig.ColMappings.Any(m => m.GetColumnMeaningInfos(i => i.Value.MeaningRaw == (int)MuLiDelimitedConfig.MeaningEnum.InPlaceTranslation && i.Value.Lang.LangCode == dri.TargetLang).Any()) ||
                            oldConfig.ColMappings.Any(m => m.GetColumnMeaningInfos(i => i.Value.MeaningRaw == (int)MuLiDelimitedConfig.MeaningEnum.SecondarySource).Any()))
                        {
                            if (!reimporLanguages.Contains(dri.TargetLang))
                            {
                                reimporLanguages.Add(dri.TargetLang);
                            }
                        }
                        else
                        {
                            badReimporMetadata.Add(dri.TargetLang);
                        }
                    }
                }
            }
            if (badReimporMetadata.Count == 0)
            {
                badReimporMetadata = reimporLanguages.Except(input.ImportOptions.PossibleTargetLangs).ToList();
            }
            // No fitting language plus at least one foreign configuration raises the error that
            // names the document.
            if (!reimporLanguages.Any() & anyBadConfig)
            {
                throw new Exception(
                    string.Format(RentaZoResourceManager.Instance.GetString("Project.Reimport.NoMatchForDocumentByFilter"), input.ImportOptions.DocumentName));
            }
            // Any unfitting language raises the error that lists all of them, comma-separated.
            if (badReimporMetadata.Any())
            {
                throw new Exception(
                    string.Format(RentaZoResourceManager.Instance.GetString("Project.Reimport.NoMatchForDocumentInConfig"), string.Join(", ", badReimporMetadata)));
            }
            return reimporLanguages;
        }
    }
}
