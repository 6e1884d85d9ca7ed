/*
 * Stores, lists, loads, deletes and exports a project's reports, sending each call to a local,
 * file-based implementation or a remote, server-based one, chosen once by the factory method that
 * built the instance. The local side writes each report as a binary file in a Reports folder under
 * the project directory and keeps a ReportsRegistry of report infos plus a document-to-report
 * index, saved as an XML and binary pair. The remote side downloads that registry from the server,
 * reuses it for a short time, fetches full reports on demand and refuses most operations on
 * servers older than ReportsV2. Both sides keep recently loaded reports in a DataCache looked up
 * by report ID. Export methods load a report through GetReport, build a ReportExporter and write
 * semicolon-separated (or change-track html/zip) output to a dialog-chosen or given path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using RentaZo.Project.Dialogs.Reports;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.POVReports;
using RentaZo.Project.Reports;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.LogicAndData.POVReports
{
    /// <summary>
    /// Provides all the necessary actions for managing reports.
    /// </summary>
    public class ReportsManager
    {
        /// <summary>
        /// Minimum server version for remote report operations; below it getRegistry uses an empty
        /// registry, and GetReport, CreateReport and DeleteReport throw InvalidOperationException.
        /// </summary>
        public static readonly RentaZoVersion ReportsV2 = new RentaZoVersion(5, 0, 0);

        /// <summary>
        /// Set once by the factory methods and decides which implementation field is used; only the
        /// matching field is assigned, so every dispatching method tests this flag before touching
        /// either one.
        /// </summary>
        private bool isLocalProject;
        private LocalReportsManager _localManagerImpl;
        private RemoteReportsManager _remoteManagerImpl;

        /// <summary>
        /// Private so that instances come only from the two factory methods, which set the
        /// implementation field that matches isLocalProject.
        /// </summary>
        private ReportsManager()
        {
        }

        /// <summary>
        /// Building the local implementation creates the Reports folder if missing and loads any
        /// saved registry, so this call touches the file system.
        /// </summary>
        public static ReportsManager CreateForLocalProject(ProjectDocument projectDocument)
        {
            if (projectDocument == null)
                throw new ArgumentNullException("projectDocument");

            return new ReportsManager() {
                _localManagerImpl = new LocalReportsManager(projectDocument),
                isLocalProject = true
            };
        }

        /// <summary>
        /// Only keeps the document; the remote registry is downloaded lazily on the first listing
        /// call.
        /// </summary>
        public static ReportsManager CreateForRemoteProject(ServerProjectDocument projectDoc)
        {
            if (projectDoc == null)
                throw new ArgumentNullException("projectDoc");

            return new ReportsManager() {
                isLocalProject = false,
                _remoteManagerImpl = new RemoteReportsManager(projectDoc)
            };
        }

        /// <summary>
        /// Only the remote side holds a downloaded copy of the registry; clearing it makes the next
        /// listing fetch from the server. The local registry lives in memory and is saved on every
        /// change, so there is nothing to invalidate.
        /// </summary>
        internal void InvalidateReportsRegistry()
        {
            if (!isLocalProject)
                _remoteManagerImpl.InvalidateReportsRegistry();
        }

        /// <summary>
        /// forceDownload matters only for remote projects, where it bypasses the two-minute reuse
        /// of the registry in getRegistry.
        /// </summary>
        internal IEnumerable<ReportInfo> ListReports(bool forceDownload = false)
        {
            return isLocalProject ? _localManagerImpl.ListReports() : _remoteManagerImpl.ListReports(forceDownload);
        }

        /// <summary>
        /// For remote projects this may download the registry again, with per-document data, if the
        /// held copy was fetched without it.
        /// </summary>
        internal IEnumerable<ReportInfo> ListReportsForDocument(Guid docGuid)
        {
            return isLocalProject ? _localManagerImpl.ListReportsOfDocument(docGuid) : _remoteManagerImpl.ListReportsOfDocument(docGuid);
        }

        /// <summary>
        /// Lazy iterator, so the registry is read when the caller enumerates. A null lang returns
        /// every analysis report; otherwise only reports whose languages include lang.
        /// </summary>
        internal IEnumerable<ReportInfo> ListAnalysisReports(string lang)
        {
            foreach (var rep in ListReports(false))
                if (rep.ReportType == ReportType.Analysis && (lang == null || rep.ContainsLanguage(lang)))
                    yield return rep;
        }

        internal IEnumerable<ReportInfo> ListChangeTrackedReports(string lang)
        {
            foreach (var rep in ListReports())
                if (rep.ReportType == ReportType.ChangeTrack && (lang == null || rep.ContainsLanguage(lang)))
                    yield return rep;
        }

        internal IEnumerable<ReportInfo> ListPostTranslationReports(string lang)
        {
            foreach (var rep in ListReports(false))
                if (rep.ReportType == ReportType.PostTransAnalysis && (lang == null || rep.ContainsLanguage(lang)))
                    yield return rep;
        }

        internal IEnumerable<ReportInfo> ListProgressReports(string lang)
        {
            foreach (var rep in ListReports(false))
                if (rep.ReportType == ReportType.Progress && (lang == null || rep.ContainsLanguage(lang)))
                    yield return rep;
        }

        /// <summary>
        /// Three edit distance variants are grouped together, matching the single EditDistance
        /// file-name label used when exporting.
        /// </summary>
        internal IEnumerable<ReportInfo> ListEditDistanceReports(string lang)
        {
            foreach (var rep in ListReports(false))
                if ((rep.ReportType == ReportType.EditDistance || rep.ReportType == ReportType.LevenshteinEditDistance || rep.ReportType == ReportType.FuzzyEditDistance)
                    && (lang == null || rep.ContainsLanguage(lang)))
                yield return rep;
        }

        internal IEnumerable<ReportInfo> ListEditTimeReports(string lang)
        {
            foreach (var rep in ListReports(false))
                if (rep.ReportType == ReportType.EditingTime
                    && (lang == null || rep.ContainsLanguage(lang)))
                    yield return rep;
        }

        internal IEnumerable<ReportInfo> ListReviewerChangeReports(string lang)
        {
            foreach (var rep in ListReports(false))
                if (rep.ReportType == ReportType.ReviewerChange
                    && (lang == null || rep.ContainsLanguage(lang)))
                    yield return rep;
        }

        /// <summary>
        /// Wraps the WinForms owner in an IParentForm and forwards to the overload below.
        /// </summary>
        public void CreateReport(ReportJobParams createJobParams, Form ownerForm)
        {
            CreateReport(createJobParams, ParentForm.CreateParentForm(ownerForm));
        }

        /// <summary>
        /// Local projects calculate the report in a client job and save it to disk; remote projects
        /// have the server calculate it and only add the result to the in-memory registry and
        /// cache.
        /// </summary>
        public void CreateReport(ReportJobParams createJobParams, IParentForm ownerForm)
        {
            if (createJobParams == null)
                throw new ArgumentNullException("createJobParams");

            if (isLocalProject)
                _localManagerImpl.CreateReport(createJobParams, ownerForm);
            else
                _remoteManagerImpl.CreateReport(createJobParams, ownerForm);
        }

        /// <summary>
        /// For remote projects the job's Result is cast to CalculateReportJobResult and added only
        /// to the in-memory registry and cache; nothing is written to disk or sent to the server
        /// here.
        /// </summary>
        public void StoreReport(CalculateReportsJob calculateJob)
        {
            if (calculateJob == null)
                throw new ArgumentNullException("calculateJob");

            if (isLocalProject)
                _localManagerImpl.StoreReport(calculateJob);
            else
                _remoteManagerImpl.AddReportToLocalCache((CalculateReportJobResult)calculateJob.Result);
        }

        /// <summary>
        /// Stores reports that are already built: local projects write each one to disk, remote
        /// projects only add them to the in-memory registry and cache.
        /// </summary>
        public void StoreReport(params RentaZo.Project.POVReports.Report[] reports)
        {
            if (reports == null)
                throw new ArgumentNullException("reprots");

            if (isLocalProject)
                _localManagerImpl.StoreReport(reports);
            else
                _remoteManagerImpl.StoreReport(reports);
        }

        /// <summary>
        /// Local deletion removes the report files and registry entries; remote deletion is done on
        /// the server and requires ReportsV2.
        /// </summary>
        internal void DeleteReport(params ReportInfo[] ri)
        {
            if (ri == null)
                throw new ArgumentNullException("ri");

            if (isLocalProject)
                _localManagerImpl.DeleteReport(ri);
            else
                _remoteManagerImpl.DeleteReport(ri);
        }

        /// <summary>
        /// Interactive export through a save dialog; a non-null targetLang exports that language's
        /// part of the report, null exports the whole report.
        /// </summary>
        internal void ExportReport(ReportInfo reportInfo, ProjectDocumentBase projectDoc, string targetLang)
        {
            exportReportImpl(reportInfo, projectDoc, targetLang, null);
        }

        /// <summary>
        /// Non-interactive export to fileName; this resolves to the second exportReportImpl
        /// overload, which writes without a dialog and falls back to UTF-8 when no encoding is
        /// given.
        /// </summary>
        internal void ExportReport(ReportInfo reportInfo, ProjectDocumentBase projectDoc, string targetLang, string fileName, Encoding fileEncoding = null)
        {
            exportReportImpl(reportInfo, projectDoc, targetLang, null, fileName, fileEncoding);
        }

        /// <summary>
        /// Restricts the export to one document, taking the target language and the proposed file
        /// name from that document.
        /// </summary>
        internal void ExportReportDocument(ReportInfo reportInfo, ProjectDocumentBase projectDoc, DocumentInfo documentInfo)
        {
            exportReportImpl(reportInfo, projectDoc, documentInfo.TargetLangCode, documentInfo);
        }

        /// <summary>
        /// Builds the exporter first because the change-track branch needs it to choose the
        /// extension and file name, then proposes a name, shows the save dialog and writes the
        /// chosen file. Cancelling the dialog returns without writing anything.
        /// </summary>
        private void exportReportImpl(ReportInfo ri, ProjectDocumentBase projectDoc, string targetLang, DocumentInfo documentInfo)
        {
            if (ri == null)
                throw new ArgumentNullException("ri");

            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                var exporter = initReportExporter(ri, targetLang, documentInfo);

                // Local projects use the document name or the project name; remote projects ask
                // the server for the server project's name and fall back to empty when projectDoc
                // is not a ServerProjectDocument.
                string projectName = string.Empty;
                if (isLocalProject)
                {
                    projectName = documentInfo != null ? documentInfo.Name : projectDoc.Name;
                }
                else
                {
                    // The manager is created with GUI disabled, and is created even when the cast
                    // below fails.
                    IServerProjectManager spManager = (IServerProjectManager)RemotingObjectFactory.GetServerProjectManager(projectDoc.ServerURLForServerProject, RemotingGuiBehavior.GuiDisabled);
                    var serverProjectDoc = projectDoc as ServerProjectDocument;
                    projectName = serverProjectDoc == null ? string.Empty : spManager.GetServerProjectInfo(serverProjectDoc.ServerProjectGuid).Name;
                }
                exporter.SetParentServerProjectName(projectName);

                dlg.AddExtension = true;
                // CSV is the default; only change-track reports switch the extension.
                string extension = "csv";
                string reportTypeName;
                // Maps the report type to a localized label for the proposed file name; a type not
                // listed throws ArgumentOutOfRangeException before the dialog is shown.
                switch (ri.ReportType)
                {
                    case ReportType.Progress:
                        reportTypeName = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.ReportType.Progress");
                        break;
                    case ReportType.Analysis:
                        reportTypeName = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.ReportType.Analysis");
                        break;
                    case ReportType.PostTransAnalysis:
                        reportTypeName = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.ReportType.PostTranslation");
                        break;
                    case ReportType.EditingTime:
                        reportTypeName = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.ReportType.EditingTime");
                        break;
                    case ReportType.EditDistance:
                    case ReportType.LevenshteinEditDistance:
                    case ReportType.FuzzyEditDistance:
                        reportTypeName = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.ReportType.EditDistance");
                        break;
                    case ReportType.ReviewerChange:
                        reportTypeName = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.ReportType.ReviewerChange");
                        break;
                    case ReportType.ChangeTrack:
                        reportTypeName = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.ReportType.ChangeTrack");
                        // Several change-track files are bundled as zip; a single one is exported
                        // as html.
                        extension = exporter.CheckMultipleCtReportFiles() ? "zip" : "html";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                dlg.DefaultExt = extension;
                // Change-track names are project name, middle part and timestamp: project "P",
                // Reviewer1VsTranslator, several files and grouping G give
                // "P_Review1_G_<yyyy-MM-dd-HH-mm>.zip". Other types use
                // "<label>-<yyyy-MM-dd.HH.mm>-<name>.csv", where name is the document name for a
                // single-document export, else the project name.
                if (ri.ReportType == ReportType.ChangeTrack)
                {
                    // GetReport checks the cache by ID before loading, so this lookup can reuse
                    // the report loaded in initReportExporter.
                    var rep = GetReport(ri);
                    dlg.FileName = string.Format("{0}{1}_{2}.{3}", projectName,
                        getChangeTrackedDocumentDefaultName(rep, exporter),
                        ri.Created.ToString("yyyy-MM-dd-HH-mm"), extension);
                }
                else
                    dlg.FileName = string.Format("{0}-{1}-{2}.{3}", reportTypeName,
                        ri.Created.ToString("yyyy-MM-dd.HH.mm"), documentInfo == null ? projectDoc.Name : documentInfo.Name, extension);
                dlg.OverwritePrompt = true;
                string fileFilter;
                // The filter label follows the chosen extension; anything other than zip or html
                // is labelled as CSV.
                switch (extension)
                {
                    case "zip":
                        fileFilter = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileFilter.ZIP");
                        break;
                    case "html":
                        fileFilter = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileFilter.HTML");
                        break;
                    default:
                        fileFilter = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileFilter.CSV");
                        break;

                }
                // Builds one filter of the form "Label (*.ext)|*.ext", so the dialog offers only
                // the chosen extension.
                dlg.Filter = fileFilter + " (*." + extension + ")|*." + extension;
                if (dlg.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm) != DialogResult.OK) return;

                // append is false, so an existing file is overwritten; this path always writes
                // UTF-8, unlike the file-name overload, which accepts an encoding.
                using (StreamWriter wr = new StreamWriter(dlg.FileName, false, Encoding.UTF8))
                {

                    // Edit distance reports with ShowResultsForEachFile set are written by a
                    // DetailedEditDistanceReportExporter with its own per-file layout, also
                    // separated by ";"; every other case uses the exporter built above.
                    if (ri.ReportType == ReportType.EditDistance || ri.ReportType == ReportType.LevenshteinEditDistance || ri.ReportType == ReportType.FuzzyEditDistance)
                    {
                        var reportLogic = (EditDistanceReports)GetReport(ri);

                        if (reportLogic.Settings.ShowResultsForEachFile == true)
                        {
                            DetailedEditDistanceReportExporter detailedDistanceReportExporter = new DetailedEditDistanceReportExporter(reportLogic, ";");
                            detailedDistanceReportExporter.Export(wr);
                        }
                        else
                            exporter.Export(wr);
                    }
                    else
                        exporter.Export(wr);
                }
            }
        }

        /// <summary>
        /// Chooses what the exporter covers. A given document limits output to that document's
        /// GUID; otherwise a target language selects rep.ReportsByLang[targetLang]; with neither,
        /// the whole report is passed as a one-element list. The language and whole-report cases
        /// use ";" as column separator.
        /// </summary>
        private ReportExporter initReportExporter(ReportInfo ri, string targetLang, DocumentInfo documentInfo)
        {
            var rep = GetReport(ri);
            ReportExporter exporter;

            if (documentInfo == null)
            {
                if (targetLang != null)
                {
                    exporter = new ReportExporter(rep, rep.ReportsByLang[targetLang], ";");
                }
                else
                {
                    var reps = new List<RentaZo.Project.POVReports.Report>();
                    reps.Add(rep);
                    exporter = new ReportExporter(reps, ";", null);
                }
            }
            else
            {
                exporter = new ReportExporter(rep, new Guid[] { documentInfo.DocumentGuid });
            }
            
            return exporter;
        }
        
        /// <summary>
        /// Builds the middle part of a change-track file name. With several result files it returns
        /// "_Review1" for Reviewer1VsTranslator or "_Review2" for any other comparison, then "_"
        /// and the grouping name, e.g. "_Review2_G"; with one file it returns the first report file
        /// name of the first result, or empty.
        /// </summary>
        private string getChangeTrackedDocumentDefaultName(RentaZo.Project.POVReports.Report report, ReportExporter exporter)
        {
            var settings = report.Settings.ChangeTrackReportSettings;
            string replace;
            var fileNames = exporter.GetChangeTrackReport();
            string ctFileName = "";
            // Checks the result count, the null file list and its count so that ctFileName stays
            // empty instead of throwing when there are no file names.
            if (fileNames.Count > 0 && fileNames[0].Result.ReportFileNames != null && fileNames[0].Result.ReportFileNames.Count > 0)
                ctFileName = fileNames[0].Result.ReportFileNames[0];

            if (settings.ComparedVersions == ChangeTrackedReportComparedVersions.Reviewer1VsTranslator)
                replace = "_Review1";
            else
                replace = "_Review2";

            if (exporter.CheckMultipleCtReportFiles())
                return string.Format("{0}_{1}", replace, settings.ReportGrouping.ToString());
            else return ctFileName;
        }

        /// <summary>
        /// Writes straight to fileName with no dialog, defaulting to UTF-8 when fileEncoding is
        /// null. Unlike the dialog overload it has no special handling for edit distance or
        /// change-track reports and always calls exporter.Export.
        /// </summary>
        private void exportReportImpl(ReportInfo ri, ProjectDocumentBase projectDoc, string targetLang, DocumentInfo documentInfo, string fileName, Encoding fileEncoding = null)
        {
            if (ri == null)
                throw new ArgumentNullException("ri");

            if (fileEncoding == null)
                fileEncoding = Encoding.UTF8;

            // The exporter's scope is chosen exactly as in initReportExporter: document, then
            // target language, then the whole report.
            var rep = GetReport(ri);
            ReportExporter exporter;

            if (documentInfo == null)
            {
                if (targetLang != null)
                {
                    exporter = new ReportExporter(rep, rep.ReportsByLang[targetLang], ";");
                }
                else
                {
                    var reps = new List<RentaZo.Project.POVReports.Report>();
                    reps.Add(rep);
                    exporter = new ReportExporter(reps, ";", null);
                }
            }
            else
            {
                exporter = new ReportExporter(rep, new Guid[] { documentInfo.DocumentGuid });
            }

            // append is false, so an existing file at fileName is overwritten.
            using (StreamWriter wr = new StreamWriter(fileName, false, fileEncoding))
            {
                exporter.Export(wr);
            }
        }

        /// <summary>
        /// Returns the full report for a registry entry: locally from the cache or the report file,
        /// remotely from the cache or the server.
        /// </summary>
        internal RentaZo.Project.POVReports.Report GetReport(ReportInfo ri)
        {
            if (ri == null)
                throw new ArgumentNullException("ri");

            return isLocalProject ? _localManagerImpl.GetReport(ri) : _remoteManagerImpl.GetReport(ri); 
        }

        /// <summary>
        /// Exports several reports of one type into one CSV summary. Only manually created or
        /// automated-action reports count; the user picks a date range and the reports inside it
        /// are written newest first. Only Progress, Analysis and PostTransAnalysis are accepted;
        /// other types reach the ArgumentOutOfRangeException only after the date dialog.
        /// </summary>
        internal void ExportSummaryContentReport(ReportType reportType)
        {
            var reports = ListReports().Where(rep => rep.ReportType == reportType && (rep.CreationMethod == ReportCreationMethod.Manual || rep.CreationMethod == ReportCreationMethod.AutomatedAction)).ToList();
            if (reports.Count == 0)
            {
                MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.SummaryContentReport.NoReport.Text"),
                    RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.SummaryContentReport.NoReport.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (var dlg = new ExportSummaryContentReportForm())
            {
                // The start date is preset to the oldest candidate's creation time, converted to
                // local time like the dates compared below.
                dlg.StartDate = reports.OrderBy(r => r.Created).First().Created.ToLocalTime();
                if (dlg.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm) != DialogResult.OK) return;
                // Both ends of the range are inclusive and compared in local time; when nothing is
                // left a separate message is shown and the export stops.
                reports = reports.Where(r => r.Created.ToLocalTime() >= dlg.StartDate && r.Created.ToLocalTime() <= (dlg.EndDate)).ToList();
                if (reports.Count == 0)
                {
                    MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.SummaryContentReport.NoReport.Text.AfterFilter"),
                        RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.SummaryContentReport.NoReport.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.AddExtension = true;
                dlg.DefaultExt = ".csv";
                string reportTypeName;
                switch (reportType)
                {
                    case ReportType.Progress:
                        reportTypeName = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.ReportType.Progress");
                        break;
                    case ReportType.Analysis:
                        reportTypeName = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.ReportType.Analysis");
                        break;
                    case ReportType.PostTransAnalysis:
                        reportTypeName = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.ReportType.PostTranslation");
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                dlg.FileName = string.Format("{0}-{1}.csv", reportTypeName, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileName.SummaryContent"));
                dlg.OverwritePrompt = true;
                dlg.Filter = string.Format("{0} (*.csv)|*.csv", RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Export.FileFilter"));
                if (dlg.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm) != DialogResult.OK) return;

                // Select is deferred, so each GetReport call, which may read a file or contact the
                // server, happens when ReportExporter enumerates the sequence rather than here.
                var exporter = new ReportExporter(reports.OrderByDescending(r => r.Created).Select(ri => GetReport(ri)), ";", null)
                {
                    // The extra columns let rows from different reports and languages be told
                    // apart in the one file.
                    IncludeColumnReportCreationDate = true,
                    IncludeColumnTargetLang = true
                };

                using (StreamWriter wr = new StreamWriter(dlg.FileName, false, Encoding.UTF8))
                {
                    exporter.Export(wr);
                }
            }
        }

        /// <summary>
        /// Manages reports for local projects
        /// </summary>
        private class LocalReportsManager
        {
            /// <summary>
            /// Folder under the project directory that holds every report file and both registry
            /// files; Reports.xml holds the report list and Reports.bin the document index.
            /// </summary>
            private const string DirectoryName = "Reports";
            private const string ReportsRegistryFileName = "Reports.xml";
            private const string ReportsRegistryBinFileName = "Reports.bin";

            private readonly ProjectDocument projectDoc;

            private readonly string localStoragePath;
            /// <summary>
            /// Starts empty, so a project with no saved registry has no reports; the constructor
            /// replaces it when Reports.xml exists.
            /// </summary>
            private readonly ReportsManager.ReportsRegistry reportsRegistry = new ReportsRegistry();
            /// <summary>
            /// Keeps recently loaded reports (constructed with 10) so that repeated GetReport calls
            /// for the same ID skip deserializing the file.
            /// </summary>
            private readonly DataCache<RentaZo.Project.POVReports.Report> cachedReports = new DataCache<RentaZo.Project.POVReports.Report>(10);

            /// <summary>
            /// Creates the Reports folder if it does not exist, then loads the registry in two
            /// steps, list first and document index second.
            /// </summary>
            internal LocalReportsManager(ProjectDocument projectDoc)
            {
                if (projectDoc == null)
                    throw new ArgumentNullException("projectDoc");
                
                this.projectDoc = projectDoc;
                
                localStoragePath = Path.Combine(projectDoc.ProjectDirectory, DirectoryName);
                if (!Directory.Exists(localStoragePath))
                    Directory.CreateDirectory(localStoragePath);

                string storagePathXml = Path.Combine(localStoragePath, ReportsRegistryFileName);

                // The XML file supplies the report list; Documents is XmlIgnore, so it cannot come
                // from this file.
                if (File.Exists(storagePathXml))
                {
                    reportsRegistry = SerializationHelper.DeserializeXML<ReportsRegistry>(storagePathXml);
                }

                string storagePath = Path.Combine(localStoragePath, ReportsRegistryBinFileName);

                // Only Documents is taken from the binary file, since List is NonSerialized there
                // and was already loaded from XML. If only one of the two files exists, the other
                // part stays empty.
                if (File.Exists(storagePath))
                {
                    reportsRegistry.Documents = ((ReportsRegistry)SerializationHelper.DeserializeBinary(typeof(ReportsRegistry), storagePath)).Documents;
                }

            }

            /// <summary>
            /// Writes both files each time so the XML list and the binary index stay in step; each
            /// registry change in this class is followed by a call here.
            /// </summary>
            private void saveReportsRegitry()
            {
                SerializationHelper.SerializeXML(reportsRegistry, Path.Combine(localStoragePath, ReportsRegistryFileName));
                SerializationHelper.SerializeBinary(reportsRegistry, Path.Combine(localStoragePath, ReportsRegistryBinFileName));
            }

            internal IEnumerable<ReportInfo> ListReports()
            {
                return reportsRegistry.ListReports();
            }

            internal IEnumerable<ReportInfo> ListReportsOfDocument(Guid documentGuid)
            {
                return reportsRegistry.GetReportsOfDocument(documentGuid);
            }

            /// <summary>
            /// Runs the calculation with a progress form, then stores whatever it produced; a job
            /// that did not finish successfully stores nothing.
            /// </summary>
            internal void CreateReport(ReportJobParams createJobParams, IParentForm ownerForm)
            {
                if (createJobParams == null)
                    throw new ArgumentNullException("createJobParams");

                var job = new CalculateReportsJob(projectDoc, createJobParams);

                ClientJobExecuter.ExecuteWithProgressForm(job, ownerForm, false, false);

                StoreReport(job);
            }

            /// <summary>
            /// For each type the job was asked to calculate, the report is written to its own
            /// binary file named by Info.FileName, registered with its document GUIDs and cached.
            /// The registry files are saved once at the end; only analysis reports also update
            /// analyzed sizes.
            /// </summary>
            internal void StoreReport(CalculateReportsJob job)
            {
                if (job.JobInfo.IsFinishedsuccessfully)
                {
                    if (job.IsReportTypeToCalculate(ReportTypes.Progress))
                    {
                        SerializationHelper.SerializeBinary(job.ProgressReport, Path.Combine(localStoragePath, job.ProgressReport.Info.FileName));
                        reportsRegistry.AddReport(job.ProgressReport.Info, job.ProgressReport.ListDocuments());
                        cachedReports.Add(job.ProgressReport);
                    }

                    if (job.IsReportTypeToCalculate(ReportTypes.Analysis))
                    {
                        SerializationHelper.SerializeBinary(job.AnalysisReport, Path.Combine(localStoragePath, job.AnalysisReport.Info.FileName));
                        reportsRegistry.AddReport(job.AnalysisReport.Info, job.AnalysisReport.ListDocuments());
                        cachedReports.Add(job.AnalysisReport);

                        // Updates the documents' analyzed sizes from the new analysis report.
                        DocumentAnalyzedSize.DocumentAnalyzedSizeUpdater.UpdateAfterNewAnalysisReport(projectDoc, job.AnalysisReport);
                    }

                    if (job.IsReportTypeToCalculate(ReportTypes.PostTranslation))
                    {
                        SerializationHelper.SerializeBinary(job.PostTranReport, Path.Combine(localStoragePath, job.PostTranReport.Info.FileName));
                        reportsRegistry.AddReport(job.PostTranReport.Info, job.PostTranReport.ListDocuments());
                        cachedReports.Add(job.PostTranReport);
                    }

                    if (job.IsReportTypeToCalculate(ReportTypes.EditDistance))
                    {
                        SerializationHelper.SerializeBinary(job.EditDistanceReport, Path.Combine(localStoragePath, job.EditDistanceReport.Info.FileName));
                        reportsRegistry.AddReport(job.EditDistanceReport.Info, job.EditDistanceReport.ListDocuments());
                        cachedReports.Add(job.EditDistanceReport);
                    }

                    if (job.IsReportTypeToCalculate(ReportTypes.EditingTime))
                    {
                        SerializationHelper.SerializeBinary(job.EditTimeReport, Path.Combine(localStoragePath, job.EditTimeReport.Info.FileName));
                        reportsRegistry.AddReport(job.EditTimeReport.Info, job.EditTimeReport.ListDocuments());
                        cachedReports.Add(job.EditTimeReport);
                    }

                    if (job.IsReportTypeToCalculate(ReportTypes.ReviewerChange))
                    {
                        SerializationHelper.SerializeBinary(job.ReviewerChangeReport, Path.Combine(localStoragePath, job.ReviewerChangeReport.Info.FileName));
                        reportsRegistry.AddReport(job.ReviewerChangeReport.Info, job.ReviewerChangeReport.ListDocuments());
                        cachedReports.Add(job.ReviewerChangeReport);
                    }

                    if (job.IsReportTypeToCalculate(ReportTypes.ChangeTrack))
                    {
                        SerializationHelper.SerializeBinary(job.ChangeTrackReport, Path.Combine(localStoragePath, job.ChangeTrackReport.Info.FileName));
                        reportsRegistry.AddReport(job.ChangeTrackReport.Info, job.ChangeTrackReport.ListDocuments());
                        cachedReports.Add(job.ChangeTrackReport);
                    }

                    // Saved once after all types so the registry files cover the whole job.
                    saveReportsRegitry();
                }
            }

            /// <summary>
            /// Unlike the job overload, these reports are not cached, so later GetReport calls read
            /// them back from disk. Analyzed sizes are updated only after the registry has been
            /// saved.
            /// </summary>
            internal void StoreReport(params RentaZo.Project.POVReports.Report[] reports)
            {
                foreach (var rep in reports)
                {
                    SerializationHelper.SerializeBinary(rep, Path.Combine(localStoragePath, rep.Info.FileName));
                    reportsRegistry.AddReport(rep.Info, rep.ListDocuments());
                }
                saveReportsRegitry();
                foreach (var rep in reports)
                {
                    if (rep is AnalysisReports)
                    {
                        DocumentAnalyzedSize.DocumentAnalyzedSizeUpdater.UpdateAfterNewAnalysisReport(projectDoc, (AnalysisReports)rep);
                    }
                }
            }

            /// <summary>
            /// Deletes each report file if it exists, with retries, and removes the entry by ID. An
            /// empty array still saves the registry and clears the cache.
            /// </summary>
            internal void DeleteReport(params ReportInfo[] reports)
            {
                if (reports == null)
                    throw new ArgumentNullException("reports");

                foreach (var rep in reports)
                {
                    var reportFinalPath = Path.Combine(localStoragePath, rep.FileName);
                    if (IOHelper.FileExists(reportFinalPath))
                        IOHelper.DeleteFileRetry(reportFinalPath);
                    reportsRegistry.DeleteReport(rep);
                }

                saveReportsRegitry();
                // The whole cache is cleared rather than single entries, so GetReport cannot
                // return a deleted report.
                cachedReports.Clear();

                // Only analysis reports affect analyzed sizes; the IDs of the deleted ones are
                // passed to the updater.
                var analysisReports = reports.Where(ri => ri.ReportType == ReportType.Analysis).ToList();
                if (analysisReports.Any())
                {
                    DocumentAnalyzedSize.DocumentAnalyzedSizeUpdater.UpdateAfterAnalysisReportsDeleted(projectDoc, analysisReports.Select(ri => ri.ID).ToArray());
                }
            }

            /// <summary>
            /// Looks in the cache by report ID; on a miss the file named by ri.FileName is
            /// deserialized as a Report and added to the cache.
            /// </summary>
            internal RentaZo.Project.POVReports.Report GetReport(ReportInfo ri)
            {
                if (ri == null)
                    throw new ArgumentNullException("ri");

                var rep = cachedReports.TryGet(obj => obj.Info.ID == ri.ID);
                
                if (rep != null)
                    return rep;

                rep = (RentaZo.Project.POVReports.Report)SerializationHelper.DeserializeBinary(typeof(RentaZo.Project.POVReports.Report), Path.Combine(localStoragePath, ri.FileName));
                cachedReports.Add(rep);

                return rep;
            }
        }

        /// <summary>
        /// Manages reports for remote projects
        /// </summary>
        private class RemoteReportsManager
        {
            private readonly ServerProjectDocument projectDoc;

            /// <summary>
            /// null means the registry has not been downloaded yet or was invalidated; the two
            /// fields below record when it was fetched and whether per-document data was requested.
            /// </summary>
            private ReportsRegistry reportsRegistry = null;
            private DateTime reportsRegistryDownloaded;
            private bool reportsRegistryHasDocuments;

            /// <summary>
            /// Created on first use with GUI disabled and reused for every later server call.
            /// </summary>
            private IServerProjectManager ServerManager
            {
                get
                {
                    if (__spManager == null)
                        __spManager = RemotingObjectFactory.GetServerProjectManager(projectDoc.ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.GuiDisabled);
                    return __spManager;
                }
            }
            private IServerProjectManager __spManager;

            /// <summary>
            /// Same kind of cache as the local manager, filled from server downloads and
            /// calculation results.
            /// </summary>
            private readonly DataCache<RentaZo.Project.POVReports.Report> cachedReports = new DataCache<RentaZo.Project.POVReports.Report>(10);

            internal RemoteReportsManager(ServerProjectDocument projectDoc)
            {
                if (projectDoc == null)
                    throw new ArgumentNullException("projectDoc");

                this.projectDoc = projectDoc;
            }

            internal void InvalidateReportsRegistry()
            {
                reportsRegistry = null;
            }

            /// <summary>
            /// getRegistry refreshes or creates the registry as needed before its List is returned.
            /// </summary>
            internal IEnumerable<ReportInfo> ListReports(bool forceDownload = false)
            {
                getRegistry(false, forceDownload);
                return reportsRegistry.List;
            }

            /// <summary>
            /// Downloads the registry from the server when it is missing, stale, lacks requested
            /// per-document data, or a download is forced; otherwise the held copy is reused.
            /// </summary>
            private void getRegistry(bool getReportsOfDocuments, bool forceDownload = false)
            {
                // Servers below ReportsV2 cannot list reports; they get an empty registry instead.
                if (ClientSessionManager.Instance.IsServerVersionMinimum(ReportsV2, projectDoc.ServerProjectDetailedInfo.ServerUrl))
                {
                    // Example: after a download without documents, a ListReports call one minute
                    // later reuses it, a ListReportsOfDocument call then downloads again with
                    // documents, and any call more than two minutes after the last download
                    // fetches again.
                    if (reportsRegistry == null
                        || (DateTime.Now - reportsRegistryDownloaded).TotalMinutes > 2
                        || (getReportsOfDocuments && !reportsRegistryHasDocuments)
                        || forceDownload)
                    {
                        new DelayedProgressForm(projectDoc.DocumentControl.ParentForm, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Remote.ListReports")).Do(() =>
                        {
                            List<ServerProjectReportInfo> allRegInfo = ServerManager.ListReports(new ServerProjectListReportOptions()
                            {
                                ServerProjectID = projectDoc.ServerProjectDetailedInfo.ServerProjectInfo.Guid,
                                GetReportsOfDocuments = getReportsOfDocuments
                            });

                            // The registry is rebuilt from scratch, so entries added locally since
                            // the last download are replaced by the server's list.
                            reportsRegistry = new ReportsRegistry();

                            foreach (var spReg in allRegInfo)
                            {
                                // Server report types with a numeric value above 12 are skipped;
                                // only values up to 12 are converted to ReportType.
                                if ((int)spReg.ReportType <= 12)
                                {
                                    // The creation method value is capped at 4, so a server value
                                    // of 6 becomes 4; a null document list becomes an empty array
                                    // so AddReport does not throw.
                                    var ri = new ReportInfo(spReg.CreatedBy, spReg.Note, (ReportCreationMethod)Math.Min((int)spReg.CreateMethod, 4),
                                        spReg.Languages, null) { Created = spReg.Created, ID = spReg.ID, ReportType = (ReportType)(int)spReg.ReportType, NumberOfDocuments = spReg.NumberOfDocuments};
                                    reportsRegistry.AddReport(ri, spReg.Documents ?? new Guid[] { });
                                }
                            }
                        });

                        // The timestamp and document flag are set after the download, so the next
                        // calls measure staleness from this point.
                        reportsRegistryDownloaded = DateTime.Now;
                        reportsRegistryHasDocuments = getReportsOfDocuments;
                    }
                }
                else
                {
                    if (reportsRegistry == null)
                        reportsRegistry = new ReportsRegistry();
                }
            }

            /// <summary>
            /// Requires ReportsV2, and an empty array returns before any server call. After the
            /// server deletes the reports they are removed from the in-memory list; deleting
            /// analysis or post-translation reports also refreshes the project documents.
            /// </summary>
            internal void DeleteReport(params ReportInfo[] reports)
            {
                if (reports == null)
                    throw new ArgumentNullException("reports");

                if (!ClientSessionManager.Instance.IsServerVersionMinimum(ReportsV2, projectDoc.ServerProjectDetailedInfo.ServerUrl))
                    throw new InvalidOperationException("Server does not support this opertation.");

                if (reports.Length == 0) return;

                ServerManager.DeleteReport(
                    projectDoc.ServerProjectDetailedInfo.ServerProjectInfo.Guid,
                    reports.Select(ri => ri.ID).ToArray());

                foreach (var ri in reports)
                {
                    // List.Remove matches by ReportInfo equality, not by report ID.
                    reportsRegistry.List.Remove(ri);
                }

                if (reports.Any(ri => ri.ReportType == ReportType.Analysis || ri.ReportType == ReportType.PostTransAnalysis))
                {
                    updateDocumentAnalyzesSizeAfterReportsChange();
                }
            }

            /// <summary>
            /// Requires ReportsV2. The cache is checked by ID first; on a miss the report is
            /// fetched inside a delayed progress form under a normal-timeout remoting context, cast
            /// to Report and cached.
            /// </summary>
            internal RentaZo.Project.POVReports.Report GetReport(ReportInfo ri)
            {
                if (ri == null)
                    throw new ArgumentNullException("ri");

                if (!ClientSessionManager.Instance.IsServerVersionMinimum(ReportsV2, projectDoc.ServerProjectDetailedInfo.ServerUrl))
                    throw new InvalidOperationException("Server does not support this opertation.");

                var rep = cachedReports.TryGet(obj => obj.Info.ID == ri.ID);

                if (rep != null)
                    return rep;

                new DelayedProgressForm(projectDoc.DocumentControl.ParentForm, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.Remote.GetReports")).Do(() =>
                {
                    using (RemotingInvocationContext context = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Normal))
                    {
                        rep = (RentaZo.Project.POVReports.Report)ServerManager.GetReport(new ServerProjectGetReportOptions()
                        {
                            ServerProjectID = projectDoc.ServerProjectDetailedInfo.ServerProjectInfo.Guid,
                            ReportID = ri.ID
                        });
                    }

                    cachedReports.Add(rep);
                });

                return rep;
            }

            /// <summary>
            /// Requires ReportsV2. The server calculates the reports; a non-null result is added to
            /// the local registry and cache only.
            /// </summary>
            internal void CreateReport(ReportJobParams createJobParams, IParentForm ownerForm)
            {
                if (createJobParams == null)
                    throw new ArgumentNullException("createJobParams");

                if (!ClientSessionManager.Instance.IsServerVersionMinimum(ReportsV2, projectDoc.ServerProjectDetailedInfo.ServerUrl))
                    throw new InvalidOperationException("Server does not support this opertation.");

                var result = ServerProjectCalculateReports.Execute(
                    projectDoc.ServerURLForServerProject,
                    projectDoc.ServerProjectGuid,
                    createJobParams,
                    ownerForm,
                    projectDoc.Name);

                if (result != null)
                {
                    AddReportToLocalCache(result);
                }
            }

            /// <summary>
            /// Registers and caches each non-null report in the result. If an analysis or
            /// post-translation report is present, the project documents are refreshed once after
            /// all reports are added.
            /// </summary>
            internal void AddReportToLocalCache(CalculateReportJobResult result)
            {
                ProgressReports progressReport = result.ProgressReport;
                if (progressReport != null)
                {
                    addReportToLocalCache(progressReport);
                }

                AnalysisReports analysisReport = result.AnalysisReport;
                if (analysisReport != null)
                {
                    addReportToLocalCache(analysisReport);
                }

                PostTransAnalysisReports postTransReport = result.PostTranReport;
                if (postTransReport != null)
                {
                    addReportToLocalCache(postTransReport);
                }

                EditDistanceReports editDistanceReport = result.EditDistanceReport;

                if (editDistanceReport != null)
                {
                    addReportToLocalCache(editDistanceReport);
                }

                EditingTimeReports editTimeReport = result.EditTimeReport;
                if (editTimeReport != null)
                {
                    addReportToLocalCache(editTimeReport);
                }

                ReviewerChangeReports reviewerChangeReport = result.ReviewerChangeReport;
                if (reviewerChangeReport != null)
                {
                    addReportToLocalCache(reviewerChangeReport);
                }

                ChangeTrackReports changeTrackReport = result.ChangeTrackReport;
                if (changeTrackReport != null)
                {
                    addReportToLocalCache(changeTrackReport);
                }

                if (analysisReport != null || postTransReport != null)
                {
                    updateDocumentAnalyzesSizeAfterReportsChange();
                }
            }

            /// <summary>
            /// Registers the report with its document GUIDs and caches it; reportsRegistry is used
            /// as it stands, without calling getRegistry first.
            /// </summary>
            private void addReportToLocalCache(RentaZo.Project.POVReports.Report reportObject)
            {
                reportsRegistry.AddReport(reportObject.Info, reportObject.ListDocuments());
                cachedReports.Add(reportObject);
            }

            /// <summary>
            /// Each report first calls getRegistry(false), which can download a fresh registry when
            /// the held one is missing or stale, and is then added and cached.
            /// </summary>
            internal void StoreReport(params RentaZo.Project.POVReports.Report[] reports)
            {
                foreach (var rep in reports)
                {
                    getRegistry(false);
                    reportsRegistry.AddReport(rep.Info, rep.ListDocuments());
                    cachedReports.Add(rep);
                }

                if (reports.Any(r => r is AnalysisReports || r is PostTransAnalysisReports))
                {
                    updateDocumentAnalyzesSizeAfterReportsChange();
                }
            }

            /// <summary>
            /// Asks for per-document data, so a registry fetched without it is downloaded again.
            /// </summary>
            internal IEnumerable<ReportInfo> ListReportsOfDocument(Guid documentGuid)
            {
                getRegistry(true);
                return reportsRegistry.GetReportsOfDocument(documentGuid);
            }

            /// <summary>
            /// Reinitializes the server project's translation documents and fires a
            /// RefreshProjectDocument GUI event for this server project.
            /// </summary>
            private void updateDocumentAnalyzesSizeAfterReportsChange()
            {
                projectDoc.ReInitServerProjectTranslationDocs();
                GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.RefreshProjectDocument, projectDoc.ServerProjectGuid, null);
            }
        }

        /// <summary>
        /// Report list plus an index from document GUID to the IDs of reports covering it. List is
        /// NonSerialized and Documents is XmlIgnore; the local manager reads the list from the XML
        /// file and only Documents from the binary file.
        /// </summary>
        [Serializable]
        public class ReportsRegistry
        {
            [NonSerialized] public List<ReportInfo> List = new List<ReportInfo>();
            /// <summary>
            /// Dictionary of the documents with a list of report Guids which the document is in.
            /// </summary>
            [XmlIgnore]
            internal Dictionary<Guid, ReportsOfDocument> Documents = new Dictionary<Guid, ReportsOfDocument>();

            /// <summary>
            /// Appends without checking for an existing entry, so adding the same report twice
            /// lists it twice; document entries are created on demand and ignore a repeated report
            /// ID.
            /// </summary>
            internal void AddReport(ReportInfo reportInfo, IEnumerable<Guid> documentGuids)
            {
                if (reportInfo == null)
                    throw new ArgumentNullException("reportInfo");
                if (documentGuids == null)
                    throw new ArgumentNullException("documentGuids");

                List.Add(reportInfo);

                foreach (var guid in documentGuids)
                {
                    if (!Documents.ContainsKey(guid))
                        Documents.Add(guid, new ReportsOfDocument());

                    Documents[guid].AddReport(reportInfo.ID);
                }
            }

            internal IEnumerable<ReportInfo> ListReports()
            {
                return List;
            }

            /// <summary>
            /// Lazy; an unknown document yields nothing, and IDs in the index with no matching
            /// ReportInfo in List are skipped.
            /// </summary>
            internal IEnumerable<ReportInfo> GetReportsOfDocument(Guid documentGuid)
            {
                if (!Documents.ContainsKey(documentGuid))
                    yield break;

                foreach (var reportId in Documents[documentGuid].ReportGuids)
                {
                    var rep = List.Find(ri => ri.ID == reportId);

                    if (rep != null)
                        yield return rep;
                }
            }

            /// <summary>
            /// Removes every list entry with the same ID, then the ID from each document's list;
            /// documents left with no reports stay in the dictionary.
            /// </summary>
            internal void DeleteReport(ReportInfo reportToDel)
            {
                if (reportToDel == null)
                    throw new ArgumentNullException("reportToDel");

                List.RemoveAll(ri => ri.ID == reportToDel.ID);
                foreach (var doc in Documents)
                {
                    doc.Value.RemoveReport(reportToDel.ID);
                }
            }

            [Serializable]
            internal class ReportsOfDocument
            {
                /// <summary>
                /// Public so the serializers can write it; AddReport keeps it free of duplicates.
                /// </summary>
                public List<Guid> ReportGuids = new List<Guid>();

                /// <summary>
                /// Remove drops the first match, which is the only one because AddReport never adds
                /// a duplicate.
                /// </summary>
                internal void RemoveReport(Guid reportGuid)
                {
                    ReportGuids.Remove(reportGuid);
                }

                internal void AddReport(Guid reportGuid)
                {
                    if (!ReportGuids.Contains(reportGuid))
                    {
                        ReportGuids.Add(reportGuid);
                    }
                }
            }
        }
    }
}
