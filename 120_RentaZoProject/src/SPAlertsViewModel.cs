/*
 * Builds and refreshes the list of alert rows for one server project document. A refresh first
 * computes display paths for all documents. It then waits for the document's alerts to load and,
 * on the UI thread, rebuilds AlertViewModels by mapping each known alert type to its row view
 * model. Deadline-missed alerts are grouped by user or group name, and first-accept-failed alerts
 * are merged into one row; both kinds are appended after the other rows. Rows call back into
 * dismissAlerts, which dismisses on the document, invalidates its alerts and refreshes again, and
 * into goToDocuments, which forwards to the document control.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ServerProject.Overview.Alerts;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RentaZo.Project
{
    public class SPAlertsViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the alerts and the document list, and performs dismissal and navigation.
        /// </summary>
        private readonly ServerProjectDocument document;
        public ObservableCollection<SPAlertViewModelBase> AlertViewModels { get; private set; }
        /// <summary>
        /// ShowCaption and ShowAlerts are always opposite; bindings see new values only through the
        /// RaisePropertyChanged(string.Empty) calls made after a refresh.
        /// </summary>
        public bool ShowCaption
        {
            get
            {
                return AlertViewModels.Count() == 0;
            }
        }
        public bool ShowAlerts
        {
            get
            {
                return AlertViewModels.Count() > 0;
            }
        }
        /// <summary>
        /// Display paths for one document, keyed by document guid. FullPath is the normalized
        /// source path, RelativePath is what remains after the common prefix, and Prefix is the
        /// directory part of RelativePath.
        /// </summary>
        public struct PathInfo
        {
            public string FullPath { get; set; }
            public string Prefix { get; set; }
            public string RelativePath { get; set; }
        }
        public SPAlertsViewModel(ServerProjectDocument spDoc)
        {
            document = spDoc;
            AlertViewModels = new ObservableCollection<SPAlertViewModelBase>();
            // The constructor starts the first load, and the list stays empty until the
            // continuation runs.
            RefreshDataAsync();
        }

        public void RefreshDataAsync()
        {
            IsBusy = true;
            // Paths are computed synchronously before the alerts load, from the document list as
            // it is at this moment.
            Dictionary<Guid, PathInfo> pathData = calculateRelativePathsForDocuments();
            // The continuation runs on the captured synchronization context, so the
            // ObservableCollection is changed on the UI thread; a faulted or canceled load keeps
            // the current alerts and clears IsBusy, and a fault is reported.
            document.EnsureAlertsAreSetAsync().ContinueWith(x =>
            {
                if (x.IsFaulted || x.IsCanceled)
                {
                    if (x.IsFaulted)
                    {
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(x.Exception.InnerException, true);
                    }
                    RaisePropertyChanged(string.Empty);
                    IsBusy = false;
                    return;
                }
                // The list is cleared before the null check, so a null alert collection leaves it
                // empty and ShowCaption true.
                AlertViewModels.Clear();
                AlertCollection alerts = document.ServerProjectDetailedInfo.Alerts;
                if (alerts != null)
                {
                    var deadlineMissedAlerts = new Dictionary<string, List<AlertInfo>>();
                    var firstAcceptFailedAlerts = new List<AlertInfo>();
                    for (int i = 0; i < alerts.Count; i++)
                    {
                        // Alerts whose type is not known are skipped entirely;
                        // SPUnknownAlertViewModel handles only known types that this switch does
                        // not list.
                        if (alerts[i].IsKnownType)
                        {
                            switch (alerts[i].AlertType)
                            {
                                case AlertTypes.AutomationDocumentAlert:
                                    // Only this row type receives the path table.
                                    AlertViewModels.Add(new SPAutomationDocumentAlertViewModel(alerts[i], goToDocuments, dismissAlerts, pathData));
                                    break;
                                case AlertTypes.AutomationTMAlert:
                                    AlertViewModels.Add(new SPAutomationTMAlertViewModel(alerts[i], dismissAlerts));
                                    break;
                                case AlertTypes.AutomationTBAlert:
                                    AlertViewModels.Add(new SPAutomationTBAlertViewModel(alerts[i], dismissAlerts));
                                    break;
                                case AlertTypes.AutomationCorpusAlert:
                                    AlertViewModels.Add(new SPAutomationCorpusAlertViewModel(alerts[i], dismissAlerts));
                                    break;
                                case AlertTypes.DocumentImportProblemAlert:
                                    AlertViewModels.Add(new SPDocumentImportProblemViewModel(alerts[i], dismissAlerts));
                                    break;
                                case AlertTypes.DocumentReadyForExport:
                                    AlertViewModels.Add(new SPDocumentReadyForExportAlertViewModel(alerts[i], goToDocuments, dismissAlerts));
                                    break;
                                // Deadline-missed alerts are not added here but collected by
                                // UserOrSVGroupName. For example, three alerts for two names
                                // become two rows, added after the loop.
                                case AlertTypes.DeadlineMissed:
                                    DeadlineMissedDetails ddmd = (DeadlineMissedDetails)alerts[i].GetDetails();
                                    if (!deadlineMissedAlerts.ContainsKey(ddmd.UserOrSVGroupName))
                                    {
                                        deadlineMissedAlerts.Add(ddmd.UserOrSVGroupName, new List<AlertInfo>());
                                    }
                                    deadlineMissedAlerts[ddmd.UserOrSVGroupName].Add(alerts[i]);
                                    break;
                                case AlertTypes.ProjectNotCheckedOut:
                                    AlertViewModels.Add(new SPProjectNotCheckedOutAlertViewModel(alerts[i], dismissAlerts));
                                    break;
                                case AlertTypes.SlowProgress:
                                    AlertViewModels.Add(new SPSlowProgressAlertViewModel(alerts[i], goToDocuments, dismissAlerts));
                                    break;
                                // First-accept-failed alerts are collected and shown as a single
                                // row after the loop, however many there are.
                                case AlertTypes.FirstAcceptFailed:
                                    firstAcceptFailedAlerts.Add(alerts[i]);
                                    break;
                                case AlertTypes.LTOnlinePmFunctionalityDeactivatedAlert:
                                    AlertViewModels.Add(new SPLTOnlinePmFunctionalityDeactivatedAlertViewModel(alerts[i], dismissAlerts));
                                    break;
                                case AlertTypes.BackgroundTaskJobFailed:
                                    AlertViewModels.Add(new SPBackgroundJobFailedAlertViewModel(alerts[i], goToDocuments, dismissAlerts));
                                    break;
                                case AlertTypes.NewCustomerPortalProject:
                                    AlertViewModels.Add(new SPNewCustomerPortalProjectAlertViewModel(alerts[i], dismissAlerts));
                                    break;
                                case AlertTypes.ContentConnectorDisconnected:
                                    AlertViewModels.Add(new SPContentConnectorDisconnectedAlertViewModel(alerts[i], dismissAlerts));
                                    break;
                                case AlertTypes.ExportDeliveredCustomerPortalFiles:
                                    AlertViewModels.Add(new SPExportDeliveredCustomerPortalFilesAlertViewModel(alerts[i], dismissAlerts));
                                    break;
                                case AlertTypes.DeliverToCustomerPortal:
                                    AlertViewModels.Add(new SPDeliverToCustomerPortalViewModel(alerts[i], dismissAlerts));
                                    break;
                                default:
                                    AlertViewModels.Add(new SPUnknownAlertViewModel(alerts[i], dismissAlerts));
                                    break;
                            }

                        }
                    }
                    // Grouped rows are appended after all single-alert rows, so their position
                    // does not follow the original alert order.
                    foreach (var item in deadlineMissedAlerts)
                    {
                        AlertViewModels.Add(new SPDeadlineMissedAlertViewModel(item.Value.ToList(), item.Key, goToDocuments, dismissAlerts));

                    }
                    // No row is added when there were no first-accept-failed alerts.
                    if (firstAcceptFailedAlerts.Count > 0)
                    {
                        AlertViewModels.Add(new SPFirstAcceptFailedAlertViewModel(firstAcceptFailedAlerts, goToDocuments, dismissAlerts));
                    }
                }
                // An empty property name tells bindings that every property, including ShowCaption
                // and ShowAlerts, may have changed.
                RaisePropertyChanged(string.Empty);
                IsBusy = false;
            }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Builds the guid-to-PathInfo table. It takes each document's full path, strips the
        /// longest common prefix across all of them, and pairs each result with its document by
        /// index. For that pairing, relativePaths must come back in the same order and length as
        /// documents.
        /// </summary>
        private Dictionary<Guid, PathInfo> calculateRelativePathsForDocuments()
        {
            var documents = document.ServerProjectDetailedInfo.Documents;
            var fullPaths = documents.Select(d =>
            {
                string path = getFullPath(d);
                return path;
            }).ToArray();

            var relativePaths = Bridarix.Utils.IOHelper.GetRelativePathsUsingLongestCommonPrefix(fullPaths);

            var pathData = new Dictionary<Guid, PathInfo>();
            for (int i = 0; i < relativePaths.Length; i++)
            {
                // An empty or whitespace relative path gets a PathInfo whose three strings are all
                // null.
                if (string.IsNullOrWhiteSpace(relativePaths[i]))
                {
                    pathData.Add(documents[i].DocumentGuid, new PathInfo());
                }
                else
                {
                    // If the remaining path still has a root, the volume separator is removed from
                    // it, so "C:\a\b.docx" becomes "C\a\b.docx". GetPathRoot sees at most the
                    // first 259 characters, and Replace changes every occurrence of that root text
                    // in the path.
                    if (System.IO.Path.IsPathRooted(relativePaths[i]))
                    {
                        string root = System.IO.Path.GetPathRoot(relativePaths[i].Substring(0, Math.Min(relativePaths[i].Length, 259)));
                        relativePaths[i] = relativePaths[i].Replace(root, root.Replace(System.IO.Path.VolumeSeparatorChar.ToString(), ""));
                    }
                    // FullPath keeps the normalized full path, while Prefix and RelativePath come
                    // from the shortened form.
                    pathData.Add(documents[i].DocumentGuid, new PathInfo() { FullPath = fullPaths[i], Prefix = Bridarix.Utils.IOHelper.GetDirectoryName(relativePaths[i]), RelativePath = relativePaths[i] });
                }

            }
            return pathData;
        }
        /// <summary>
        /// An embedded document is one with a non-empty parent birth id that the document list also
        /// reports as embedded. Its path is the parent's source path followed by "#" and its own
        /// name, so parent "C:\p\a.zip" and name "b.xml" give "C:\p\a.zip#b.xml". Every other
        /// document uses its own source path.
        /// </summary>
        private string getFullPath(ServerProjectTranslationDocInfo2 doc)
        {
            string path = doc.SourceFilePath;

            if (doc.DocumentInfo.StaticInfo.ParentDocumentBirthId != Guid.Empty)
            {
                var documents = document.ServerProjectDetailedInfo.Documents;
                if (documents.IsEmbeddedDocument(doc))
                {
                    path = normalizeFullPath(documents.GetParentDocument(doc).SourceFilePath) + "#" + doc.Name;
                }
            }
            path = normalizeFullPath(path);
            return path;
        }
        /// <summary>
        /// For content-connected projects, everything from the last colon on is dropped, so
        /// "repo/file.docx:7" becomes "repo/file.docx". A path with no colon, or any path in other
        /// projects, is returned unchanged.
        /// </summary>
        private string normalizeFullPath(string fullPath)
        {
            if (document.ServerProjectInfo.IsContentConnected)
            {
                int p = fullPath.LastIndexOf(":");
                if (p != -1)
                {
                    fullPath = fullPath.Substring(0, p);
                }
            }
            return fullPath;
        }
        /// <summary>
        /// Called by rows with the ids to dismiss. It dismisses them on the document, invalidates
        /// the document's alerts and then starts a refresh that rebuilds every row.
        /// </summary>
        private void dismissAlerts(List<Guid> alertGuids)
        {
            document.DismissAlerts(alertGuids);
            document.InvalidateAlerts();
            RefreshDataAsync();
        }
        /// <summary>
        /// Passed to rows that link to documents, and forwards their guids unchanged to the
        /// document control.
        /// </summary>
        private void goToDocuments(List<Guid> documentGuids)
        {
            document.DocumentControl.GoToDocuments(documentGuids);
        }
    }
}
