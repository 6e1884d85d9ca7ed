/*
 * Sends e-mails to a server project's project managers when a document's status changes. If that
 * change moves the project as a whole to another status, a second mail about the project follows.
 * The constructor must run before the change: it records the old document status and snapshots how
 * many project documents are in translation, translated and proofread. AfterDocumentChange then
 * records the new status and, only if it differs, queues the job under the current session or runs
 * it without one. DoJob derives the project status before and after from the snapshot, adjusted by
 * this one document's move.
 */
using System;
using RentaZo.Networking.BLL.EMailNotification;
using RentaZo.Networking.BLL.JobManagement;
using RentaZo.Common;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.BLL.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security.Server;
using RentaZo.Common.Job;
using System.Collections.Generic;
using DocumentStatus = Bridarix.Utils.CrossMachineSync.DocumentStatus;

namespace RentaZo.Networking.BLL.ServerDocument
{
    internal class ServerDocStatusChangeNotificationJob: JobBase 
    {
        Guid serverProjectGuid;
        string documentName;
        string targetLangCode;
        DocumentStatus oldDocStatus;
        DocumentStatus newDocStatus;

        /// <summary>
        /// Counts of project documents per status, taken in the constructor; DoJob shifts them by
        /// this document's move rather than reading them again.
        /// </summary>
        int translationInProgress;
        int translationFinished;
        int proofreadingFinished;

        public ServerDocStatusChangeNotificationJob(Guid serverProjectGuid, string docName, string targetLangCode, DocumentStatus documentStatusBeforeChange)
        {
            this.serverProjectGuid = serverProjectGuid;
            this.documentName = docName;
            this.targetLangCode = targetLangCode;
            this.oldDocStatus = documentStatusBeforeChange;

            JobInfo.UnattendedJob = true;

            // Because the counts are read here, the job has to be created before the new status is
            // written. Created afterwards, the snapshot would already count the document in its
            // new status, and DoJob would shift it a second time.
            ServerDocumentManager.Instance.GetDocumentStatusesInProject(serverProjectGuid, out translationInProgress, out translationFinished, out proofreadingFinished);
        }

        public void AfterDocumentChange(DocumentStatus newDocumentStatus)
        {
            newDocStatus = newDocumentStatus;
            // When the status is unchanged the job is neither queued nor run, so nothing is sent.
            if (oldDocStatus != newDocStatus)
            {
                if (Session.Current != null)
                {
                    // if the parent has a session we can queue the job directly
                    ServerJobManager.Instance.StartJob(this, Session.Current.SessionKey);
                }
                else
                {
                    // if the parent does not have a session, we run the job directly and we will fake a session inside
                    this.ExecuteNoSession();
                }
            }
        }


        public override void DoJob()
        {
            // making sure that there were changes since the document was last checked
            if (oldDocStatus == newDocStatus)
            {
                // Repeats the check, so a job that reaches DoJob without a status change sends
                // nothing.
                return;
            }

            // get the server project
            ServerProjectInfo serverProject = ServerProjectManager.Instance.GetServerProjectInfo(this.serverProjectGuid);
            // Both notifications are switched on per project; with neither on, the method returns
            // before any user lookup.
            if (!serverProject.NotifyPMOnDocumentStatusChange && !serverProject.NotifyPMOnProjectStatusChange)
            {
                // no notifications needed at all
                return;
            }            

            // listing all PMs
            List<string> mailAddressesOfPMs = new List<string>();
            // Project managers are picked by role, and a user with no account record or no e-mail
            // address is left out.
            foreach (ServerProjectUserInfo user in ServerProjectManager.Instance.ListServerProjectUsers(serverProjectGuid))
            {
                if (ServerProjectRoleHelper.IsProjectManager(user.ProjectRoles))
                {
                    Networking.Common.Security.UserInfo pmInfo = SecurityManager.Instance.GetUser(user.UserSid);
                    if (pmInfo != null && !String.IsNullOrEmpty(pmInfo.EmailAddress))
                    {
                        mailAddressesOfPMs.Add(pmInfo.EmailAddress);
                    }
                }
            }
            if (mailAddressesOfPMs.Count == 0)
            {
                // nobody to notify
                return;
            }


            // checking if notification about individual document status change is needed
            if (serverProject.NotifyPMOnDocumentStatusChange && newDocStatus != oldDocStatus)
            {
                // notify each project manager
                foreach (string pmAddress in mailAddressesOfPMs)
                {
                    // The sender is a quoted display name followed by the address in angle
                    // brackets. The subject gets the document name and target language code joined
                    // by a hyphen, for example "manual-de", plus the status text. The body gets
                    // that label, the project name and the status, with the footer appended after
                    // a separator line.
                    EmailSender.SendEmailAsync(
                        String.Format("\"{0}\" <{1}>", NotificationUtils.SenderName, NotificationUtils.SenderAddress),
                        pmAddress,
                        String.Format(RentaZoResourceManager.Instance.GetString("ServerDocument.DocumentStatusNotification.Subject1"), documentName + "-" + targetLangCode, DocumentStatusToString.ToString(newDocStatus)),
                        String.Format(RentaZoResourceManager.Instance.GetString("ServerDocument.DocumentStatusNotification.Body1") + "\n\n---------\n" + RentaZoResourceManager.Instance.GetString("ServerDocument.DocumentStatusNotification.BodyFooter"), documentName + "-" + targetLangCode, serverProject.Name, DocumentStatusToString.ToString(newDocStatus)),
                        String.Empty, new System.Net.Mail.Attachment[0] { });
                }

            }

            // checking if notification about project status change is needed
            if (serverProject.NotifyPMOnProjectStatusChange)
            {
                // current project status of the document does not consider the new status - we need to compare aginst the numbers before the document state change
                DocumentStatus oldProjectStatus;
                // The project takes the status of the first non-zero count in the order
                // translation in progress, translation finished, proofreading finished.
                // ProofreadingFinished is also the result when all three counts are zero.
                if (translationInProgress > 0)
                {
                    oldProjectStatus = DocumentStatus.TranslationInProgress;
                }
                else if (translationFinished > 0)
                {
                    oldProjectStatus = DocumentStatus.TranslationFinished;
                }
                else
                {
                    oldProjectStatus = DocumentStatus.ProofreadingFinished;
                }

                // calculating new, adjusted numbers
                if (oldDocStatus == DocumentStatus.TranslationInProgress && newDocStatus != DocumentStatus.TranslationInProgress)
                {
                    translationInProgress--;
                }
                if (oldDocStatus != DocumentStatus.TranslationInProgress && newDocStatus == DocumentStatus.TranslationInProgress)
                {
                    translationInProgress++;
                }

                if (oldDocStatus == DocumentStatus.TranslationFinished && newDocStatus != DocumentStatus.TranslationFinished)
                {
                    translationFinished--;
                }
                if (oldDocStatus != DocumentStatus.TranslationFinished && newDocStatus == DocumentStatus.TranslationFinished)
                {
                    translationFinished++;
                }

                if (oldDocStatus == DocumentStatus.ProofreadingFinished && newDocStatus != DocumentStatus.ProofreadingFinished)
                {
                    proofreadingFinished--;
                }
                if (oldDocStatus != DocumentStatus.ProofreadingFinished && newDocStatus == DocumentStatus.ProofreadingFinished)
                {
                    proofreadingFinished++;
                }
    
                // gettign the newnew project status of the document - this is the one we should compare to 
                DocumentStatus newProjectStatus;
                // Same rule as before, applied to the adjusted counts.
                if (translationInProgress > 0)
                {
                    newProjectStatus = DocumentStatus.TranslationInProgress;
                }
                else if (translationFinished > 0)
                {
                    newProjectStatus = DocumentStatus.TranslationFinished;
                }
                else
                {
                    newProjectStatus = DocumentStatus.ProofreadingFinished;
                }

                // project status changed - time to notify the PMs
                if (newProjectStatus != oldProjectStatus)
                {
                    // notify each project manager
                    foreach (string pmAddress in mailAddressesOfPMs)
                    {
                        // Sent to each manager only when the project status differs; the subject
                        // and body take the project name and the new project status.
                        EmailSender.SendEmailAsync(
                            String.Format("\"{0}\" <{1}>", NotificationUtils.SenderName, NotificationUtils.SenderAddress),
                            pmAddress,
                            String.Format(RentaZoResourceManager.Instance.GetString("ServerDocument.DocumentStatusNotification.Subject2"), serverProject.Name, DocumentStatusToString.ToString(newProjectStatus)),
                            String.Format(RentaZoResourceManager.Instance.GetString("ServerDocument.DocumentStatusNotification.Body2") + "\n\n---------\n" + RentaZoResourceManager.Instance.GetString("ServerDocument.DocumentStatusNotification.BodyFooter"), serverProject.Name, DocumentStatusToString.ToString(newProjectStatus)),
                            String.Empty, new System.Net.Mail.Attachment[0] { });
                    }
                }
            }
        }

        /// <summary>
        /// The job holds no resource whose last-used time needs refreshing.
        /// </summary>
        public override void UpdateResourceLastUsedTime()
        {
            // do nothing here
        }
    }
}
