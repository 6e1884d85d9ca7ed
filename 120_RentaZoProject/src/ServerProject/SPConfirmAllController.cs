/*
 * Runs "confirm all" on a server project, from the user's choices to the server job. First a
 * confirmation dialog collects the settings. If the TM can be updated, every target language in
 * scope must have a primary TM, or the run stops. Next the document or division list is narrowed
 * to the chosen scope. Documents in package assignments in progress are left out unless the user
 * agrees to include them. The chosen segment status is saved, a server job is built whose call
 * shape depends on the server's version, and it is run or queued. A result form appears when the
 * job finishes at once with a result.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.UserAssignment;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.ServerProject;
using RentaZo.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject
{
    public static class SPConfirmAllController
    {
        /// <summary>
        /// A null currentTargetLangIsoCode means all target languages of the project. With Project
        /// scope, the incoming docOrDivisionGuids is discarded and rebuilt from the project's
        /// documents. With any other scope, it is filtered against affectedDocs.
        /// </summary>
        public static void Execute(ServerProjectDocument document, ServerProjectTranslationDocInfoCollection2 affectedDocs, Guid[] docOrDivisionGuids, Form ownerForm, string currentTargetLangIsoCode)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            if (ownerForm == null)
            {
                throw new ArgumentNullException("ownerForm");
            }

            using (ConfirmTranslationForm form = new ConfirmTranslationForm(document.ServerProjectDetailedInfo, currentTargetLangIsoCode, affectedDocs))
            {
                form.GUImode = RentaZo.TranslationMemory.GUI.Import.TMCustomPropertyValuesControl.GUIModes.ProjectWizard;

                // The dialog starts with the segment status stored last time. The new choice is
                // written back only once the run passes every check and has documents to process.
                form.Settings = new ConfirmTranslationSettings
                {
                    Status = (ConfirmAndUpdateEnums.Statuses)UserApplicationData.Instance.StatusOfSegmentsToUpdate,
                };
                form.ShowDialog(ownerForm);

                // Only Cancel stops here, and nothing has been changed yet. Any other dialog
                // result goes on with form.Settings and form.Scope.
                if (form.DialogResult == DialogResult.Cancel)
                {
                    return;
                }

                // The keys of the primary TM map are compared with target language codes below. So
                // a language counts as covered only when it appears as a key here.
                List<string> TMlanguages = new List<string>();
                foreach (var kv in document.ServerProjectDetailedInfo.ServerProjectTMs.GetPrimaryGuids())
                {
                    TMlanguages.Add(kv.Key);
                }

                // Each target language in scope that has no primary TM is collected once. Example:
                // selected documents target de, de and fr, with a primary TM only for de, give the
                // list [fr].
                List<string> targetLangsWithoutTMs = new List<string>();
                if (form.Scope == Scope.SelectedDocuments)
                {
                    foreach (var doc in affectedDocs)
                    {
                        if (!TMlanguages.Contains(doc.TargetLangCode) && !targetLangsWithoutTMs.Contains(doc.TargetLangCode))
                        {
                            targetLangsWithoutTMs.Add(doc.TargetLangCode);
                        }
                    }
                }
                else
                {
                    // With no current language, every target language of the project is checked,
                    // not only those of the affected documents.
                    if (currentTargetLangIsoCode == null)
                    {
                        //tricky: there is a document page opened without selection
                        foreach (var lang in document.ServerProjectDetailedInfo.ServerProjectInfo.TargetLangCodes)
                        {
                            if (!TMlanguages.Contains(lang) && !targetLangsWithoutTMs.Contains(lang))
                            {
                                targetLangsWithoutTMs.Add(lang);
                            }
                        }
                    }
                    else
                    {
                        if (!TMlanguages.Contains(currentTargetLangIsoCode))
                        {
                            targetLangsWithoutTMs.Add(currentTargetLangIsoCode);
                        }
                    }
                }

                // A missing primary TM blocks the run only when the TM may be updated. With
                // UpdateTMBehavior Never, languages without TMs are allowed. The message lists
                // each missing language's long name on its own line.
                if (form.Settings.UpdateTMBehavior != ConfirmAndUpdateEnums.UpdateTMBehaviors.Never && targetLangsWithoutTMs.Count > 0)
                {
                    StringBuilder langsWithoutTMs = new StringBuilder();
                    foreach (string languageCode in targetLangsWithoutTMs)
                    {
                        langsWithoutTMs.AppendLine(Languages.Language.GetLongName(languageCode));
                    }
                    string message = String.Format(RentaZoResourceManager.Instance.GetString("Translation.NoPrimaryTMWithLanguages.Text"), langsWithoutTMs.ToString());
                    MessageBox.Show(ownerForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                ProjectDocumentScope pscope = null;
                List<Guid> docGuidsInPaInProgress = new List<Guid>();
                // Documents found here are kept out of the run unless the user confirms them in
                // askForConfirmationForDocsInProgress.
                DocumentRoleId[] allPA = document.GetAllPackageAssignmentsInProgress();
                // Project scope takes every project document in the current language, or every
                // document when there is no current language. Each one goes either to the
                // in-progress list or to the normal list.
                if (form.Scope == Scope.Project)
                {
                    List<Guid> allDocGuids = new List<Guid>();
                    foreach (ServerProjectTranslationDocInfo2 doc in document.ServerProjectDetailedInfo.Documents)
                    {
                        if (currentTargetLangIsoCode == null || currentTargetLangIsoCode.Equals(doc.TargetLangCode))
                        {
                            if (allPA.Any(pa => pa.DocumentId == doc.DocumentGuid))
                            {
                                docGuidsInPaInProgress.Add(doc.DocumentGuid);
                            }
                            else
                            {
                                allDocGuids.Add(doc.DocumentGuid);
                            }
                        }
                    }
                    // The server scope names the project, and the language when there is one,
                    // rather than the document list. The rebuilt docOrDivisionGuids is still used
                    // by the empty check and by the call for servers that fail the multitasking
                    // version check.
                    if (currentTargetLangIsoCode != null)
                    {
                        pscope = new ProjectDocumentScope(document.ServerProjectGuid, new[] { currentTargetLangIsoCode });
                    }
                    else
                    {
                        pscope = new ProjectDocumentScope(document.ServerProjectGuid);
                    }

                    // Because of the short-circuit, the dialog appears only when some in-progress
                    // documents exist. Union also drops repeated guids.
                    if (docGuidsInPaInProgress.Any() && askForConfirmationForDocsInProgress(document.ServerProjectDetailedInfo.Documents, docGuidsInPaInProgress, ownerForm))
                    {
                        docOrDivisionGuids = allDocGuids.Union(docGuidsInPaInProgress).ToArray();
                    }
                    else
                    {
                        //RENTAZO-26931 - Confirm All without Pre-Translating shouldn't Confirm documents that are currently in Package in Progress (Proofreading or Finalized)
                        docOrDivisionGuids = allDocGuids.ToArray();
                    }

                }
                else
                {
                    //analyze scope
                    //filter docOrDivisionGuids
                    if (allPA != null && allPA.Any())
                    {
                        // This filtering runs only when some package assignment is in progress.
                        // Otherwise docOrDivisionGuids passes through unchanged and may still hold
                        // division guids. Inside it, any selected division is replaced by the guid
                        // of its document.
                        List<Guid> tempDocOrDivisionGuids = new List<Guid>();
                        foreach (ServerProjectTranslationDocInfo2 sptdi in affectedDocs)
                        {
                            if (docOrDivisionGuids.Contains(sptdi.DocumentGuid))
                            {
                                if (allPA.Any(pa => pa.DocumentId == sptdi.DocumentGuid))
                                {
                                    docGuidsInPaInProgress.Add(sptdi.DocumentGuid);
                                }
                                else
                                {
                                    tempDocOrDivisionGuids.Add(sptdi.DocumentGuid);
                                }
                            }
                            else
                            {
                                // A document is reached through its divisions only when its own
                                // guid was not selected. It is added once for each selected
                                // division.
                                foreach (DocDivisionInfo2 division in sptdi.Divisions)
                                {
                                    if (docOrDivisionGuids.Contains(division.StaticInfo.DivisionGuid))
                                    {
                                        if (allPA.Any(pa => pa.DocumentId == sptdi.DocumentGuid))
                                        {
                                            docGuidsInPaInProgress.Add(sptdi.DocumentGuid);
                                        }
                                        else
                                        {
                                            tempDocOrDivisionGuids.Add(sptdi.DocumentGuid);
                                        }
                                    }
                                }
                            }
                        }
                        if (docGuidsInPaInProgress.Any() && askForConfirmationForDocsInProgress(document.ServerProjectDetailedInfo.Documents, docGuidsInPaInProgress, ownerForm))
                        {
                            docOrDivisionGuids = tempDocOrDivisionGuids.Union(docGuidsInPaInProgress).ToArray();
                        }
                        else
                        {
                            docOrDivisionGuids = tempDocOrDivisionGuids.ToArray();
                        }
                    }
                    // The scope is built after filtering, so the server gets the narrowed guid
                    // list.
                    pscope = new ProjectDocumentScope(document.ServerProjectGuid, docOrDivisionGuids);
                }
                // An empty list ends the run without a job and without saving the status. Example:
                // every selected document is in progress and the user chose not to change them.
                if (docOrDivisionGuids.Length == 0)
                {
                    return;
                }
                UserApplicationData.Instance.StatusOfSegmentsToUpdate = (int)form.Settings.Status;

                // UseRoleForConfirmation is always set here, so RoleForConfirmation from the
                // dialog is always sent.
                var settings = new ServerConfirmTranslationSettings
                {
                    DefaultUserName = form.Settings.DefaultUserName,
                    DocumentRoleToUse = form.Settings.DocumentRoleToUse,
                    StatusEx = form.Settings.Status,
                    TMCustomProperties = form.Settings.TMCustomProperties,
                    UpdateTMBehavior = form.Settings.UpdateTMBehavior,
                    UserNameBehavior = form.Settings.UserNameBehavior,
                    RoleForConfirmation = form.Settings.RoleForConfirmation,
                    UseRoleForConfirmation = true
                };

                var job = createJob(document, docOrDivisionGuids, pscope, settings);

                // The result form is shown only when the job finishes here with a result. A queued
                // or unfinished job shows nothing more at this point.
                QueuedJobStatus queueStatus = ServerProjectJobExecuter.ExecuteOrQueueServerJob(job, ownerForm, document.ServerProjectGuid, document.Name, true, true);
                if (queueStatus.IsFinished && queueStatus.HasResult)
                {
                    ConfirmAllResultInfo result = queueStatus.Result as ConfirmAllResultInfo;
                    using (ConfirmAllResultForm rform = new ConfirmAllResultForm(result))
                    {
                        rform.ShowDialog(ownerForm);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Lists the display names of the in-progress documents, one per line, in a dialog whose OK
        /// button is labelled Continue. The caller adds these documents to the run when this
        /// returns true. Each guid is looked up in docs by the indexer, so every guid should belong
        /// to the project's documents.
        /// </summary>
        private static bool askForConfirmationForDocsInProgress(ServerProjectTranslationDocInfoCollection2 docs, IList<Guid> docGuidsInProgress, Form ownerForm)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Guid docGuid in docGuidsInProgress)
            {
                ServerProjectTranslationDocInfo2 projectDocInfo = docs[docGuid];
                sb.AppendLine(projectDocInfo.DisplayName);
            }

            var dialogViewModel = new DetailedMessageDialogViewModel
            {
                ButtonCancelText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.DoNotChangeDocs"),
                ButtonOkText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.Continue"),
                Caption = "rentaZo",
                Message = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.ConfirmAllPreTranslateAll"),
                Details = sb.ToString()
            };

            var dialog = new DetailedMessageDialog(dialogViewModel);

            return WpfWindowHelper.ShowDialog(dialog, ownerForm);
        }

        /// <summary>
        /// Servers that pass the ServerPMMultiTasking version check get the ProjectDocumentScope
        /// and the settings. Other servers get the project guid with the explicit guid array. Both
        /// call BeginConfirmAll, with the same progress text.
        /// </summary>
        private static QueuedServerCallJobBase createJob(ServerProjectDocument document, Guid[] docOrDivisionGuids, ProjectDocumentScope pscope, ServerConfirmTranslationSettings settings)
        {
            var proxy = RemotingObjectFactory.GetServerProjectManager(document.ServerURLForServerProject);
            var csm = ClientSessionManager.Instance;
            if (csm.IsServerVersionMinimum(ServerMinVersions.ServerPMMultiTasking, document.ServerURLForServerProject))
            {
                return QueuedServerCallJobFactory.Create<ProjectDocumentScope, ServerConfirmTranslationSettings>(document.ServerURLForServerProject, proxy.BeginConfirmAll,
                 pscope,
                 settings,
                 RentaZoResourceManager.Instance.GetString("Translation.ConfirmTranslation"));
            }

            return QueuedServerCallJobFactory.Create<Guid, Guid[], ServerConfirmTranslationSettings>(document.ServerURLForServerProject, proxy.BeginConfirmAll,
                  document.ServerProjectGuid,
                  docOrDivisionGuids,
                  settings,
                  RentaZoResourceManager.Instance.GetString("Translation.ConfirmTranslation"));
        }
    }
}
