/*
 * Saves report data received for a local copy into the project through a ReportsManager. Analysis
 * reports go to their own updater first, then post-translation analysis reports to theirs. A
 * static InProgress flag, set by a disposable scope, makes a nested call throw instead of running.
 */
using System;
using System.Linq;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;
using RentaZo.Project.POVReports.LocalCopySync;

namespace RentaZo.Project.Synchronization
{
    class LocalCopyReportSyncHelper
    {
        private ReportsManager reportController;
        /// <summary>
        /// Shared by all instances, and true only while a SaveIntoProject call is inside its scope.
        /// </summary>
        public static bool InProgress = false;

        public LocalCopyReportSyncHelper(ReportsManager reportController)
        {
            this.reportController = reportController;
        }

        class WorkingScope : IDisposable
        {
            public WorkingScope()
            {
                InProgress = true;
            }

            public void Dispose()
            {
                InProgress = false;
            }
        }

        private static IDisposable getWorkingScope()
        {
            if (InProgress)
            {
                // A second entry throws before the flag is touched, so the running call's Dispose
                // still clears it.
                throw new InvalidOperationException("recursion");
            }
            return new WorkingScope();
        }

        internal void SaveIntoProject(ServerProjectDocumentReportDataForLocalCopy localCopyReports)
        {
            using (getWorkingScope())
            {
                // The null check is inside the using block, so the flag is still set and cleared
                // for null input.
                if (localCopyReports == null)
                {
                    return;
                }

                if (localCopyReports.AnalysisReports != null && localCopyReports.AnalysisReports.Any())
                {
                    new LocalCopyReportUpdaterAnalysis(reportController).SaveIntoProject(localCopyReports.AnalysisReports);
                }

                if (localCopyReports.PTAReports != null && localCopyReports.PTAReports.Any())
                {
                    new LocalCopyReportUpdaterPTA(reportController).SaveIntoProject(localCopyReports.PTAReports);
                }
            }
        }
    }
}
