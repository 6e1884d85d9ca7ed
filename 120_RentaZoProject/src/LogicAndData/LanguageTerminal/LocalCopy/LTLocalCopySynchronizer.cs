/*
 * Pulls a project's assignment costs and status from the server and stores them as the project's
 * local-copy data. UpdateProject runs one pass inside executeWithDoubleCheckedLocking. The pass
 * downloads the user's assignment costs and the project info over remoting, converts the server's
 * types to persisted ones, stamps the sync time and status, and saves through
 * LTLocalCopyDataManager, which also refreshes the read-only cache. A call that finds a pass
 * already running on the instance is skipped, and failures are stored in Error rather than thrown.
 * OnUpdateFinished is raised after every call, whether the pass ran, failed or was skipped.
 */
using System;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy
{
    internal class LTLocalCopySynchronizer
    {
        private string serverAddress;
        private Guid serverProjectGuid;
        private string projectDirectory;
        /// <summary>
        /// Static, so passes of every synchronizer instance in the process run one at a time.
        /// </summary>
        private static object lockObject = new object();

        public delegate void UpdateFinishedDelegate();

        public event UpdateFinishedDelegate OnUpdateFinished;

        /// <summary>
        /// True while no pass is running on this instance. It is read outside the lock as a quick
        /// first check.
        /// </summary>
        private bool isReady;

        public LTLocalCopySynchronizer(string serverAddress, Guid serverProjectGuid, string projectDirectory)
        {
            this.serverAddress = serverAddress;
            this.serverProjectGuid = serverProjectGuid;
            this.projectDirectory = projectDirectory;

            isReady = true;            
        }

        /// <summary>
        /// Exception from the last pass that ran, or null if that pass succeeded. A skipped call
        /// leaves it unchanged.
        /// </summary>
        public Exception Error { get; private set; }
        public bool IsRunning { get { return !isReady; } }

        /// <summary>
        /// Always returns true, so callers must read Error to learn whether the pass failed.
        /// downloadFreshDataFromLT is passed straight to the server's cost calculation.
        /// </summary>
        public bool UpdateProject(bool downloadFreshDataFromLT = false)
        {
            executeWithDoubleCheckedLocking(() =>
                {
                    // Both downloads finish before anything is written, so a failure in either one
                    // leaves the stored file unchanged.
                    var assignmentInfo = downloadStoredAssignmentInfo(downloadFreshDataFromLT);
                    var ltProjectInfo = downloadLTProjectInfo();

                    var persistedData = createPersistedData(assignmentInfo);
                    refreshStoredData(persistedData, ltProjectInfo);
                });

            // Raised synchronously on the calling thread, including after skipped and failed
            // passes.
            if (this.OnUpdateFinished != null)
            {
                this.OnUpdateFinished();
            }

            return true;
        }

        /// <summary>
        /// Any activity other than the two reviews falls back to Translator.
        /// </summary>
        private LTLocalCopyData.Activities convertActivity(LTProjectActivities dto)
        {
            switch (dto)
            {
                case LTProjectActivities.Review1:
                    return LTLocalCopyData.Activities.Reviewer1;
                case LTProjectActivities.Review2:
                    return LTLocalCopyData.Activities.Reviewer2;
                default:
                    return LTLocalCopyData.Activities.Translator;
            }
        }

        private LTLocalCopyData.Price convertPrice(LTPrice dto)
        {
            if(dto == null)
            {
                return null;
            }
            return new LTLocalCopyData.Price
            {
                Amount = dto.Amount,
                Currency = dto.Currency
            };
        }

        /// <summary>
        /// Throws ApplicationException for any status not listed. Inside UpdateProject, this ends
        /// the pass before SaveData runs, and the exception lands in Error.
        /// </summary>
        private LTProjectStates convertProjectStatus(LTProjectStatuses dto)
        {
            switch(dto)
            {
                case LTProjectStatuses.Active:
                    return LTProjectStates.Active;
                case LTProjectStatuses.Cancelled:
                    return LTProjectStates.Cancelled;
                case LTProjectStatuses.Closed:
                    return LTProjectStates.Closed;
                case LTProjectStatuses.Deleted:
                    return LTProjectStates.Deleted;
                default:
                    throw new ApplicationException("Unknown project status.");
            }
        }

        private LTLocalCopyData.ReportCostCalculationInfo convertReportInfo(LTReportCostCalculationInfo dto)
        {
            if(dto == null)
            {
                return null;
            }
            return new LTLocalCopyData.ReportCostCalculationInfo { Id = dto.Id, IsPTA = dto.IsPTA };
        }

        /// <summary>
        /// Unknown units map to Unknown, so they never count as time-based.
        /// </summary>
        private LTLocalCopyData.Units convertUnit(LTAssignmentUnits dto)
        {
            switch (dto)
            {
                case LTAssignmentUnits.Time:
                    return LTLocalCopyData.Units.Time;
                case LTAssignmentUnits.Character:
                    return LTLocalCopyData.Units.Character;
                case LTAssignmentUnits.Word:
                    return LTLocalCopyData.Units.Word;
                case LTAssignmentUnits.FlatFee:
                    return LTLocalCopyData.Units.FlatFee;
                default:
                    return LTLocalCopyData.Units.Unknown;
            }
        }

        /// <summary>
        /// Starts from the data currently stored, so every field except the assignments keeps its
        /// stored value, such as DisplayFinances and IsTimeLoggingAllowedForUser. It then replaces
        /// the whole assignment list with the server's assignments, converted one by one. Returns
        /// null when the server sent no details or no assignment array.
        /// </summary>
        private LTLocalCopyData createPersistedData(LTAssignmentDetails data)
        {
            if (data == null || data.Assignments == null)
            {
                return null;
            }
            // LoadData also re-caches a snapshot of the stored data as a side effect.
            var result = LTLocalCopyDataManager.LoadData(this.serverProjectGuid, this.projectDirectory);
            // The old list is discarded, so assignments the server no longer sends disappear from
            // the stored data.
            result.Assignments = new System.Collections.Generic.List<LTLocalCopyData.AssignmentData>(data.Assignments.Length);
            foreach (var assignment in data.Assignments)
            {
                var converted_assignment = new LTLocalCopyData.AssignmentData();
                converted_assignment.Activity = convertActivity(assignment.Activity);
                converted_assignment.Count = assignment.Count;
                converted_assignment.DocumentId = assignment.DocumentGuid;
                converted_assignment.ReportInfo = convertReportInfo(assignment.ReportInfo);
                converted_assignment.TotalPrice = convertPrice(assignment.Price);
                converted_assignment.Unit = convertUnit(assignment.Unit);
                converted_assignment.UnitPrice = convertPrice(assignment.UnitPrice);

                result.Assignments.Add(converted_assignment);
            }

            return result;
        }

        private LTServerProjectInfo downloadLTProjectInfo()
        {
            var serverProjectManager = RemotingObjectFactory.GetServerProjectManager(
               this.serverAddress,
               RemotingGuiBehavior.IsInteractive
               );

            return serverProjectManager.GetLTServerProjectInfo(this.serverProjectGuid);
        }

        private LTAssignmentDetails downloadStoredAssignmentInfo(bool downloadFreshDataFromLT)
        {
            var serverProjectManager = RemotingObjectFactory.GetServerProjectManager(
                this.serverAddress,
                RemotingGuiBehavior.IsInteractive
                );

            return serverProjectManager.CalculateAssignmentCostsForUser(this.serverProjectGuid, downloadFreshDataFromLT);
        }

        /// <summary>
        /// Runs action at most once per call. A call that sees a pass running on this instance
        /// returns at once without waiting. A call that passed the first check before the flag was
        /// cleared waits on the lock, finds the flag reset after the earlier pass ends, and runs
        /// its own pass.
        /// </summary>
        private void executeWithDoubleCheckedLocking(Action action)
        {
            if (isReady)
            {
                lock (lockObject)
                {
                    if (isReady)
                    {
                        isReady = false;
                        // Error is cleared only when a pass actually starts.
                        Error = null;
                        try
                        {
                            action();
                        }
                        catch(Exception ex)
                        {
                            // Every exception from the pass is stored here instead of propagating
                            // to the caller.
                            Error = ex;
                        }
                        // Reset after both success and failure, so a failed pass does not block
                        // later ones.
                        isReady = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sets LastSyncTime in UTC and the server's status, then saves. SaveData writes the file
        /// and replaces the cached snapshot under the manager's lock.
        /// </summary>
        private void refreshStoredData(LTLocalCopyData persistedData, LTServerProjectInfo ltServerProjectInfo)
        {
            persistedData.LastSyncTime = DateTime.UtcNow;
            persistedData.ProjectStatus = convertProjectStatus(ltServerProjectInfo.Status);

            LTLocalCopyDataManager.SaveData(this.serverProjectGuid, persistedData, this.projectDirectory);
        }
    }
}
