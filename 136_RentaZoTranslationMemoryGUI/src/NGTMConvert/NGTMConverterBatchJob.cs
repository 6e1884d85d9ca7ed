/*
 * Converts a batch of translation memories by running one converter job per item, picking a local
 * or remote converter and skipping items it cannot handle. DoJob sets the global maximum to the
 * item count, runs executeOneConvert for each item through a memory-limited parallel loop, then
 * logs a summary. Each item gets its own progress subtask. runConvert files the item's name under
 * its Guid in one of three concurrent dictionaries, which logSummary reads after every item is
 * done.
 */
using System;
using System.Text;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common.ResFx;
using RentaZo.Common.Job;

using RentaZo.TranslationMemory.Common;
using Bridarix.Utils.Threading;
using RentaZo.Controls.Job;
using Bridarix.Utils;
using RentaZo.Common.Threading;
using RentaZo.Common;





namespace RentaZo.TranslationMemory.GUI.NGTMConvert
{
    public class NGTMConverterBatchJob<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
    {
        /// <summary>
        /// Declared as name/Guid providers, but prepareConvertJob casts each one back to
        /// TMGlobalInfo, which is what the constructor receives.
        /// </summary>
        protected IEnumerable<INameGuidProvider> tms;

        /// <summary>
        /// Outcome buckets keyed by TM Guid; a repeated Guid overwrites its earlier entry, so it is
        /// counted once per bucket.
        /// </summary>
        private ConcurrentDictionary<Guid, string> converted = new ConcurrentDictionary<Guid, string>();
        private ConcurrentDictionary<Guid, string> notConverted = new ConcurrentDictionary<Guid, string>();
        private ConcurrentDictionary<Guid, string> convertedWithWarning = new ConcurrentDictionary<Guid, string>();
        /// <summary>
        /// Guards the batch's global progress counter, which each finished item increments from
        /// whichever thread ran it.
        /// </summary>
        private readonly object globalProgressLock = new object();
        
        public NGTMConverterBatchJob(IEnumerable<TMGlobalInfo> tms)
        {
            this.tms = tms;
            this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMConvert.JobDescription.TM");
            JobInfo.JobTypeId = JobTypeIds.NGTMConvertTM;
        }

        /// <summary>
        /// Returns the converter job for one TM, or null when the item is skipped. Local and remote
        /// TMs both need the TMEngine engine type and throw otherwise, and runConvert turns that
        /// into a logged failure. An item that is neither local, remote nor external terminology
        /// also yields null, but no error is logged.
        /// </summary>
        protected IJob prepareConvertJob(INameGuidProvider resourceInfo, ProgressForOneItem progressForOneItem)
        {
            IJob actionJob = null;
            var tm = resourceInfo as TMGlobalInfo;
            if (tm.IsLocal())
            {
                if (tm.TMEngineType != TMEngineType.TMEngine)
                {
                    throw new InvalidOperationException("The version of the selected TM is not supported in this operation.");
                }

                actionJob = new LocalNGTMConverter(tm);
            }
            else if (tm.IsRemote())
            {
                if (tm.TMEngineType != TMEngineType.TMEngine)
                {
                    throw new InvalidOperationException("The version of the selected TM is not supported in this operation.");
                }

                actionJob = new RemoteNGTMConverter(tm);
            }
            else if (tm.Type == ResourceType.ExternalTerminology)
            {
                // External terminology cannot be converted, so its subtask is closed at 1 of 1 and
                // no job is created.
                progressForOneItem.MaxGlobalProgress = 1;
                progressForOneItem.CurrentGlobalProgress = 1;
                progressForOneItem.Finished = true;
                progressForOneItem.LogError(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.LanguageTerminal"));
            }

            // This check runs after the branches above, so it discards any converter prepared there
            // once the item is marked finished with an error.
            if (!string.IsNullOrEmpty(tm.MasterServerUrl))
            {
                actionJob = null;
                progressForOneItem.MaxGlobalProgress = 1;
                progressForOneItem.CurrentGlobalProgress = 1;
                progressForOneItem.Finished = true;
                progressForOneItem.LogError(RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.MasterServer"));
            }

            return actionJob;
        }

        /// <summary>
        /// Runs one converter synchronously and files the result. An expected error or an
        /// unsuccessful finish goes to notConverted, a warning goes to convertedWithWarning, and a
        /// clean success goes to converted. Returns true on success or warning; a null job or any
        /// exception returns false.
        /// </summary>
        protected bool runConvert(INameGuidProvider resource, ProgressForOneItem progressForFile)
        {
            try
            {
                IJob jobToRunSync = prepareConvertJob(resource, progressForFile);
                if (jobToRunSync == null)
                {
                    notConverted[resource.Guid] = resource.Name;
                    return false;
                }
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, jobToRunSync, progressForFile);
                if (jobToRunSync.JobInfo.HasExpectedError || !jobToRunSync.JobInfo.IsFinishedsuccessfully)
                {
                    notConverted[resource.Guid] = resource.Name;
                }
                else if (jobToRunSync.JobInfo.HasWarning)
                {
                    convertedWithWarning[resource.Guid] = resource.Name;
                }
                else if (jobToRunSync.JobInfo.IsFinishedsuccessfully)
                {
                    converted[resource.Guid] = resource.Name;
                }
                else
                {
                    notConverted[resource.Guid] = resource.Name;
                }
                return jobToRunSync.JobInfo.IsFinishedsuccessfully || jobToRunSync.JobInfo.HasWarning;                
            }
            catch (Exception ex)
            {
                notConverted[resource.Guid] = resource.Name;
                // Exclusion failures appear only as a warning on the subtask, while other
                // exceptions are shown as an error and also written to the application log.
                if (ex is ExclusionException)
                {
                    progressForFile.LogWarning(RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConvertFailedExclusion.Text"));
                }
                else
                {
                    progressForFile.LogError(ex.Message);
                    Log.WriteError("Failed to convert one of selected TMs (" + resource.Name + ")", ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Makes a subtask read complete whatever the outcome. A maximum of 0 is first raised to
        /// 100, so a failed item with both maxima at 0 ends at 100 of 100, while a skipped item
        /// already at 1 of 1 stays there.
        /// </summary>
        private void ensureProgressForFileFinished(ProgressForOneItem progressForFile)
        {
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

        private void executeOneConvert(INameGuidProvider resource)
        {
            var singleConvertProgress = new ProgressForOneItem(this.JobInfo, string.Format("{0}: ", resource.Name));
            JobInfo.Subtasks.AddNewSubtask(singleConvertProgress);
            
            bool res = runConvert(resource, singleConvertProgress);
            
            ensureProgressForFileFinished(singleConvertProgress);            
            // Runs once per item whatever the outcome, so three TMs end at 3 of 3.
            lock (globalProgressLock)
            {
                this.JobInfo.CurrentGlobalProgress++;
            }
        }

        /// <summary>
        /// Writes "title (count):" and then one tab-indented "name (Guid)" line per TM; an empty
        /// bucket adds nothing. ConcurrentDictionary enumeration order is unspecified, so the lines
        /// need not follow processing order.
        /// </summary>
        private void logSummaryHelper(StringBuilder sb, ConcurrentDictionary<Guid, string> TMs, string title)
        {
            if (TMs.Count > 0)
            {
                sb.AppendLine(String.Format("{0} ({1}):", title, TMs.Count));
                foreach (var name in TMs)
                {
                    sb.AppendLine(String.Format("\t{0}\t({1})", name.Value, name.Key));
                }
            }
        }

        private void logSummary()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();

            logSummaryHelper(sb, converted, RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMConvert.Summary.Converted"));
            logSummaryHelper(sb, convertedWithWarning, RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMConvert.Summary.ConvertedWithWarning"));
            logSummaryHelper(sb, notConverted, RentaZoResourceManager.Instance.GetString("HeavyResource.BatchNGTMConvert.Summary.NotConverted"));
            
            this.JobInfo.LogInfo(sb.ToString());            
        }

        public override void DoJob()
        {
            // Count() enumerates the sequence and the loop enumerates it again, so the source must
            // yield the same items both times.
            JobInfo.MaxGlobalProgress = tms.Count();

            tms.ParallelForEachWithMemoryLimit(executeOneConvert);

            logSummary();            
        }
    }
}
