using System;
using System.Collections.Generic;
using System.Text;

using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.TranslationMemory;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.Common.Localizer;
using System.Threading;
using RentaZo.Activator.Common;

namespace RentaZo.Networking.Client.ServerProject
{
    /// <summary>
    /// Drives one pre-translation run of an online server project: checks read rights on every
    /// project translation memory, starts the run on the server, then polls progress until the
    /// server reports completion or the user cancels.
    /// </summary>
    public class SAPreTranslateController
    {
        #region Private data
        private ServerProjectDetailedInfo projectInfo;
        private PretranslateOptions options;
        private List<ServerProjectTranslationDocInfo> documents;
        private Form ownerForm;
        private bool cancelled;
        private ProgressForm pForm;
        #endregion

        /// <summary>
        /// Asks the user for pre-translation settings, and if given the go-ahead,
        /// executes pre-translation of the specified online documents in the specified online project.
        /// </summary>
        /// <param name="projectInfo">ServerProjectDetailedInfo containing all inormation about the given server project.</param>
        /// <param name="saSelectedDocs">Online documents on which the pre-translation will be used.</param>
        /// <param name="ownerForm">The owner form of the ProgressForm.</param>
        public static void ExecuteSAPreTranslate(ServerProjectDetailedInfo projectInfo, List<ServerProjectTranslationDocInfo> saSelectedDocs, Form ownerForm)
        {
            if (projectInfo == null)
            {
                throw new ArgumentNullException("projectInfo");
            }

            if (!projectInfo.ServerProjectInfo.IsOnlineDocumentProject)
            {
                throw new InvalidOperationException("Cannot pretranslate non-online server project.");
            }

            SPPreTranslateForm stForm = new SPPreTranslateForm();
            if (stForm.ShowDialog() == DialogResult.OK)
            {
                PretranslateOptions ptOptions = new PretranslateOptions();
                ptOptions.Acceptance = stForm.Acceptance;
                ptOptions.Mode = stForm.Mode;
                ptOptions.OnlyUnambiguousMatches = stForm.OnlyUnambiguousMatches;

                List<ServerProjectTranslationDocInfo> documents;
                if (stForm.PreTranslateScope == SAPreTranslateScope.SelectedDocuments)
                {
                    documents = saSelectedDocs;
                }
                else
                {
                    // Whole-project scope copies the project's document list, so later changes to
                    // that list do not alter this run.
                    documents = new List<ServerProjectTranslationDocInfo>(projectInfo.ServerProjectTranslationDocs);
                }

                SAPreTranslateController sapc = new SAPreTranslateController(projectInfo, ownerForm, documents, ptOptions);
                sapc.Execute();
            }
        }

        /// <summary>
        /// Initializes a new instance of SAPreTranslateController.
        /// </summary>
        /// <param name="projectInfo">ServerProjectDetailedInfo containing all inormation about the given server project.</param>
        /// <param name="ownerForm">The owner form of the ProgressForm.</param>
        /// <param name="documents">Online documents on which the pre-translation will be used.</param>
        /// <param name="options">Pre-translate options selected by the user to apply on the documents.</param>
        public SAPreTranslateController(ServerProjectDetailedInfo projectInfo, Form ownerForm, List<ServerProjectTranslationDocInfo> documents, PretranslateOptions options)
        {
            if (projectInfo == null)
            {
                throw new ArgumentNullException("projectInfo");
            }

            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            if (!projectInfo.ServerProjectInfo.IsOnlineDocumentProject)
            {
                throw new InvalidOperationException("Cannot pretranslate non-online server project.");
            }

            // An empty list is refused here, before the server is contacted.
            if (documents == null || documents.Count == 0)
            {
                throw new ArgumentException("No document specified to use for pre-translation.");
            }

            this.projectInfo = projectInfo;
            this.ownerForm = ownerForm;
            this.options = options;
            this.documents = documents;
        }

        /// <summary>
        /// Executes the pre-translation.
        /// </summary>
        public void Execute()
        {
            List<TMProjectInfo> problemTMs = new List<TMProjectInfo>();

            IAuthorizationManager securityManager =
                (IAuthorizationManager)RemotingClientHelper.Instance.GetObject(typeof(IAuthorizationManager), SAController.ServerAddress, "SecurityManager");
            IServerTranslationMemoryManager tmManager =
                (IServerTranslationMemoryManager)RemotingClientHelper.Instance.GetObject(typeof(IServerTranslationMemoryManager), SAController.ServerAddress, "ServerTranslationMemoryManager");
            TMProjectInfoCollection allTMInfos = tmManager.GetProjectInfos();

            foreach (TMInfo tmInfo in projectInfo.ServerProjectTMs)
            {
                // The right is checked for every translation memory of the project, not only those
                // the chosen documents use, so one unreadable memory blocks the whole run.
                if (!securityManager.HasRight(tmInfo.Guid, 1))
                {
                    // The indexer on allTMInfos is called for each refused memory, and the lookup
                    // is keyed by both the GUID and the server memory type.
                    problemTMs.Add(allTMInfos[tmInfo.Guid, TMType.ServerTM]);
                }
            }

            // Nothing is sent to the server while any memory is refused; the user gets the list of
            // names and the run ends here.
            if (problemTMs.Count > 0)
            {
                string message = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.PreTranslateController.SA.TMRightProblems");
                string problems = "";
                foreach (TMProjectInfo info in problemTMs)
                {
                    // Each name goes on its own tab-indented line, and the combined text fills the
                    // placeholder of the localized message.
                    problems += "\n\t" + info.GlobalInfo.Name;
                }
                MessageBox.Show(string.Format(message, problems), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


            pForm = new ProgressForm();
            pForm.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.PreTranslation");
            pForm.Start();
            pForm.Owner = this.ownerForm;
            pForm.Closed += new EventHandler(pForm_Closed);
            pForm.OnCancel += new ProgressForm.CancelEventHandler(pForm_OnCancel);
            pForm.Show();
            try
            {
                IServerProjectManager serverProjectManager =
                    (IServerProjectManager)RemotingClientHelper.Instance.GetObject(typeof(IServerProjectManager), SAController.ServerAddress, "ServerProjectManager");

                Guid guid;
                // Servers at 3.2.7 or later take the chosen document list. Older servers get only
                // the project GUID, so on them the selection from the dialog is not passed on.
                if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 2, 7), SAController.ServerAddress))
                {
                    guid = serverProjectManager.BeginPreTranslation(
                        projectInfo.ServerProjectInfo.Guid, documents.ToArray(), options);
                }
                else
                {
                    guid = serverProjectManager.BeginPreTranslation(
                        projectInfo.ServerProjectInfo.Guid, options);
                }

                int current = 0;
                int currentAll = 0;
                int max = 0;
                int maxAll = 0;
                do
                {
                    // Every 300 ms the last polled values are pushed to the form and DoEvents lets
                    // the progress window handle clicks, including Cancel. The first pass shows
                    // zeros because nothing has been polled yet.
                    Thread.Sleep(300);
                    pForm.SafeSetMaxProgress(max);
                    pForm.SafeSetMaxProgressForAll(maxAll);
                    pForm.SafeSetBothProgresses(current, currentAll);
                    Application.DoEvents();
                    // The cancel request goes to the server in the same pass that sets the flag,
                    // and the loop condition then stops polling, so no progress is read after a
                    // cancel.
                    if (cancelled)
                    {
                        serverProjectManager.CancelPreTranslation(guid);
                    }
                } while (!cancelled && !serverProjectManager.GetPretranslateProgress(
                    guid, out max, out current, out maxAll, out currentAll));
            }
            finally
            {
                // The progress form is finished whether the run completed, was cancelled or threw,
                // and it closes itself only when its CloseOnFinish is set.
                pForm.Finish("", false);
                if (pForm.CloseOnFinish)
                {
                    pForm.Close();
                }
            }
        }
        #region Event Handlers
        private void pForm_OnCancel()
        {
            cancelled = true;
        }

        /// <summary>
        /// Both handlers are detached once the progress form closes, so it no longer keeps a
        /// reference to this controller.
        /// </summary>
        private void pForm_Closed(object sender, EventArgs e)
        {
            pForm.Closed -= new EventHandler(pForm_Closed);
            pForm.OnCancel -= new ProgressForm.CancelEventHandler(pForm_OnCancel);
        }
        #endregion

    }

}
