using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Tests
{
    /// <summary>
    /// The filter tests (the YAML, SRT, PO, ... filters): a source file of the test's own, the rows' sources, and the
    /// export step with the rows' targets set (ImportJob.Run is the import step).
    /// </summary>
    internal static class H3Filters
    {
        internal static string Write(string name, string content)
        {
            string path = Path.Combine(Path.GetTempPath(), "h3f" + Guid.NewGuid(), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        internal static string[] Sources(List<TranslationRowImpl> rows) => rows.Select(r => r.Source.FinalView.PlainText).ToArray();

        // The rows with the given targets, written by the export worker beside the source; the text written.
        internal static string Export(ImportTask task, List<TranslationRowImpl> rows, params string[] targets)
        {
            string name = Path.GetFileName(task.ImportOptions.OriginalPath);
            string outPath = Path.Combine(Path.GetDirectoryName(task.ImportOptions.OriginalPath), "out" + Path.GetExtension(name));
            var translated = rows.Select((r, i) => i < targets.Length ? ImportJob.Translated(r, targets[i]) : r).ToList();
            if (translated.Any(r => r.Source.ITags.Any()))
            {
                // ExportJob hands the export worker no tag definition, which rows with inline tags need (the worker's tag
                // check reads it): the document's, as the project's export gives it.
                var info = new DocumentExportInfo(name, Guid.NewGuid(), Guid.NewGuid(), new LanguagePair("eng", "ger"),
                    new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                        DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.Accept));
                var export = new ExportTask(new ReadOnlyRowCollection(translated), task.ImportOptions.ImportConfig.ConverterName,
                    outPath, task.StorageFolder, info, task.TagDefinition, ExportUnfinishedDocumentOptions.NoChange());
                new ExportWorker(export, new EmptyProgressContext()).Export();
                Xunit.Assert.True(export.Status == ExportTask.ExportStatus.Successful, export.ExportError?.ToString());
            }
            else
                ExportJob.Run(task, translated, outPath, name);
            return File.ReadAllText(outPath).Replace("\r\n", "\n");
        }
    }
}
