using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Zip;

namespace RentaZo.DocConverters.ZipFilter
{
    /// <summary>
    /// The ZIP filter (in no part; DocConverterNames.Zip names it, and 082's examination hands it the archives): an archive
    /// is no document of its own. After the settings are chosen, its examination unpacks it and gives a task for each
    /// file its search patterns pick (bilingual and archive files left out, as the embedded-object helper leaves them for
    /// a ZIP), each with the default settings of the filter its extension names and through that filter's examinations,
    /// its path in the archive as the document's path; a file no filter takes is left out.
    /// </summary>
    public class ZipFilter : ParagraphBasedConverterBase, IParagraphBasedConverter, IDocumentExaminer
    {
        public const string ExtensionDescriptionConst = "ZIP archives (*.zip)";

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new ZipFilterConfiguration();
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is ZipFilterConfiguration;
        }

        public override string ToString()
        {
            return "Zip filter";
        }

        /// <summary>
        /// Reached only for an archive whose examination found no file to import (the others are replaced by their files).
        /// </summary>
        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase config)
        {
            throw new InvalidDataException("The archive holds no file to import.");
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            throw new InvalidOperationException("An archive is exported as its files.");
        }

        /// <summary>The archive stays one task until its settings are chosen.</summary>
        public List<ImportTask> ExamineFile(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            return new List<ImportTask> { input };
        }

        public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
        {
            var config = input.ImportOptions.ImportConfig as ZipFilterConfiguration ?? new ZipFilterConfiguration();
            var storage = new CommonStorage();
            storage.CreateFolder();
            List<ImportTask> entries = new List<ImportTask>();
            try
            {
                if (!ZipIOHelper.ExtractFile(input.ImportOptions.OriginalPath, storage.Folder))
                    throw new InvalidDataException(string.Format("The file {0} is no ZIP archive, or it is damaged.", Path.GetFileName(input.ImportOptions.OriginalPath)));

                EmbeddedObjectsHelper.CreateImportTasksForEmbeddedObjects(input, this, true, storage, true);
                foreach (ImportTask entry in input.EmbeddedObjects)
                {
                    if (config.ZipFilterSearchPattern.IsImported(entry.ImportOptions.OriginalPath, out _))
                        entries.Add(entry);
                    else
                        entry.Dispose();
                }
                input.EmbeddedObjects = new ImportTask[0];
                EmbeddedObjectsHelper.CopyEmbeddedObjectsAndKeepRelativePath(entries);
            }
            finally
            {
                foreach (ImportTask entry in entries)
                    entry.CommonStorageFolder = null;
                storage.Dispose();
            }

            var result = new List<ImportTask>();
            foreach (ImportTask entry in entries)
            {
                IDocumentConverter converter = DocumentConverterFactoryProvider.Instance.GetConverter(entry.ImportOptions.OriginalPath);
                DocumentConverterConfigurationBase entryConfig = entry.ImportOptions.ImportConfig
                    ?? converter?.GetDefaultConfiguration(entry.ImportOptions.OriginalPath, null);
                if (entryConfig == null)
                {
                    entry.Dispose();
                    continue;
                }
                entry.ImportOptions.SetImportConfigAndMetaData(entryConfig, new ImportMetaData(MetaDataType.None), true);
                entry.FilterName = entryConfig.ConverterName;
                entry.ImportOptions.SetTargetLanguages(input.ImportOptions.PossibleTargetLangs, input.ImportOptions.TargetLangCodes);

                var examiner = converter as IDocumentExaminer;
                if (examiner == null)
                {
                    result.Add(entry);
                    continue;
                }
                foreach (ImportTask examined in examiner.ExamineFile(entry, progress, converterCreatorFactoryMethod))
                    result.AddRange(examiner.ExamineAfterUserConfigurations(examined, progress, converterCreatorFactoryMethod));
            }
            return result.Count > 0 ? result : new List<ImportTask> { input };
        }

        /// <summary>The archive's files, by their paths in it.</summary>
        public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
        {
            return EntryPaths(originalPath);
        }

        internal static List<string> EntryPaths(string archivePath)
        {
            using (var zip = new ZipFile(archivePath))
                return zip.Cast<ZipEntry>().Where(e => e.IsFile).Select(e => e.Name).ToList();
        }

        public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
        {
            throw new NotSupportedException();
        }
    }
}
