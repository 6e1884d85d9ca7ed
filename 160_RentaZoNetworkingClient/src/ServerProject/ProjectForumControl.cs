/*
 * Edits a server project's forum link, its in-product communication switch and its e-mail
 * notification options. Each user change is written straight into
 * projectDetailedInfo.ServerProjectInfo, and Changed is raised so the host knows. The host calls
 * Init with the project data first. initData then fills the controls once, either from Init or on
 * the first Enter, and ReInit makes it run again. Forums come from a remote forum server proxy
 * that is fetched on first use.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;
using RentaZo.Networking.Common.ChatForum;
using RentaZo.Networking.Common.Forum;
using IForumServer = RentaZo.Networking.Common.ChatForum.IForumServer;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common;
using RentaZo.Networking.Client.ChatForum;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.Remoting;
using RentaZo.Security;

namespace RentaZo.Networking.Client.ServerProject
{
    [RentaZoLocalized]
    public partial class ProjectForumControl : ServerProjectConfigBase
    {
        #region fields
        private ServerProjectDetailedInfo projectDetailedInfo;
        private IServerProjectManager serverProjectManager;
        private bool editMode;
        private bool alreadyInitialized;
        #endregion

        #region services
        /// <summary>
        /// Cached proxy. The property below creates it on first access and reuses it after that.
        /// </summary>
        IForumServer forumServer__;
        IForumServer forumServer
        {
            get
            {
                if (forumServer__ == null)
                    forumServer__ = (IForumServer)RemotingClientHelper.Instance.GetObject(typeof(IForumServer), SAController.ServerAddress, "ForumServer");
                return forumServer__;
            }
        }
        #endregion

        List<ForumInfo> forums;

        #region initialization
        public ProjectForumControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Must run before any handler fires, since every handler dereferences projectDetailedInfo.
        /// If initData has already run, the new values are stored but the controls are not
        /// refilled; ReInit does that.
        /// </summary>
        public void Init(bool editMode, IServerProjectManager serverProjectManager, ServerProjectDetailedInfo projectDetailedInfo)
        {
            this.editMode = editMode;
            this.serverProjectManager = serverProjectManager;
            this.projectDetailedInfo = projectDetailedInfo;
            initData();
        }
        #endregion

        #region load and save
        private void ProjectForumControl_Enter(object sender, EventArgs e)
        {
            initData();
        }

        private void initData()
        {
            // Stops each Enter from refilling the controls, which would throw away the user's
            // selections.
            if (alreadyInitialized)
                return;
            alreadyInitialized = true;

            // Init cbNotifyPMIfDocStatusChanges and cbNotifyPMIfProjectStatusChanges
            if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZo.Activator.Common.RentaZoVersion(3, 2, 0), SAController.ServerAddress))
            {
                cbNotifyPMIfDocStatusChanges.Checked = projectDetailedInfo.ServerProjectInfo.NotifyPMOnDocumentStatusChange;
                cbNotifyPMIfProjectStatusChanges.Checked = projectDetailedInfo.ServerProjectInfo.NotifyPMOnProjectStatusChange;
            }
            else
            {
                // Below the minimum server version both options are forced off and disabled. If a
                // value changes, its CheckedChanged handler also copies false into the project
                // info.
                cbNotifyPMIfDocStatusChanges.Checked = cbNotifyPMIfProjectStatusChanges.Checked = false;
                cbNotifyPMIfDocStatusChanges.Enabled = cbNotifyPMIfProjectStatusChanges.Enabled = false;
            }

            //Init cbForums
            forums = forumServer.ListForums();

            cbForums.DisplayMember = "Name";
            cbForums.ValueMember = "ID";
            cbForums.DataSource = forums;
            // Set before the edit-mode value so that create mode starts from Guid.Empty rather
            // than the first bound forum. Changes made in code don't raise
            // SelectionChangeCommitted, so ForumGuid is not touched here.
            cbForums.SelectedValue = Guid.Empty;
            if (editMode)
            {
                cbForums.SelectedValue = projectDetailedInfo.ServerProjectInfo.ForumGuid;
            }
           
            //Init cbEnableComm
            if (RentaZo.Common.Application.AuthCodeHandler.GetServerAuthCode(4000, SAController.ServerAddress) == 0)
            {
                //'ChatForum' feature is not available, disable our option
                cbEnableComm.Enabled = cbEnableComm.Checked = false;

                // Also stored directly, because the CheckedChanged handler runs only if the box
                // was checked before.
                projectDetailedInfo.ServerProjectInfo.EnableComm = false;
                return;
            }
            cbEnableComm.Enabled = true;
            // Create mode: the box is checked by default. Edit mode: the stored setting is used.
            if (editMode)
            {
                cbEnableComm.Checked = projectDetailedInfo.ServerProjectInfo.EnableComm;
            }
            else
            {
                // In create mode the default of true is written into the project info as well, so
                // Validate sees it.
                cbEnableComm.Checked = projectDetailedInfo.ServerProjectInfo.EnableComm = true;
            }
        }
        #endregion

        #region UI events
        /// <summary>
        /// Returns true, after showing a message, when communication is enabled but no forum is
        /// selected. Otherwise it returns false.
        /// </summary>
        public bool Validate()
        {
            if (projectDetailedInfo.ServerProjectInfo.EnableComm && cbForums.SelectedItem == null)
            {
                // You must select a forum before communicating!
                MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "ServerProject.SelectForum"));
                return true;
            }
            return false;
        }

        private void buttonCreateNew_Click_1(object sender, EventArgs e)
        {
            NewForumForm dialog = new NewForumForm(SAController.ServerAddress);
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            // The forum is created on the server as soon as the dialog is confirmed.
            ForumInfo newForum = forumServer.AddForum(dialog.ForumName);
            forums.Add(newForum);
            // A plain List raises no change notifications, so the binding is cleared and assigned
            // again to make the new forum appear. The display and value members are set again
            // before DataSource.
            cbForums.DataSource = null;
            cbForums.Sorted = false;
            cbForums.DisplayMember = "Name";
            cbForums.ValueMember = "ID";
            cbForums.DataSource = forums;
            // Selecting in code doesn't raise SelectionChangeCommitted, so ForumGuid is set
            // explicitly below.
            cbForums.SelectedItem = newForum;
            projectDetailedInfo.ServerProjectInfo.ForumGuid = newForum.ID;
        }

        /// <summary>
        /// Raised only for selections the user makes, not for SelectedValue or SelectedItem set in
        /// code.
        /// </summary>
        private void cbForums_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ForumInfo selectedForum = (ForumInfo)cbForums.SelectedItem;
            if (selectedForum != null)
            {
                projectDetailedInfo.ServerProjectInfo.ForumGuid = selectedForum.ID;
            }
            this.onChanged();
        }
        #endregion


        private void ProjectForumControl_Load(object sender, EventArgs e)
        {
        }

        private void cbEnableComm_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxForum.Enabled = cbEnableComm.Checked;
            projectDetailedInfo.ServerProjectInfo.EnableComm = cbEnableComm.Checked;
            if (cbEnableComm.Checked == false)
            {
                // Clears only the shown selection. ForumGuid in the project info keeps its
                // previous value.
                cbForums.SelectedValue = Guid.Empty;
            }
            onChanged();
        }

        /// <summary>
        /// Clears the once-only flag so the controls are refilled from the current project info.
        /// </summary>
        internal void ReInit(bool editMode)
        {
            this.editMode = editMode;
            alreadyInitialized = false;
            initData();
        }

        private void cbNotifyPMIfDocStatusChanges_CheckedChanged(object sender, EventArgs e)
        {
            projectDetailedInfo.ServerProjectInfo.NotifyPMOnDocumentStatusChange = cbNotifyPMIfDocStatusChanges.Checked;
            onChanged();
        }

        private void cbNotifyPMIfProjectStatusChanges_CheckedChanged(object sender, EventArgs e)
        {
            projectDetailedInfo.ServerProjectInfo.NotifyPMOnProjectStatusChange = cbNotifyPMIfProjectStatusChanges.Checked;
            onChanged();
        }
    }
}
