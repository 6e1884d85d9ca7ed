/*
 * Keeps the report overview of one project, local or on a server, in a Report holding an entry per
 * language. A local controller loads each language from a binary cache file under the project
 * directory and rewrites all entries after every successful calculation. A remote controller
 * starts with empty entries and fills them through UpdateReportsFromServer. Calculations run as
 * CalculateReportsController jobs, and their result is merged with Report.UpdateWith.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Remoting;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Translation;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.Common.Job;
using Bridarix.Utils;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.LogicAndData.POVReports
{
    public class ReportController
    {
        /// <summary>
        /// Cache files live in "&lt;projectDirectory&gt;/Overview Cache", one per language; for
        /// code "de" the skeleton gives "cache_de.bin".
        /// </summary>
        private const string overviewCacheDirectoryName = "Overview Cache";
        private const string overviewCacheFileNameSkeleton = "cache_{0}.bin";

        private Report report;
        private string projectDirectory;

        private bool isLocalProject;
        private string remoteServerUrl;
        /// <summary>
        /// remoteServerUrl and serverProjectGuid are set only for remote controllers, and
        /// projectDirectory only for local ones.
        /// </summary>
        private Guid serverProjectGuid;

        /// <summary>
        /// Private so that instances come only from the two factory methods, which fix the local or
        /// remote mode.
        /// </summary>
        private ReportController() { }

        public static ReportController CreateForLocalProject(string projectDirectory,
            IEnumerable<string> languageCodes)
        {
            if (String.IsNullOrEmpty(projectDirectory)) { throw new ArgumentNullException(); }
            if (languageCodes == null) { throw new ArgumentNullException(); }

            ReportController result = new ReportController()
            {
                projectDirectory = projectDirectory,
                isLocalProject = true,
                report = new Report()
            };

            foreach (string langCode in languageCodes)
            {
                // A language with a cache file gets the deserialized entry, which must pass
                // SetReportForLang's checks. One without gets an empty entry, so every listed
                // language has an entry afterwards.
                string cacheFilePath = Path.Combine(result.getCacheDirectory(),
                    String.Format(overviewCacheFileNameSkeleton, langCode));
                if (SafeSaveLoadFileStream.FileExists(cacheFilePath))
                {
                    ReportForLang langReport = 
                        (ReportForLang)SerializationHelper.DeserializeBinary(
                        typeof(ReportForLang), cacheFilePath);
                    result.report.SetReportForLang(langCode, langReport);
                }
                else
                {
                    result.report.CreateEmptyForLanguage(langCode);
                }
            }

            return result;
        }

        public static ReportController CreateForRemoteProject(
            string serverUrl, Guid serverProjectGuid,
            IEnumerable<string> languageCodes)
        {
            if (String.IsNullOrEmpty(serverUrl)) { throw new ArgumentNullException(); }
            if (languageCodes == null) { throw new ArgumentNullException(); }

            // No cache is read for remote projects; entries stay empty until
            // UpdateReportsFromServer runs.
            ReportController result = new ReportController()
            {
                projectDirectory = null,
                isLocalProject = false,
                report = new Report(),
                remoteServerUrl = serverUrl,
                serverProjectGuid = serverProjectGuid
            };

            foreach (string langCode in languageCodes)
            {
                result.report.CreateEmptyForLanguage(langCode);
            }

            return result;
        }

        public void UpdateReportsFromServer(IEnumerable<string> languageCodes)
        {
            // The server's cached report for the given languages is merged with UpdateWith, so
            // calculated reports replace stored ones and new languages are added. A null reply
            // changes nothing.
            if (isLocalProject) { throw new InvalidOperationException(); }

            using (RemotingInvocationContext ric = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
            {
                IServerProjectManager serverProjectManager =
                    (IServerProjectManager)RemotingClientHelper.Instance.GetObject(
                    typeof(IServerProjectManager), remoteServerUrl, "ServerProjectManager");
                Report reportFromServer = (Report)serverProjectManager.GetCachedReport(
                    serverProjectGuid,
                    new ServerProjectGetReportOptions()
                    {
                        LanguageCodes = new List<string>(languageCodes).ToArray()
                    });
                if (reportFromServer != null)
                {
                    report.UpdateWith(reportFromServer);
                }
            }
        }

        private string getCacheDirectory()
        {
            // Throws for remote controllers, so callers that touch cache files first check
            // isLocalProject.
            if (!isLocalProject) { throw new InvalidOperationException(); }

            return Path.Combine(projectDirectory, overviewCacheDirectoryName);
        }

        /// <summary>
        /// Writes every language entry, not only those just calculated. Remote controllers save
        /// nothing.
        /// </summary>
        private void saveReports()
        {
            if (isLocalProject)
            {
                foreach (KeyValuePair<string, ReportForLang> kvp in report)
                {
                    string cacheFilePath = Path.Combine(getCacheDirectory(),
                        String.Format(overviewCacheFileNameSkeleton, kvp.Key));
                    SerializationHelper.SerializeBinary(kvp.Value, cacheFilePath);
                }
            }
        }

        public void OnLanguageRemovedFromProject(string languageCode)
        {
            if (String.IsNullOrEmpty(languageCode)) { throw new ArgumentNullException(); }

            // The in-memory entry goes first. The cache file is deleted only for local projects
            // and only if it exists.
            report.Remove(languageCode);
            if (isLocalProject)
            {
                string cacheFilePath = Path.Combine(getCacheDirectory(),
                    String.Format(overviewCacheFileNameSkeleton, languageCode));
                if (File.Exists(cacheFilePath))
                {
                    File.Delete(cacheFilePath);
                }
            }
        }

        public void OnLanguageAddedToProject(string languageCode)
        {
            if (String.IsNullOrEmpty(languageCode)) { throw new ArgumentNullException(); }

            // Replaces any existing entry with an empty one. Nothing reaches the cache until the
            // next successful calculation saves all entries.
            report.CreateEmptyForLanguage(languageCode);
        }



        /// <summary>
        /// A null langCode asks for the combined status of all languages, as Report.GetReportStatus
        /// decides.
        /// </summary>
        public ReportStatusInfo GetProgressReportStatus(string langCode)
        {
            return report.GetReportStatus(ReportType.Progress, langCode);
        }

        public ReportStatusInfo GetAnalysisReportStatus(string langCode) 
        {
            return report.GetReportStatus(ReportType.Analysis, langCode);
        }

        public ReportStatusInfo GetPostTransAnalysisReportStatus(string langCode)
        {
            return report.GetReportStatus(ReportType.PostTransAnalysis, langCode);
        }

        public ReportForLang GetReportForLang(string langCode)
        {
            if (String.IsNullOrEmpty(langCode)) { throw new ArgumentNullException(); }

            return report.GetReportForLang(langCode);
        }

        /// <summary>
        /// Merges every language entry into a new aggregate. With no languages, the fresh aggregate
        /// is returned as is.
        /// </summary>
        public ReportAggregatedForLanguages GetReportForAllLang()
        {
            ReportAggregatedForLanguages result = new ReportAggregatedForLanguages();
            foreach (KeyValuePair<string, ReportForLang> kvp in report)
            {
                result.MergeWith(kvp.Value);
            }
            return result;
        }

        public void RefreshProgressReport(ProjectDocumentBase projectDoc, string langCode)
        {
            // Each Refresh method builds a calculation job for one report kind over the given
            // document and language, owned by the main window, and passes it to executeReportsJob.
            executeReportsJob(new CalculateReportsController(RentaZoApp.Instance.MainWindow, projectDoc,
                RentaZo.Project.POVReports.Reports.Progress, langCode));
        }

        public void RefreshAnalysisReport(ProjectDocumentBase projectDoc, string langCode,
            AnalysisReportSettings settings)
        {
            executeReportsJob(new CalculateReportsController(RentaZoApp.Instance.MainWindow, 
                projectDoc, RentaZo.Project.POVReports.Reports.Analysis, langCode, settings));
        }

        public void RefreshPostTransAnalysisReport(ProjectDocumentBase projectDoc, string langCode)
        {
            executeReportsJob(new CalculateReportsController(RentaZoApp.Instance.MainWindow,
                projectDoc, RentaZo.Project.POVReports.Reports.PostTranslation, langCode));
        }

        private void executeReportsJob(CalculateReportsController job)
        {
            // Only a job that finished successfully updates the stored reports and, for local
            // projects, rewrites the cache files. Any other outcome leaves both as they were.
            job.ExecuteWithProgressForm();
            if (job.JobInfo.IsFinishedsuccessfully)
            {
                report.UpdateWith(job.Report);
                saveReports();
            }
        }
    }
}
