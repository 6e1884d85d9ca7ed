/*
 * Extension methods that answer local-copy questions from the read-only snapshot cached by
 * LTLocalCopyDataManager. They tell whether the user may log time on the project or on a document,
 * which document and activity pairs are billed by time, and which synchronizer serves the project.
 * Most of them check IsLocalCopyProject first and then read through GetData, which loads from disk
 * on a cache miss. GetMostRecentDocumentAnalyses instead walks the project's analysis reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy
{
    internal static class ProjectDocumentLTExtensions
    {
        /// <summary>
        /// Requires a local-copy project, an LT connection, the user's time-logging flag from the
        /// last sync and Active status. A project that has never synced yields an empty snapshot,
        /// whose false flag gives false.
        /// </summary>
        public static bool CanUserLogTimeOnProject(this ProjectDocument projectDocument)
        {
            if (!projectDocument.IsLocalCopyProject || !projectDocument.ProjectInfo.ServerProjectConnectInfo.IsLTConnected)
            {
                return false;
            }

            var serverProjectGuid = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid;
            var ltData = LTLocalCopyDataManager.GetData(serverProjectGuid, projectDocument.ProjectDirectory);
            return ltData.IsTimeLoggingAllowedForUser && ltData.ProjectStatus == Controls.LanguageTerminal.PersistedData.LTProjectStates.Active;
        }

        /// <summary>
        /// Returns null for a project that is not a local copy, and otherwise a snapshot that is
        /// never null.
        /// </summary>
        public static LTLocalCopyReadonlyData GetLTData(this ProjectDocument projectDocument)
        {
            if(!projectDocument.IsLocalCopyProject)
            {
                return null;
            }

            var serverProjectGuid = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid;
            var ltData = LTLocalCopyDataManager.GetData(serverProjectGuid, projectDocument.ProjectDirectory);
            return ltData;
        }

        /// <summary>
        /// (In no part of the first commit; written from its caller, LTTrackingProjectSynchronizer.)
        /// Each document's item in the most recent analysis report that holds the document, with that
        /// report; documents that no analysis report holds get no entry.
        /// </summary>
        public static Dictionary<AnalysisReportItem, Report> GetMostRecentDocumentAnalyses(this ProjectDocument projectDocument)
        {
            var result = new Dictionary<AnalysisReportItem, Report>();
            var seenDocuments = new HashSet<Guid>();
            // Reports are walked newest first, so the first report seen for a document is its most
            // recent one. For example, if reports R2 (newer) and R1 both hold document X, only
            // R2's item for X is added, paired with R2.
            foreach (var reportInfo in projectDocument.ReportController.ListAnalysisReports(null).OrderByDescending(r => r.Created))
            {
                // Reports that are not AnalysisReports are skipped.
                var report = projectDocument.ReportController.GetReport(reportInfo) as AnalysisReports;
                if (report == null)
                {
                    continue;
                }
                foreach (var item in report.EnumerateByDocumentResults())
                {
                    // HashSet.Add returns false for a document already taken from a newer report.
                    if (seenDocuments.Add(item.DocumentInfo.DocumentGuid))
                    {
                        result.Add(item, report);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null for a null document. Otherwise it gets or creates the project's shared
        /// synchronizer through the registry.
        /// </summary>
        public static LTLocalCopySynchronizer GetSynchronizer(this ProjectDocument projectDocument)
        {
            if (projectDocument == null)
            {
                return null;
            }

            return LTLocalCopySynchronizerRegistry.GetSynchronizer(projectDocument.ServerURLForServerProject, projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid, projectDocument.ProjectDirectory);
        }

        /// <summary>
        /// Lists document and activity pairs whose unit is Time (hourly). Returns null, not an empty array,
        /// for projects that are not local copies.
        /// </summary>
        public static DocumentActivityPair[] GetTimeBasedAssignments(this ProjectDocument projectDocument)
        {
            if (!projectDocument.IsLocalCopyProject)
            {
                return null;
            }

            var serverProjectGuid = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid;
            var ltData = LTLocalCopyDataManager.GetData(serverProjectGuid, projectDocument.ProjectDirectory);

            // Yields one pair per matching assignment, so a document with two hourly activities
            // gives two pairs.
            return ltData.Assignments
                .Where(d => d.Unit == Controls.LanguageTerminal.PersistedData.LTLocalCopyData.Units.Time)
                .Select(d => new DocumentActivityPair(d.DocumentId, d.Activity))
                .ToArray();
        }

        /// <summary>
        /// For a view, returns true if any member document has a time-based assignment; for a plain
        /// document, its own guid is checked. Unlike CanUserLogTimeOnProject, it ignores the
        /// time-logging flag and the project status.
        /// </summary>
        public static bool CanUserLogTimeOnThisDocument(this ProjectDocument projectDocument, Guid translationGuid)
        {
            if (!projectDocument.IsLocalCopyProject)
            {
                return false;
            }

            var serverProjectGuid = projectDocument.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid;
            var ltData = LTLocalCopyDataManager.GetData(serverProjectGuid, projectDocument.ProjectDirectory);
            var verifGuids = projectDocument.GetTranslationDocumentOrViewInfo(translationGuid);
            if (verifGuids.IsView)
            {
                return verifGuids.ViewInfo.MemberDocuments.Any(guid => IsGuidWithinTimeBasedAssignments(ltData, guid));
            }
            else
            {
                return IsGuidWithinTimeBasedAssignments(ltData, translationGuid);
            }
        }

        /// <summary>
        /// True if some assignment is billed by Time and belongs to guid.
        /// </summary>
        private static bool IsGuidWithinTimeBasedAssignments(this LTLocalCopyReadonlyData data, Guid guid)
        {
            return data.Assignments.Any(d => d.Unit == Controls.LanguageTerminal.PersistedData.LTLocalCopyData.Units.Time && d.DocumentId == guid);
        }
    }
}
