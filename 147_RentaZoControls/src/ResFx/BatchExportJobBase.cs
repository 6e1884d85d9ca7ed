/*
 * Exports a batch of translation memories, termbases or corpora to files in one folder, one
 * embedded export job per resource, and can delete each resource after it exports. DoJob sets one
 * global progress step per resource and feeds resources through a memory-limited parallel loop
 * into executeOneExport. Each call picks a free file name, gets a job from the subclass's
 * prepareExportJob, waits for it, and files the resource into concurrent dictionaries keyed by
 * Guid that all worker threads share. When the loop ends, logSummary reads those dictionaries and
 * DoJob freezes them into a BatchExportJobBaseResult.
 */
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.Threading;
using RentaZo.Controls.Job;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace RentaZo.Controls.ResFx
{
    public abstract class BatchExportJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
        where TGuiContext : IGuiContext
    {
        protected IEnumerable<INameGuidProvider> resources;
        HeavyResourceTypes type;
        bool isDeleteAfterExportNeeded;
        protected string destinationFolder;
        protected string fileExtension;

        /// <summary>
        /// Holds resources whose export ended with a file on disk, including those that also went
        /// into exportedWithWarning. Concurrent dictionaries are needed because executeOneExport
        /// runs on several threads; a resource listed twice collapses to one entry by Guid.
        /// </summary>
        ConcurrentDictionary<Guid, string> exportedResources = new ConcurrentDictionary<Guid, string>();
        ConcurrentDictionary<Guid, string> notExportedRsources = new ConcurrentDictionary<Guid, string>();
        ConcurrentDictionary<Guid, string> exportedWithWarning = new ConcurrentDictionary<Guid, string>();
        /// <summary>
        /// Nothing in this class writes to it; logSummary and DoJob read it, and subclasses can
        /// reach it because it is protected.
        /// </summary>
        protected ConcurrentDictionary<Guid, string> failedToDeleteResources = new ConcurrentDictionary<Guid, string>();

        string typeInPlural; //required for log
        string exclusionExceptionName; //required for log

        public BatchExportJobBase(
            string destinationFolder,
            IEnumerable<INameGuidProvider> resources,
            HeavyResourceTypes type,
            bool deleteAfterExport = false)
            : base()
        {
            this.destinationFolder = destinationFolder;
            this.type = type;
            this.isDeleteAfterExportNeeded = deleteAfterExport;
            // Must run after type is assigned because it switches on type; an unsupported type
            // throws here and the job is never built.
            setLogTexts();
            this.resources = resources;
        }

        private void setLogTexts()
        {
            switch (type)
            {
                case HeavyResourceTypes.TM:
                    typeInPlural = "TMs";
                    exclusionExceptionName = "TranslationMemory.TMExportTMXFailedExclusion.Text";
                    break;
                case HeavyResourceTypes.TB:
                    typeInPlural = "TBs";
                    exclusionExceptionName = "TBExport.ExclusionError";
                    break;
                case HeavyResourceTypes.Corpus:
                    typeInPlural = "Corpora";
                    exclusionExceptionName = "Corpus.Export.CorpusExclusionException";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("heavyResourceType");
            }
        }
        protected abstract void delete(INameGuidProvider resource, ProgressForOneItem progressForFile);

        public override void DoJob()
        {
            // Count() enumerates resources once here; executeOneExport adds one step per finished
            // resource, so the bar reaches this maximum at the end.
            JobInfo.MaxGlobalProgress = resources.Count();

            // The default token means this call offers no way to cancel the loop.
            ParallelExtensions.ParallelForEachWithMemoryLimit(
                resources,
                executeOneExport,
                -1,
                25,
                default(CancellationToken));

            // Runs only after the parallel loop returns, so every worker has already written its
            // outcome to the dictionaries.
            logSummary();

            Result = new BatchExportJobBaseResult(
                                exportedResources.Keys,
                                exportedWithWarning.Keys,
                                notExportedRsources.Keys,
                                failedToDeleteResources.Keys);
        }

        protected override void onGUIContextAttached()
        {
            (GuiContext as IGuiContextProgressForm)?.MakeProgressFormHideable();

            base.onGUIContextAttached();
        }

        private void executeOneExport(INameGuidProvider resource)
        {
            // Each resource gets its own subtask, labelled with its name followed by a colon.
            ProgressForOneItem progressForFile = new ProgressForOneItem(JobInfo, string.Format("{0}: ", resource.Name));
            JobInfo.Subtasks.AddNewSubtask(progressForFile);

            bool exportSucceeded = runExport(resource, progressForFile);

            // Deletion happens only when runExport reports success or a warning, so a resource
            // whose export failed is kept.
            if (exportSucceeded && isDeleteAfterExportNeeded)
                delete(resource, progressForFile);

            // Fills the subtask bar before counting the resource, even if the export job never
            // reported progress.
            ensureProgressForFileFinished(progressForFile);
            JobInfo.CurrentGlobalProgress++;
        }

        /// <summary>
        /// Returns true only when the target file exists and the job finished successfully or with
        /// a warning. Any exception marks the resource as not exported and returns false instead of
        /// stopping the batch.
        /// </summary>
        protected bool runExport(INameGuidProvider resource, ProgressForOneItem progressForFile)
        {
            string fileName = getUniqueFileName(resource.Name);

            IJob exportJob = prepareExportJob(resource, fileName, progressForFile);

            try
            {
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, exportJob, progressForFile);

                // The file check comes after the job, so a job that claims success without writing
                // a file is still counted as not exported.
                bool fileCreated = File.Exists(fileName);
                if (fileCreated && exportJob.JobInfo.IsFinishedsuccessfully)
                {
                    exportedResources[resource.Guid] = resource.Name;
                }
                else if (fileCreated && exportJob.JobInfo.HasWarning)
                {
                    // A warning export counts as exported and is also listed among warnings, so
                    // ExportedWithWarning is a subset of ExportedResources.
                    exportedResources[resource.Guid] = resource.Name;
                    exportedWithWarning[resource.Guid] = resource.Name;
                }
                else
                {
                    notExportedRsources[resource.Guid] = resource.Name;
                }
                return fileCreated && (exportJob.JobInfo.IsFinishedsuccessfully || exportJob.JobInfo.HasWarning);
            }
            catch (Exception e)
            {
                notExportedRsources[resource.Guid] = resource.Name;
                // An exclusion failure is shown as a warning using the type-specific text chosen
                // in setLogTexts. Other exceptions are shown as errors and written to the log with
                // the exception.
                if (e is ExclusionException)
                {
                    progressForFile.LogWarning(RentaZoResourceManager.Instance.GetString(exclusionExceptionName));
                }
                else
                {
                    progressForFile.LogError(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.Failed"));
                    Log.WriteError("Failed to export one of selected " + typeInPlural + " (" + resource.Name + ")", e);
                }
                return false;
            }
        }

        protected abstract IJob prepareExportJob(INameGuidProvider resourc, string filePath, ProgressForOneItem progressForOneItem);

        /// <summary>
        /// Appends a counter until no file exists. Example: folder "out", name "Legal" and
        /// extension ".tmx" try out\Legal.tmx, then out\Legal_1.tmx, then out\Legal_2.tmx. The name
        /// is checked only against files already on disk.
        /// </summary>
        protected string getUniqueFileName(string resourceName)
        {
            string trialName = Path.Combine(destinationFolder, resourceName + fileExtension);
            int i = 0;
            while (File.Exists(trialName))
            {
                i++;
                trialName = Path.Combine(destinationFolder, String.Format("{0}_{1}{2}", resourceName, i, fileExtension));
            }
            return trialName;
        }

        /// <summary>
        /// Resource keys are built from the enum name, for example
        /// "HeavyResource.BatchExport.Summary.Success.TM". Error sections list each failed resource
        /// name on a tab-indented line. The success text appears only when both failure
        /// dictionaries are empty.
        /// </summary>
        private void logSummary()
        {
            var sb = new StringBuilder();

            if (notExportedRsources.Any())
            {
                if (isDeleteAfterExportNeeded)
                {
                    sb.AppendLine(RentaZoResourceManager.Instance.GetString(
                        string.Format("HeavyResource.BatchExport.Summary.HasExportAndDeleteError.{0}", type)));
                }
                else
                {
                    sb.AppendLine(RentaZoResourceManager.Instance.GetString(
                        string.Format("HeavyResource.BatchExport.Summary.HasExportError.{0}", type)));
                }

                logResorcesNames(sb, notExportedRsources);
            }
            if (failedToDeleteResources.Any())
            {
                // The blank line separates the delete-error section from an export-error section
                // above it.
                sb.AppendLine();
                sb.AppendLine(RentaZoResourceManager.Instance.GetString(
                    string.Format("HeavyResource.BatchExport.Summary.HasDeleteError.{0}", type)));

                logResorcesNames(sb, failedToDeleteResources);
            }

            if (!notExportedRsources.Any() && !failedToDeleteResources.Any())
            {
                if (isDeleteAfterExportNeeded)
                {
                    sb.AppendLine(RentaZoResourceManager.Instance.GetString(
                    string.Format("HeavyResource.BatchExport.Summary.Success.ExportAndDelete.{0}", type)));
                }
                else
                {
                    sb.AppendLine(RentaZoResourceManager.Instance.GetString(
                    string.Format("HeavyResource.BatchExport.Summary.Success.{0}", type)));
                }
            }

            JobInfo.LogInfo(sb.ToString());
        }

        private void logResorcesNames(StringBuilder sb, ConcurrentDictionary<Guid, string> resources)
        {
            foreach (var kv in resources)
            {
                sb.AppendLine("\t" + kv.Value);
            }
        }

        // to close all progress bars
        private void ensureProgressForFileFinished(ProgressForOneItem progressForFile)
        {
            // A zero maximum is raised to 100 so that setting the current value to the maximum
            // shows a full bar. Example: max 0 becomes 100, and current is set to 100.
            if (progressForFile.MaxGlobalProgress == 0)
            {
                progressForFile.MaxGlobalProgress = 100;
            }

            if (progressForFile.MaxProgress == 0)
            {
                progressForFile.maxProgress = 100;
            }

            progressForFile.CurrentGlobalProgress = progressForFile.MaxGlobalProgress;
            progressForFile.CurrentProgress = progressForFile.MaxProgress;
        }
    }

    public class BatchExportJobBaseResult
    {
        public BatchExportJobBaseResult(
            IEnumerable<Guid> exportedResources,
            IEnumerable<Guid> exportedWithWarning,
            IEnumerable<Guid> notExportedResources,
            IEnumerable<Guid> failedToDeleteResources)
        {
            // ToArray copies the Guids, so the result does not change if the dictionaries change
            // later.
            ExportedResources = exportedResources.ToArray();
            ExportedWithWarning = exportedWithWarning.ToArray();
            NotExportedResources = notExportedResources.ToArray();
            FailedToDeleteResources = failedToDeleteResources.ToArray();
        }

        public Guid[] ExportedResources { get; }

        public Guid[] ExportedWithWarning { get; }

        public Guid[] NotExportedResources { get; }

        public Guid[] FailedToDeleteResources { get; }
    }
}
