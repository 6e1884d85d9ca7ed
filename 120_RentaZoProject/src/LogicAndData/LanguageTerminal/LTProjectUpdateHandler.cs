namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    using System;
    using System.Linq;
    using Bridarix.Utils;
    using RentaZo.Common;
    using RentaZo.Common.LanguageTerminal;
    using RentaZo.Controls.MailBox;
    using RentaZo.TranslationEnvironment;
    using AuthenticatedRentazoProjectService = RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;

    /// <summary>
    /// Written from its caller (no part holds it): LanguageTerminalProjectManager.SyncWithLT and UpdateLTProject hand
    /// a project linked to an online project here. SyncWithLT reads the online project into the link (name, status,
    /// sync time and result); UpdateLTProject sends the local project's data to the online project. Failures are
    /// logged and told through the mailbox, as in LanguageTerminalProjectManager.
    /// </summary>
    public static class LTProjectUpdateHandler
    {
        public static void SyncWithLT(ProjectDocument pdoc)
        {
            LTConnectedProjectInfo link = pdoc.ProjectInfo.LTConnectedProjectInfo;
            try
            {
                using (var client = new AuthenticatedRentazoProjectService.AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
                {
                    var project = client.getProject(link.ProjectId.ToString());
                    link.ProjectName = project.projectName;
                    link.Status = LTConnectedProjectInfo.GetStatusFromLT(project.status);
                }
                link.LastSyncSucceeded = true;
            }
            catch (Exception ex)
            {
                link.LastSyncSucceeded = false;
                Log.WriteWarning("Synchronization with LanguageTerminal has failed", ex);
                MailBox.Instance.AddNewMessage(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.SyncFailedText"));
            }
            link.LastSyncTime = DateTime.UtcNow;
            pdoc.AutoSave();
        }

        public static void UpdateLTProject(ProjectDocument pdoc)
        {
            try
            {
                using (var client = new AuthenticatedRentazoProjectService.AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
                {
                    // Missing client, subject or description are sent as empty strings, as on create.
                    client.updateProject(new AuthenticatedRentazoProjectService.projectUpdateInfo
                    {
                        guid = pdoc.ProjectInfo.LTConnectedProjectInfo.ProjectId.ToString(),
                        client = String.IsNullOrEmpty(pdoc.ClientID) ? "" : pdoc.ClientID,
                        subject = String.IsNullOrEmpty(pdoc.Subject) ? "" : pdoc.Subject,
                        description = String.IsNullOrEmpty(pdoc.Description) ? "" : pdoc.Description,
                        projectName = pdoc.ProjectName,
                        srcLang = pdoc.SourceLangCode,
                        targetLanguages = pdoc.TargetLangCodes.ToArray(),
                        deadline = pdoc.Deadline != null ? ((DateTime)pdoc.Deadline).ToUniversalTime() : DateTime.MinValue,
                        deadlineSpecified = pdoc.Deadline != null
                    });
                }
            }
            catch (Exception ex)
            {
                Log.WriteWarning("Synchronization with LanguageTerminal has failed", ex);
                MailBox.Instance.AddNewMessage(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.SyncFailedText"));
            }
        }
    }
}
