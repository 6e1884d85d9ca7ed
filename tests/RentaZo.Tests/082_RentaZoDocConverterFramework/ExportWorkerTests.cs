using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    public class ExportWorkerTests
    {
        // A document exported with its rows not confirmed as translated: the export log names them in words, their numbers after.
        [Fact]
        public void LogsUntranslatedRowsOnExport() => ProgramStart.InNewProgram(() =>
        {
            using (ImportTask task = ImportJob.Run(H3Filters.Write("doc.properties", "greeting=Hello\nfarewell=Goodbye\n"), out List<TranslationRowImpl> rows))
            {
                var info = new DocumentExportInfo("doc.properties", Guid.NewGuid(), Guid.NewGuid(), new LanguagePair("eng", "ger"),
                    new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                        DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.Accept));
                var export = new ExportTask(new ReadOnlyRowCollection(new List<TranslationRowImpl> { ImportJob.Translated(rows[0], "Hallo"), rows[1] }),
                    task.ImportOptions.ImportConfig.ConverterName, Path.Combine(Path.GetDirectoryName(task.ImportOptions.OriginalPath), "out.properties"),
                    task.StorageFolder, info, task.TagDefinition, ExportUnfinishedDocumentOptions.NoChange());
                var log = new ImportJob.WarningLog();
                new ExportWorker(export, log).Export();
                Assert.True(export.Status == ExportTask.ExportStatus.Successful, export.ExportError?.ToString());
                Assert.Contains("Rows exported untranslated: 1, 2", log.Warnings);
            }
        });
    }
}
