/*
 * Turns a set of translation document ids into a time-logging window. PrepareViewModel opens each
 * id in one read-only scope, expands each view into its member documents the user may log on, and
 * builds one DocumentTimelog per document. CreateDialog then picks the single- or multi-document
 * view from the view model's type. When editing-time recording is enabled in user settings, edit
 * times are computed on a background task started before the view model exists, and the task and
 * its cancellation source go to the view model; otherwise both are null.
 */
using RentaZo.Translation;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy;
using RentaZo.Translation.LTTimeLogging.Common.ViewModels;
using RentaZo.Translation.LTTimeLogging.ByDocuments;
using RentaZo.Translation.LTTimeLogging.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace RentaZo.Project.LTTimeLogging
{
    internal static class DocumentLoggingDialogFactory
    {
        public static Window CreateDialog(ProjectDocument project, Guid[] translationGuids)
        {
            LoggingViewModel viewModel = PrepareViewModel(project, translationGuids);
            if (viewModel is SingleDocumentLoggingViewModel)
            {
                var view = new SingleDocumentLoggingView()
                {
                    ViewModel = viewModel as SingleDocumentLoggingViewModel
                };
                return view;
            }
            else if (viewModel is MultiDocumentLoggingViewModel)
            {
                var view = new MultiDocumentLoggingView()
                {
                    ViewModel = viewModel as MultiDocumentLoggingViewModel
                };
                return view;
            }
            else
            {
                throw new Exception($"Unexcepted LoggingViewModel type: {viewModel.GetType()}!");
            }
        }

        /// <summary>
        /// Collects what one log entry needs: the document's name and guid, the role the user logs
        /// under, and whether the user holds more than one time-based assignment on it. viewName
        /// stays null for a standalone document and is the enclosing view's name for a member of a
        /// view. UserLoggingRoleForTranslation throws if the user has no time-based assignment on
        /// the document.
        /// </summary>
        private static DocumentTimelog CreateDocumentTimelog(ReadOnlyDocumentCore translation, ProjectDocument project, string viewName = null)
        {
            var docName = translation.GetLoggingName();
            var docId = translation.GetLoggingGuid();
            var role = project.UserLoggingRoleForTranslation(translation.DocumentGuid);
            var multiAssinged = project.IsTranslationMultiAssignedToUser(translation.DocumentGuid);
            var log = new DocumentTimelog(docName, docId, role, viewName, multiAssinged);
            return log;
        }

        private static LoggingViewModel PrepareViewModel(ProjectDocument project, Guid[] translationGuids)
        {
            var calculateEditingTime = GlobalDataHelper.IsEditingTimeEnabled();
            var serverUrl = GlobalDataHelper.GetServerUrl(project);
            var serverId = project.ServerProjectGuid.Value;

            var transactionLogs = new List<DocumentTimelog>();
            using (var readOnlyScope = new TranslationDocCoreReadonlyScope(project))
            {
                foreach (Guid translationGuid in translationGuids)
                {
                    var translation = readOnlyScope.OpenDocument(translationGuid);
                    // A plain document is logged as given; TimeLoggingManager filters top-level
                    // ids with CanUserLogTimeOnThisDocument before calling CreateDialog, so only
                    // view members are filtered here.
                    if (!translation.IsView)
                    {
                        DocumentTimelog log = CreateDocumentTimelog(translation, project);
                        transactionLogs.Add(log);
                    }
                    else
                    {
                        foreach (var docInView in translation.ViewInfo.MemberDocuments)
                        {
                            if (project.CanUserLogTimeOnThisDocument(docInView))
                            {
                                var translationInView = readOnlyScope.OpenDocument(docInView);
                                var log = CreateDocumentTimelog(translationInView, project, translation.DocumentName);
                                transactionLogs.Add(log);
                            }
                        }
                    }
                }
            }

            if (calculateEditingTime)
            {
                var tokenSource = new CancellationTokenSource();
                // ids is lazy over transactionLogs, so it is enumerated inside DoAction on the
                // background thread; the list is not changed after this point.
                var ids = transactionLogs.Select(log => log.CreateTimelogID());
                GetEditTimeAction action = new GetEditTimeAction(project);
                // The task starts at once, while the window is still being built, and
                // GetEditTimeAction opens its own read-only scope since the one above has already
                // been disposed.
                var task = Task.Run(() =>
                {
                    return action.DoAction(ids, tokenSource.Token);
                });

                if (transactionLogs.Count() == 1)
                {
                    return (new SingleDocumentLoggingViewModel(transactionLogs.Single(), serverUrl, serverId, task, tokenSource));
                }
                else if (transactionLogs.Count() > 1)
                {
                    return new MultiDocumentLoggingViewModel(transactionLogs, serverUrl, serverId, task, tokenSource);
                }
            }
            else
            {
                if (transactionLogs.Count() == 1)
                {
                    return (new SingleDocumentLoggingViewModel(transactionLogs.Single(), serverUrl, serverId, null, null));
                }
                else if (transactionLogs.Count() > 1)
                {
                    return new MultiDocumentLoggingViewModel(transactionLogs, serverUrl, serverId, null, null);
                }
            }

            // Reached when no log entry was built, for example when every id is a view and the
            // user may log on none of its members.
            throw new Exception("Can only log if there is at least one document");
        }
    }
}
