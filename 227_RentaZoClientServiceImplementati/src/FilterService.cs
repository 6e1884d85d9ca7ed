/*
 * Imports a source file into one XLIFF document per target language and exports such an XLIFF
 * document back to the original format. The scripting entry points wrap the typed methods so
 * callers get a RetVal. Import checks its arguments, builds converter options and segmentation
 * rules and runs an import worker. It then builds a translation document per target language, all
 * sharing one GUID, and writes each to its target file. Segmentation rules come from the caller's
 * string for the source language or from a default registry loaded once by the static constructor,
 * and export rejects rows with mismatched structural tag counts before running an export worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.SegmentationRules;
using System.IO;
using Bridarix.Utils;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;

namespace RentaZo.ClientService.Implementation
{
    /// <summary>
    /// implementation of filter advanced service
    /// </summary>
    class FilterService : IFilterServiceScripting, IFilterService
    {
        #region scripting

        RetVal IFilterServiceScripting.ImportDocument(string sourceFileName, object[] targetItems, ImportOptions importOptions)
        {
            // The wrapper runs the typed method and turns its outcome into the returned RetVal.
            return Helper.ExecRetValWrap(() =>
            {
                ImportDocument(sourceFileName,
                    Helper.ConvertArrayToType<ImportTargetItem>(targetItems, "targetItems", false),
                    importOptions);
            });
        }


        RetVal IFilterServiceScripting.ExportDocument(string xliffFileName, string targetFileName)
        {
            return Helper.ExecRetValWrap(() =>
            {
                ExportDocument(xliffFileName, targetFileName);
            });
        }

        #endregion

        /// <summary>
        /// Shared by all instances. It is filled once with the default segmentation rules and read
        /// by loadSegmentationRulesData when no custom rules are given.
        /// </summary>
        static ResourceRegistry DefaultSegRulesRegistry;

        static FilterService()
        {
            var hdl = new SegmentationResourceHandler();
            DefaultSegRulesRegistry = new ResourceRegistry("SegRules");
            hdl.LoadDefaultResources(DefaultSegRulesRegistry);
        }

        #region IFilterService Members

        public void ImportDocument(string sourceFileFullPath, ImportTargetItem[] targetItems, ImportOptions importOptions)
        {

            //check arguments
            if (string.IsNullOrEmpty(sourceFileFullPath)) throw new ArgumentNullException("sourceFileFullPath");
            if (importOptions == null)  throw new ArgumentNullException("importOptions");
            if (targetItems == null) throw new ArgumentNullException("targetItems");
            // All inputs are checked before any conversion work starts, so bad arguments never
            // leave a partial import.
            if (targetItems.Length == 0) throw new ArgumentException("targetItems is empty");
            if(!File.Exists(sourceFileFullPath)) throw new FileNotFoundException("Specified source file not found.", sourceFileFullPath);
            if(string.IsNullOrEmpty(importOptions.SourceLangCode)) throw new ArgumentNullException("Import source language code not specified.");

            // Every target item needs both a language and an output file.
            foreach (var item in targetItems)
            {
                if (string.IsNullOrEmpty(item.TargetLangCode))
                    throw new ArgumentException("Import target language code not specified.");

                if (string.IsNullOrEmpty(item.TargetFileName))
                    throw new ArgumentException("Import target xliff file not specified.");               
            }


            // The task owns the imported content and storage folders; the using block disposes it
            // only after every target file is written.
            using (var impTask = this.importDocument(targetItems, sourceFileFullPath, importOptions))
            {
                if (impTask.Status != ImportTask.ImportStatus.Successful)
                {
                    // The stored import error is rethrown as is when present.
                    if (impTask.ImportError != null)
                        throw impTask.ImportError;
                    else
                        throw new Exception("Failed to import document.");
                }

                // One GUID covers the whole import, so every target-language document exported
                // from it carries the same document GUID.
                var docGuid = Guid.NewGuid();

                foreach (var item in targetItems)
                {
                    // Document info is built per target language from the same imported content.
                    DocumentInfo docInfo = DocumentService.GetDocInfo(impTask, item.TargetLangCode, docGuid);
                    TranslationDocument doc = new TranslationDocument(importOptions.SourceLangCode,
                        new RentaZo.Translation.TranslationDocumentCore(docInfo, impTask.Content.RowsAsReadOnly(), null),
                        impTask.TagDefinition, impTask.DocumentLQAModel,
                        impTask.StorageFolder, impTask.PreviewStorageFolder, null);

                    DocumentService.ExportToMqXliff(doc, item.TargetFileName);
                }
            }
        }

        

        private ImportTask importDocument(ImportTargetItem[] targetItems, string sourceFile, ImportOptions importOptions)
        {
            // set up the conversion task
            IEnumerable<string> trgtLangCodes = targetItems.Select(item => item.TargetLangCode);
            // The output languages passed to the converter are the target items' codes, in order.
            RentaZo.DocConverterFramework.Sdk.ImportOptions impOptions = new RentaZo.DocConverterFramework.Sdk.ImportOptions(sourceFile,
                Path.GetFileName(sourceFile),
                trgtLangCodes, null);

            impOptions.CreatePreview = importOptions.CreatePreview;
            // Embedded images and objects are never imported, whatever the options say.
            impOptions.ImportEmbeddedImages = false;
            impOptions.ImportEmbeddedObjects = false;

            // Without a filter configuration, the converter is chosen from the file path and its
            // default configuration is used. A path it cannot recognize stops the import.
            if (string.IsNullOrEmpty(importOptions.FilterConfig))
            {
                IDocumentConverter converter = DocumentConverterFactory.GetConverter(impOptions.OriginalPath);
                if (converter == null)
                    throw new ApplicationException("Document format not recognized, specify filter configuration for import.");

                // When the file exists, its default configuration is derived with the path;
                // otherwise it is derived without.
                if (File.Exists(impOptions.OriginalPath))
                {
                    impOptions.SetImportConfigAndMetaData(
                        converter.GetDefaultConfiguration(impOptions.OriginalPath, null),
                        new RentaZo.DocConverterFramework.Sdk.ImportMetaData(RentaZo.DocConverterFramework.Sdk.MetaDataType.Default), true);
                }
                else
                    impOptions.SetImportConfigAndMetaData(
                        converter.GetDefaultConfiguration(null, null),
                        new RentaZo.DocConverterFramework.Sdk.ImportMetaData(RentaZo.DocConverterFramework.Sdk.MetaDataType.Default), true);
            }
            else
            {
                // A given filter configuration is first stripped of its resource header, then
                // parsed and marked as stored metadata.
                impOptions.SetImportConfigAndMetaData(
                    DocumentConverterFactory.GetConverterConfigFromXmlText(loadFilterConfigString(importOptions.FilterConfig), null),
                    new RentaZo.DocConverterFramework.Sdk.ImportMetaData(RentaZo.DocConverterFramework.Sdk.MetaDataType.Stored), true);
            }

            ImportTask impTask = new ImportTask(importOptions.SourceLangCode, impOptions);
            // On any failure the task is disposed before the exception is rethrown; on success,
            // ownership passes to the caller.
            try
            {
                var segRuleDict = GetSegRuleDictionary(targetItems, importOptions);

                // set up the import worker
                ImportWorker impWorker = new ImportWorker(segRuleDict, new[] { impTask });

                //do the import
                IProgressContext progress = new JobInfo("RentaZo.ClientService.ImplementationFilter.Service.Import");
                // The progress context gets a fixed job name; the outcome is read afterwards from
                // the task's status.
                impWorker.DoImport(progress);
            }
            catch
            {
                impTask.Dispose();
                throw;
            }

            return impTask;
        }

        private Dictionary<string, ISegmentMatcher> GetSegRuleDictionary(ImportTargetItem[] targetItems, ImportOptions importOptions)
        {
            Dictionary<string, ISegmentMatcher> dict = new Dictionary<string, ISegmentMatcher>();

            // Source rules are loaded once and shared by every target; a custom rules string
            // applies to the source language only.
            var sourceRuleData = loadSegmentationRulesData(importOptions.SourceLangCode, importOptions.SourceSegmentationRules);
            foreach (var item in targetItems)
            {
                var segHdl = new SegmentationHandler();
                segHdl.SourceSegmentationLanguage = new RentaZo.Languages.Language(importOptions.SourceLangCode);
                segHdl.TargetSegmentationLanguage = new RentaZo.Languages.Language(item.TargetLangCode);

                // Target rules always come from the defaults for that language.
                var targetRuleData = loadSegmentationRulesData(item.TargetLangCode);
                segHdl.SetSegmentationRuleData(sourceRuleData, targetRuleData);

                // Keyed by target language code; a duplicate code among the target items makes Add
                // throw an ArgumentException.
                dict.Add(item.TargetLangCode, segHdl);
            }

            return dict;
        }

        private SegmentationRulesData loadSegmentationRulesData(string langCode, string segRuleStr = null)
        {
            var hdl = new SegmentationResourceHandler();

            if (!string.IsNullOrEmpty(segRuleStr))
            {
                // The string is written as UTF-8 into memory and rewound so the resource manager
                // can move past its header before the rules are parsed.
                using (MemoryStream m = new MemoryStream())
                using (StreamWriter w = new StreamWriter(m, Encoding.UTF8))
                {
                    w.Write(segRuleStr);
                    w.Flush();
                    m.Position = 0;
                    ResourceManager.Instance.SetPositionAfterHeaderInStream(m, false);

                    return (SegmentationRulesData)hdl.LoadDataContent(m, null);
                }
            }

            // Otherwise the first default entry whose language code equals langCode exactly is
            // used; each entry is treated as language-tagged.
            var infos = DefaultSegRulesRegistry.GetResourceInfos();

            var reqLang = infos.FirstOrDefault(resInfo => ((ResourceInfoWithLang)resInfo).LanguageCode == langCode);
            // With no exact match, the import stops with an exception naming the language.
            if (reqLang == null) throw new Exception(string.Format("No default segmentation rule available for language {0}.", langCode));

            using (Stream s = SafeSaveLoadFileStream.CreateForReading(reqLang.Path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return (SegmentationRulesData)hdl.LoadDataContent(s, reqLang);
            }
        }

        private string loadFilterConfigString(string fcStr)
        {
            // A null configuration stays null. Otherwise the header is skipped the same way as for
            // segmentation rules, and the rest is returned as text.
            if (fcStr == null) return null;

            using (MemoryStream mem = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(mem, Encoding.UTF8))
                {
                    writer.Write(fcStr);
                    writer.Flush();
                    mem.Position = 0;
                    ResourceManager.Instance.SetPositionAfterHeaderInStream(mem, false);
                    using (StreamReader reader = new StreamReader(mem))
                        return reader.ReadToEnd();
                }
            }
        }

        public void ExportDocument(string xliffFile, string targetFileName)
        {
            if (string.IsNullOrEmpty(xliffFile)) throw new ArgumentNullException("xliffFile");
            if (string.IsNullOrEmpty(targetFileName)) throw new ArgumentNullException("targetFileName");
            if (!File.Exists(xliffFile)) throw new FileNotFoundException("Specified xliff file not found.", xliffFile);

            using(var doc = DocumentService.ImportMqXliff(xliffFile, null))
            {
                //check if the document contains any rows that results an export error
                var failedIndx = Enumerable.Range(0, doc.Document.Rows.Count)
                    .Where(i => doc.Document[i].Source.NumberOfStructuralTags != doc.Document[i].Target.NumberOfStructuralTags);

                if (failedIndx.Any())
                    throw new ApplicationException(string.Format(
                        "The document contains errors, and cannot be exported. The rows containting errors are: {0}.",
                        string.Join(",", failedIndx.Select(x => (x + 1).ToString()).ToArray())));

                // The target file name without its extension names the document. Comments use the
                // default behaviour, track changes are exported, font substitution is empty and
                // unfinished rows are left unchanged.
                ExportTask expTask = new ExportTask(
                    doc.Document.Rows,
                    doc.Document.DocumentInfo.FilterName,
                    targetFileName, doc.SkeletonStorageDir,
                    new DocumentExportInfo(Path.GetFileNameWithoutExtension(targetFileName),
                                            doc.Document.DocumentInfo.DocumentGuid,
                                            doc.Document.DocumentInfo.StaticInfo.BirthId,
                                            new LanguagePair(new RentaZo.Languages.Language(doc.SourceLangCode),
                                                             new RentaZo.Languages.Language(doc.Document.DocumentInfo.TargetLangCode)),
                                            new DocumentExportInfo.ExportAdditionalInfo(
                                                RentaZo.DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                                                DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour,
                                                new DocumentComments(), DocumentExportInfo.TrackChangesExport.Export),
                                            false),
                    doc.TagDefinition, ExportUnfinishedDocumentOptions.NoChange());

                IProgressContext progress = new JobInfo("RentaZo.ClientService.ImplementationFilter.Service.Export");

                // The export runs while the loaded document is still open; the using block
                // disposes it afterwards.
                ExportWorker expWorker = new ExportWorker(expTask, progress);
                expWorker.Export();
            }
        }

        #endregion
    }
}
