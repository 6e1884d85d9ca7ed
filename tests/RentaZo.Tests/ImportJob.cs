using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using Xunit;

namespace RentaZo.Tests
{
    /// <summary>
    /// A file through the program's own import path, as 120's project import controller (ProjectImportControllerBase.Prepare,
    /// then the import job's DoJob) drives it: the task made as the controller makes it for a picked file, the examination
    /// (BasicImportExaminer: the converter factory picks the filter by the file's extension and its default configuration),
    /// the user's settings in the configuration dialog (<c>configure</c>, optional), the examination after configuration
    /// (BasicImportExaminerAfterConfigurations), then the import worker; the filter tests' import step (ExportJob.Run is
    /// the export step). Run a test's body inside <see cref="ProgramStart.InNewProgram"/>.
    /// </summary>
    internal static class ImportJob
    {
        /// <summary>
        /// The program's start as the filter jobs need it: the language table, the converter factory, the container, and the
        /// version an export checks a skeleton's minimum against (the activator gives it in the program; a test has none).
        /// </summary>
        internal static void Start()
        {
            if (RentaZo.Languages.LangResMgr.Instance == null) new RentaZo.Languages.LangResMgr(false);
            try { _ = MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion; }
            catch (InvalidOperationException)
            {
                MinRequiredVersionCurrentVersionHelper.Init(new RentaZo.Activator.Common.RentaZoVersion(typeof(ImportWorker).Assembly.GetName().Version));
            }
            DocumentConverterFactoryProvider.Instance = DocumentConverterFactory.DocConverterFactoryInstance;
            if (MSDependencyContainer.Instance.ServiceProvider == null)
                MSDependencyContainer.Instance.BuildContainer(new Microsoft.Extensions.DependencyInjection.ServiceCollection());
        }

        /// <summary>The file imported (English to German), its one task successful; its rows.</summary>
        internal static ImportTask Run(string path, out List<TranslationRowImpl> rows, Action<ImportTask> configure = null)
        {
            ImportTask task = Assert.Single(RunAll(path, configure));
            rows = Rows(task);
            return task;
        }

        /// <summary>The task's rows, the task successful.</summary>
        internal static List<TranslationRowImpl> Rows(ImportTask task)
        {
            Assert.True(task.Status == ImportTask.ImportStatus.Successful, task.Status + ": " + task.ImportError);
            return task.Content.Rows.Select(r => r.TranslationRow).ToList();
        }

        /// <summary>The row with a plain-text target (the source's tags, if any, after the text), as the translator sets it.</summary>
        internal static TranslationRowImpl Translated(TranslationRowImpl row, string text)
        {
            var sb = new SegmentBuilder();
            sb.AppendString(text);
            foreach (InlineTag tag in row.Source.ITags)
                sb.AppendInlineTag(tag);
            return new TranslationRowImpl(row.Source, sb.ToSegment(), row.Meta, new RowDecorationImpl());
        }

        /// <summary>Every task the path gives for the file (a container format gives several), imported (the progress dialog the import log goes to, optional).</summary>
        internal static List<ImportTask> RunAll(string path, Action<ImportTask> configure = null, IProgressContext progress = null)
        {
            ImportTask[] tasks = Examine(path, configure);
            progress = progress ?? new EmptyProgressContext();
            foreach (ImportTask task in tasks)
                new ImportWorker(new Dictionary<string, ISegmentMatcher> { { "ger", new NonSegmentingSegmentationHandler() } }, task).DoImport(progress, true);
            return tasks.ToList();
        }

        /// <summary>
        /// The error the code's own path gives for a file it refuses: the exception an examination job ends with (the job
        /// executer shows it), else the import error of the first task not imported (the import report shows it). Fails
        /// when the file goes through.
        /// </summary>
        internal static Exception Refused(string path, Action<ImportTask> configure = null)
        {
            List<ImportTask> tasks;
            try
            {
                tasks = RunAll(path, configure);
            }
            catch (Exception e)
            {
                return e is AggregateException a && a.Flatten().InnerExceptions.Count == 1 ? a.Flatten().InnerException : e;
            }
            ImportTask failed = tasks.FirstOrDefault(t => t.Status != ImportTask.ImportStatus.Successful);
            Assert.True(failed != null, "The file was imported.");
            Assert.NotNull(failed.ImportError);
            return failed.ImportError;
        }

        /// <summary>The import log of the progress dialog: its warnings (a localized one as its string key and arguments).</summary>
        internal class WarningLog : EmptyProgressContext, IProgressContext
        {
            internal readonly List<string> Warnings = new List<string>();
            public new void LogWarning(string text) => Warnings.Add(text);
            public new void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args) =>
                Warnings.Add(stringID + " " + string.Join(",", args));
        }

        /// <summary>The controller's task for the file, through both examinations.</summary>
        internal static ImportTask[] Examine(string path, Action<ImportTask> configure = null)
        {
            Start();
            var targets = new List<string> { "ger" };
            var task = new ImportTask("eng",
                new ImportOptions(path, Path.GetFileName(path), targets, targets, targets),
                new TranslationDocImportOptions(new DocumentMatchForReimport[0], targets),
                new DocumentImportTelemetryAspect { ProjectGuid = Guid.NewGuid(), ImportSource = "client" });
            using (var examiner = new BasicImportExaminer<IGuiContext>(new[] { task }))
            {
                examiner.DoJob();
                ImportTask[] examined = examiner.ImportTasks;
                if (configure != null)
                    foreach (ImportTask t in examined)
                        configure(t);
                using (var after = new BasicImportExaminerAfterConfigurations<IGuiContext>(examined))
                {
                    after.DoJob();
                    return after.ImportTasks;
                }
            }
        }
    }
}
