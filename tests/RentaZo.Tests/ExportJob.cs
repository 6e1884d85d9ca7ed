using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using Xunit;

namespace RentaZo.Tests
{
    /// <summary>
    /// The program's export worker writing an imported task's rows (with their translations) to a file, as a project's
    /// document export runs it; the filter tests' export step.
    /// </summary>
    internal static class ExportJob
    {
        internal static void Run(ImportTask task, List<TranslationRowImpl> rows, string outPath, string documentName)
        {
            var info = new DocumentExportInfo(documentName, Guid.NewGuid(), Guid.NewGuid(), new LanguagePair("eng", "ger"),
                new DocumentExportInfo.ExportAdditionalInfo(DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                    DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour, new DocumentComments(), DocumentExportInfo.TrackChangesExport.Accept));
            var export = new ExportTask(new ReadOnlyRowCollection(rows), task.ImportOptions.ImportConfig.ConverterName,
                outPath, task.StorageFolder, info, task.TagDefinition, ExportUnfinishedDocumentOptions.NoChange());
            new ExportWorker(export, new EmptyProgressContext()).Export();
            Assert.True(export.Status == ExportTask.ExportStatus.Successful, export.ExportError?.ToString());
        }
    }
}
