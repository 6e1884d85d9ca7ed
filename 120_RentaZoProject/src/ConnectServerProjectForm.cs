/*
 * Hosts the dialog where the user picks a server and an online project to check out, download or
 * open as an existing local copy. A ConnectServerProjectWorker does the work, and its view model
 * is shown through a WPF view inside the ElementHost. The worker's Finished event closes the
 * dialog with OK or Cancel, after which callers read the outcome through properties that forward
 * to the worker. Servers are registered with the reference counter when selected and all released
 * when the form closes.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.ServerSelector;
using RentaZo.Controls.WPF;
using RentaZo.Project.ServerProject.ConnectServerProject;
using RentaZo.Project.Synchronization;
using System.Reflection;

namespace RentaZo.Project
{
    /// <summary>
    /// Connect server project form with download, check-out, open existing settings for server option
    /// </summary>
    public partial class ConnectServerProjectForm : Form, ISupportsServerReferenceCounting
    {
        private ConnectServerProjectWorker worker;
        private IServerReferenceCounter serverReferenceCounter;

        /// <summary>
        /// Constructor when we don't want to set the PreferedOption.
        /// Used if we want to open an existing project parallel to this form - example view incomplete projects
        /// </summary>
        /// <param name="serverReferenceCounter"></param>
        public ConnectServerProjectForm(IServerReferenceCounter serverReferenceCounter)
        {
            // Texts are localized after InitializeComponent, because the controls must exist
            // first.
            InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            initializeServerSelector();
            // Get the initial data
            this.worker = new ConnectServerProjectWorker(this);
            // The worker, not the form, decides when the dialog ends, through this event.
            worker.Finished += new System.Action<bool>(worker_Finished);
            this.ehProjects.Child = new OnlineProjectsForUserView(worker.ViewModel);

            // Set before the form is shown, because server selection and closing both use the
            // counter.
            ServerReferenceCounter = serverReferenceCounter;
        }

        public ConnectServerProjectForm(ConnectServerProjectFormParams checkoutParams, IServerReferenceCounter serverReferenceCounter)
            : this(serverReferenceCounter)
        {
            
            // The chained constructor has already created the worker, so the read-only flag can be
            // applied to it here.
            worker.ReadOnlyCheckOut = checkoutParams.ReadonlyCheckout;
            if (checkoutParams.ReadonlyCheckout)
            {
                Text = RentaZoResourceManager.Instance.GetString("ConnectServerProjectForm.ReadonlyCheckout.Text");
            }
        }

        public void PreSelect(ConnectServerProjectFormParams checkoutParams)
        {
            PreSelect(checkoutParams.PreselectedServerUrl, checkoutParams.PreselectedProjectGuid, checkoutParams.Username, checkoutParams.ShowCheckoutIfPossible, checkoutParams.ShowOpenIfPossible, checkoutParams.ShowDownloadIfPossible);
        }

        /// <summary>
        /// Fills in and selects the server first, then applies the link visibility flags, then
        /// selects the project by its GUID.
        /// </summary>
        public void PreSelect(string serverUrl, Guid projectGuid, string userName, bool showCheckoutIfPoss, bool showOpenIfPoss, bool showDownloadIfPoss)
        {
            this.serverConnectControl.ServerAddress = serverUrl;
            this.serverConnectControl.SelectServer();
            worker.ViewModel.SetLinkVisibility(showCheckoutIfPoss, showOpenIfPoss, showDownloadIfPoss);

            worker.ViewModel.SelectProject(projectGuid);
        }

        private void initializeServerSelector()
        {
            // Per the inline labels: server management is off, log-in is on, and the last server
            // is remembered.
            ServerSelectorConfig config = new ServerSelectorConfig(/*allowManage */ false, /* isLogInEnabled */ true, /* rememberLastServer */true, "");
            serverConnectControl.Initialize(config);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.MinimumSize = new System.Drawing.Size(540, 395);
        }


        /// <summary>
        /// Tears down the server control and the WPF host, then releases every server this form
        /// registered, before the base close runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            serverConnectControl.UnInit();

            ElementHostHelper.DisposeElementHost(ehProjects);
            ehProjects = null;

            PerformLayout();
            serverReferenceCounter.ReleaseAllServer(this);
            base.OnClosed(e);
        }

        public ServerProjectImportParams ServerProjectImportParams
        {
            get { return worker.ServerProjectImportParams; }
        }
        public ServerProjectCheckoutParams ServerProjectCheckoutParams
        {
            get { return worker.ServerProjectCheckoutParams; }
        }
        public bool OpenExistingLocalCopy
        {
            get { return worker.OpenExistingLocalCopy; }
        }
        public string ExistingLocalCopyProjectFilePath
        {
            get { return worker.ExistingLocalCopyProjectFilePath; }
        }
        public string ServerName
        {
            get { return serverConnectControl.ServerAddress; }
        }
        public ConnectServerProjectWorker Worker
        {
            get { return worker; }
        }

        #region ISupportsServerReferenceCounting Members

        public IServerReferenceCounter ServerReferenceCounter
        {
            set { this.serverReferenceCounter = value; }
        }

        #endregion

        /// <summary>
        /// Registers the server with the counter before the worker connects. The worker's result is
        /// returned to the server control.
        /// </summary>
        private bool serverConnectControl_ServerSelected(string serverAddress)
        {
            serverReferenceCounter.UseServer(this, serverAddress, ServerReferenceReason.ConnectServerProject);
            return worker.OnServerSelected(serverAddress);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("Check-out-online-project.html");
        }

        private void ConnectServerProjectForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so F1 reaches this handler even while a child control
            // has focus.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(sender, e);
            }
        }

        private void worker_Finished(bool result)
        {
            // A true result closes the dialog with OK, and anything else closes it with Cancel.
            if (result)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
            Close();
        }
    }
}
