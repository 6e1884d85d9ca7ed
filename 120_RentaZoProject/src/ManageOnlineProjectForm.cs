/*
 * Hosts one server project's document control in a ribbon window, with a status strip and a
 * notification bar docked above the document. CreateAndShowOnOwnThread passes ConstructForm to a
 * thread helper as the setup step for a new window. ConstructForm sets the server reference
 * counter, localizes, restores saved bounds, attaches the document through SetDocumentControl and
 * registers the window with ManageOnlineProjectManager. On closing, the window releases its server
 * references and stores its bounds. OnClosed then raises FormClosed with the project Guid, cleans
 * up the ribbon and document control, and refreshes dashboard project lists for the same server
 * URL. OnLoad throws unless the reference counter was set before the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.ServerSelector;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.RibbonLayout;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Controls.FancyControls;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using RentaZo.CommonControls;
using System.Collections.Generic;

namespace RentaZo.Project
{
    /// <summary>
    /// Window that contains the user controls of the online project center (for server projects).
    /// </summary>
    public class ManageOnlineProjectForm : RibbonCommandForm, ISeparateDocumentWindow, ISupportsServerReferenceCounting
    {
        /// <summary>
        /// Set by SetDocumentControl and nulled in OnClosed, so members that run after closing must
        /// not rely on it; GetActiveChildren checks it for null.
        /// </summary>
        private ServerProjectControl projectControl = null;
        /// <summary>
        /// Copied from the document so ID still returns the project Guid without going through
        /// projectControl; ManageOnlineProjectManager uses ID to look up the document for the last
        /// activated window.
        /// </summary>
        private Guid projectId;
        /// <summary>
        /// Cached because OnClosed nulls projectControl before it refreshes the dashboard lists,
        /// which need this URL.
        /// </summary>
        private string serverProjectUrl;
        /// <summary>
        /// Created by initNotificationBarContainer, which ConstructForm calls before
        /// SetDocumentControl adds it to bgPanel.
        /// </summary>
        private AutoSizedPanel notificationBarContainer;
        /// <summary>
        /// Must be assigned before the form loads; OnLoad throws otherwise. SetDocumentControl
        /// registers use of the server with it, and FormClosing releases that use.
        /// </summary>
        protected IServerReferenceCounter serverReferenceCounter;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel tsServerName;
        private System.Windows.Forms.ToolStripStatusLabel tsUserName;
        private System.Windows.Forms.ToolStripStatusLabel tsProject;
        private System.Windows.Forms.ToolStripStatusLabel tsStatus;
        private System.Windows.Forms.ToolStripStatusLabel tsServerNameVal;
        private System.Windows.Forms.ToolStripStatusLabel tsUserNameVal;
        private System.Windows.Forms.ToolStripStatusLabel tsProjectVal;
        private OnlineProjectPanel bgPanel;
        private System.Windows.Forms.ToolStripStatusLabel tsSelected;
        private System.Windows.Forms.ToolStripStatusLabel tsSelectedFoldersSize;
        private System.Windows.Forms.ToolStripStatusLabel tsSelectedDocsSize;
        private System.Windows.Forms.ToolStripStatusLabel tsSelectedSize;
        private System.Windows.Forms.ToolStripStatusLabel tsSelectedProgressT;
        private System.Windows.Forms.ToolStripStatusLabel tsSelectedProgressR1;
        private System.Windows.Forms.ToolStripStatusLabel tsSelectedProgressR2;
        private OnlinePMRibbonControl ribbonControl;

        /// <summary>
        /// Raised from OnActivated and OnClosed with the Guid of the hosted server project.
        /// </summary>
        public event OnlineProjectFormActionDelegate FormActivated;
        public event OnlineProjectFormActionDelegate FormClosed;

        /// <summary>
        /// Gets the notification bar container control where other controls can be placed.
        /// </summary>
        public AutoSizedPanel NotificationBarContainer
        {
            // Null until ConstructForm has called initNotificationBarContainer.
            get { return notificationBarContainer; }
        }

        /// <summary>
        /// Shows the ad-hoc help topic, if there is one, when help is requested; otherwise passes the message on.
        /// </summary>
        /// <param name="m"></param>
        private const int WM_HELP = 0x0053; // the Win32 help request (F1)

        /// <summary>
        /// Help requests with an ad-hoc topic are handled here and never reach the base class. All
        /// other messages go to the base class unchanged.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_HELP:
                    if (HelpHelper.AdHocHelpTopic != null)
                    {
                        HelpHelper.ShowAdHocHelp();
                    }
                    else
                    {
                        // Exceptions from the default help handling are swallowed, so a help
                        // request cannot end message processing for this window.
                        try
                        {
                            base.WndProc(ref m);
                        }
                        catch { }
                    }
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }

        }

        /// <summary>
        /// Does nothing itself; ConstructForm performs all initialization on the instance it
        /// receives.
        /// </summary>
        private ManageOnlineProjectForm()
        {
        }

        /// <summary>
        /// Used by <see cref="ISupportsServerReferenceCounting"/> internally.
        /// </summary>
        public IServerReferenceCounter ServerReferenceCounter
        {
            // Write-only; ConstructForm assigns it before InitializeComponent and before
            // SetDocumentControl, which uses it.
            set { serverReferenceCounter = value; }
        }

        private void ManageOnlineProjectForm_SizeChanged(object sender, System.EventArgs e)
        {
            // we need this custom event so that adding AutoSizedPanel notificationBarContainer control
            // to bgPanel does not result in the form shrinking back to it's default size.
            // This happens only when a custom layout is saved because when there's no
            // layout to restore, a similar process is triggered when a new document is opened
            // and the window is resized then.
            Console.WriteLine();
        }

        /// <summary>
        /// Sets the document control displayed in the window.
        /// </summary>
        /// <param name="control">The document control.</param>
        public void SetDocumentControl(DocumentControl control)
        {
            // A null control also fails this check, so null is rejected with the same
            // ArgumentException.
            if (!(control is ServerProjectControl))
            {
                throw new ArgumentException("control must be of type ServerProjectControl.", "control");
            }

            projectControl = control as ServerProjectControl;

            // Registers the server URL for this control with reason OnlineProjectView; FormClosing
            // releases every registration for the control with ReleaseAllServer.
            this.serverReferenceCounter.UseServer(projectControl, projectControl.Document.ServerURLForServerProject, ServerReferenceReason.OnlineProjectView);

            // The bar is removed and then added again after the document control. Because the bar
            // comes later in the collection, WinForms docks it first at the top, and the
            // Fill-docked document takes the space below it.
            if (bgPanel.Controls.Contains(notificationBarContainer))
            {
                bgPanel.Controls.Remove(notificationBarContainer);
            }
            control.Location = new System.Drawing.Point(0, 0);
            control.Dock = System.Windows.Forms.DockStyle.Fill;
            bgPanel.Controls.Add(control);
            bgPanel.Controls.Add(notificationBarContainer);

            // The window title is the localized format string filled with the server project's
            // name; RefreshProjectDiaplayedName builds the title the same way.
            this.Text = string.Format(RentaZoResourceManager.Instance.GetString("ManageOnlineProjectForm.Title"),
                                      projectControl.Document.ServerProjectDetailedInfo.Name);

            // The project control receives the value labels and the selection and progress labels,
            // and fills them itself; the caption labels are set in ConstructForm.
            projectControl.SetStatusStrips(tsServerNameVal, tsUserNameVal, tsProjectVal,
                                           tsStatus, tsSelected, tsSelectedFoldersSize, tsSelectedDocsSize, tsSelectedSize, tsSelectedProgressT, tsSelectedProgressR1, tsSelectedProgressR2);

            // Cached for ID and for OnClosed, which runs after projectControl has been nulled.
            this.projectId = projectControl.Document.ServerProjectGuid;
            this.serverProjectUrl = projectControl.Document.ServerURLForServerProject;
        }

        /// <summary>
        /// Refreshes the server project display name (when it's changed)
        /// </summary>
        /// <param name="newProjectName">New name of the server project</param>
        public void RefreshProjectDiaplayedName(string newProjectName)
        {
            // Changes only the title and the project status label; the document's own name is left
            // as it is.
            this.Text = string.Format(RentaZoResourceManager.Instance.GetString("ManageOnlineProjectForm.Title"), newProjectName);
            tsProjectVal.Text = newProjectName;
        }

        private void ManageOnlineProjectForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Must run while projectControl is still set, because the release is keyed by that
            // control.
            this.serverReferenceCounter.ReleaseAllServer(projectControl);

            UserApplicationData app = UserApplicationData.Instance;
            // In the Normal state the live bounds are saved. When the window is maximized or
            // minimized, RestoreBounds is saved instead, so the next window opens at its normal
            // rectangle and the state is restored separately.
            if (this.WindowState == FormWindowState.Normal)
            {
                app.OnlineProjectWindowLocation = this.Location;
                app.OnlineProjectWindowSize = this.Size;
            }
            else
            {
                app.OnlineProjectWindowLocation = this.RestoreBounds.Location;
                app.OnlineProjectWindowSize = this.RestoreBounds.Size;
            }
            app.OnlineProjectWindowState = this.WindowState;
        }

        private void ManageOnlineProjectForm_Load(object sender, System.EventArgs e)
        {
            // Paired with UnregisterRibbonMenu in OnClosed.
            RecentProjectManager.Instance.RegisterRibbonMenu(this, ribbonControl.RecentMenuList);
            CommandManager.Instance.UpdateCommandUIStates();
        }

        private void ManageOnlineProjectForm_Shown(object sender, EventArgs e)
        {
            // Resets the cursor to the arrow once the window is first shown.
            this.Cursor = Cursors.Arrow;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // Reads projectControl.Document, so activation is only expected after
            // SetDocumentControl has run.
            FormActivated?.Invoke(projectControl.Document.ServerProjectGuid);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // FormClosed is raised before projectControl is nulled, because its argument is read
            // from projectControl.Document. The manager's handler for this event removes the
            // project from its list.
            RecentProjectManager.Instance.UnregisterRibbonMenu(this);
            if (this.FormClosed != null)
            {
                this.FormClosed(projectControl.Document.ServerProjectGuid);
            }

            // Clean up resources
            ribbonControl.CleanUp();
            // After these lines projectControl and bgPanel are null; later code in this method
            // uses only cached fields.
            projectControl.CleanUp();
            projectControl = null;
            bgPanel = null;

            // we have to call perform layout otherwise the initializecomponent method of the
            // next opened window will throw an error because it expects the indexes to be reset
            // (it's a bug in .net, the compiled windows form component does not do this after closing a window)

            try
            {
                // can end up throwing an exception because the corresponding Control was destroyed or is being destroyed
                this.PerformLayout();
            }
            catch
            {
                // unfortunately there's no way to check beforehand if the layout current phase allows
                // a ResumeLayout or PerformLayout (there's no such property that we could possibly check as a Guard)
                // and we want to avoid using a try catch here, however, due to the nature of the asynchronous call of PerformLayout,
                // we have to guard against the exception
            }

            //  If this Server Project is open in the Dashboard, we should update the Server Project List with the chaned Status
            try
            {
                // Uses the cached serverProjectUrl, because projectControl is already null here;
                // any failure while refreshing is ignored.
                RentaZo.Project.TabDocuments.Dashboard.DashboardRegistry.Instance.RefreshProjectListsWithSameUrl(serverProjectUrl, null);
            }
            catch
            {
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Enforces the order that ConstructForm keeps: the counter is set before the form
            // loads.
            if (this.serverReferenceCounter == null)
            {
                throw new ApplicationException("serverReferenceCounter should have been already initialized.");
            }
        }

        /// <summary>
        /// Creates the bar hidden and docked to the top; SetDocumentControl places it in bgPanel
        /// after the document control.
        /// </summary>
        private void initNotificationBarContainer()
        {
            this.notificationBarContainer = new AutoSizedPanel();

            this.notificationBarContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.notificationBarContainer.Dock = DockStyle.Top;
            this.notificationBarContainer.Location = new System.Drawing.Point(0, 0);
            this.notificationBarContainer.Name = "notificationBarContainer";
            this.notificationBarContainer.Visible = false;
        }

        private static void ConstructForm(Form f,
            ServerProjectDocument projectDocument,
            Guid? reportId,
            IServerReferenceCounter serverReferenceCounter)
        {
            // The thread helper passes the form as a plain Form, so the type is checked before the
            // cast.
            if (!(f is ManageOnlineProjectForm))
            {
                throw new ArgumentException("Form must be ManageOnlineProjectForm");
            }

            var spForm = (ManageOnlineProjectForm)f;
            // Set first, because SetDocumentControl uses the counter and OnLoad rejects a missing
            // one.
            spForm.ServerReferenceCounter = serverReferenceCounter;
            spForm.InitializeComponent();
            // Localization runs after InitializeComponent, so the designer texts exist to be
            // replaced.
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), spForm);

            spForm.ribbonControl.BuildRibbon(spForm);

            // Only the caption labels are localized here; the value labels are filled by the
            // project control.
            spForm.tsServerName.Text = RentaZoResourceManager.Instance.GetString("ManageOnlineProjectForm.StatusStrip.ServerLabel");
            spForm.tsUserName.Text = RentaZoResourceManager.Instance.GetString("ManageOnlineProjectForm.StatusStrip.UserNameLabel");
            spForm.tsProject.Text = RentaZoResourceManager.Instance.GetString("ManageOnlineProjectForm.StatusStrip.ProjectLabel");

            // A saved width or height of -1 means no size was stored, so the designer size and
            // default placement stay. The saved location is applied only for the Normal state and
            // only when neither X nor Y is -1.
            if (UserApplicationData.Instance.OnlineProjectWindowSize.Width != -1 && UserApplicationData.Instance.OnlineProjectWindowSize.Height != -1)
            {
                spForm.Size = UserApplicationData.Instance.OnlineProjectWindowSize;
                spForm.WindowState = UserApplicationData.Instance.OnlineProjectWindowState;
                if (spForm.WindowState == FormWindowState.Normal && UserApplicationData.Instance.OnlineProjectWindowLocation.X != -1 && UserApplicationData.Instance.OnlineProjectWindowLocation.Y != -1)
                {
                    spForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                    // Clamps all four edges to the virtual screen. For example, with a virtual screen
                    // starting at 0 and 1920 wide, a 1200-wide form and a saved X of 1000, X becomes
                    // min(1000, 720) = 720.
                    spForm.Location = new System.Drawing.Point(
                        Math.Max(System.Windows.Forms.SystemInformation.VirtualScreen.Left,
                                 Math.Min(UserApplicationData.Instance.OnlineProjectWindowLocation.X,
                                          System.Windows.Forms.SystemInformation.VirtualScreen.Right - spForm.Width)),
                        Math.Max(System.Windows.Forms.SystemInformation.VirtualScreen.Top,
                                 Math.Min(UserApplicationData.Instance.OnlineProjectWindowLocation.Y,
                                          System.Windows.Forms.SystemInformation.VirtualScreen.Bottom - spForm.Height)));
                }
            }

            // Subscribed after the saved size and state are applied, so restoring them does not
            // run this handler.
            spForm.SizeChanged += new System.EventHandler(spForm.ManageOnlineProjectForm_SizeChanged);

            // Put the actual content under the toolstrip
            //
            spForm.initNotificationBarContainer();

            // The document control must be attached after the notification bar exists and after
            // the reference counter is set.
            MainWindowManager.Instance.OnPrepareDocument(projectDocument);
            spForm.SetDocumentControl(projectDocument.DocumentControl);

            // An optional report is opened only once the document control is in place, since
            // OpenReport forwards to it.
            if (reportId != null)
            {
                spForm.OpenReport(reportId.Value);
            }

            // Registration comes last, so the manager only subscribes to FormClosed on a window
            // that was fully set up.
            ManageOnlineProjectManager.Instance.RegisterOnlineProject(projectDocument, spForm);
        }

        /// <summary>
        /// Creates a new online project window on its own thread and tries to display it in the foreground.
        /// </summary>
        /// <param name="reportId">If not null, the report with this ID will be opened automatically after opening the document.</param>
        public static void CreateAndShowOnOwnThread(ServerProjectDocument projectDocument, Guid? reportId, IServerReferenceCounter serverReferenceCounter)
        {
            // The project Guid is passed along with the setup callback; the manager looks up open
            // windows with this same Guid.
            ThreadParentFormHelper.CreateWithDefaultConstructorInitializeShowFormOnOwnThread(
                f => ConstructForm(f, projectDocument, reportId, serverReferenceCounter),
                projectDocument.ServerProjectGuid);
        }

        /// <summary>
        /// Ask the form to open the report with the given id.
        /// </summary>
        /// <param name="reportId">The id of the report to open.</param>
        public void OpenReport(Guid reportId)
        {
            // Requires SetDocumentControl to have run and the window not yet closed, since
            // projectControl is null otherwise.
            projectControl.OpenReport(reportId);
        }

        /// <summary>
        /// Returns an empty set before a document is attached and after close; otherwise the single
        /// project control.
        /// </summary>
        public override IEnumerable<CommandControl> GetActiveChildren()
        {
            if (projectControl == null)
                return new CommandControl[0];
            else
                return new CommandControl[] { projectControl };
        }

        protected override void initCommandTable()
        {
        }

        public void UpdateParentForm()
        {
        }

        /// <summary>
        /// The default Guid until SetDocumentControl runs; it is not cleared on close.
        /// </summary>
        public Guid ID
        {
            get { return projectId; }
        }

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container only during explicit disposal; the base class is
            // always called.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Builds the ribbon, the background panel and a status strip of fourteen labels. The
        /// caption labels carry fixed English texts here, which ConstructForm replaces with
        /// localized ones. It also hooks up the FormClosing, Load and Shown handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageOnlineProjectForm));
            statusStrip = new System.Windows.Forms.StatusStrip();
            tsServerName = new System.Windows.Forms.ToolStripStatusLabel();
            tsServerNameVal = new System.Windows.Forms.ToolStripStatusLabel();
            tsUserName = new System.Windows.Forms.ToolStripStatusLabel();
            tsUserNameVal = new System.Windows.Forms.ToolStripStatusLabel();
            tsProject = new System.Windows.Forms.ToolStripStatusLabel();
            tsProjectVal = new System.Windows.Forms.ToolStripStatusLabel();
            tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
            tsSelected = new System.Windows.Forms.ToolStripStatusLabel();
            tsSelectedFoldersSize = new System.Windows.Forms.ToolStripStatusLabel();
            tsSelectedDocsSize = new System.Windows.Forms.ToolStripStatusLabel();
            tsSelectedSize = new System.Windows.Forms.ToolStripStatusLabel();
            tsSelectedProgressT = new System.Windows.Forms.ToolStripStatusLabel();
            tsSelectedProgressR1 = new System.Windows.Forms.ToolStripStatusLabel();
            tsSelectedProgressR2 = new System.Windows.Forms.ToolStripStatusLabel();
            bgPanel = new OnlineProjectPanel();
            ribbonControl = new OnlinePMRibbonControl();
            statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(ribbonControl)).BeginInit();
            SuspendLayout();
            // 
            // statusStrip
            // 
            statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { tsServerName, tsServerNameVal, tsUserName, tsUserNameVal, tsProject, tsProjectVal, tsStatus, tsSelected, tsSelectedFoldersSize, tsSelectedDocsSize, tsSelectedSize, tsSelectedProgressT, tsSelectedProgressR1, tsSelectedProgressR2 });
            statusStrip.Location = new System.Drawing.Point(0, 537);
            statusStrip.Name = "statusStrip";
            statusStrip.ShowItemToolTips = true;
            statusStrip.Size = new System.Drawing.Size(1184, 24);
            statusStrip.TabIndex = 0;
            statusStrip.Text = "statusStrip1";
            // 
            // tsServerName
            // 
            tsServerName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            tsServerName.Name = "tsServerName";
            tsServerName.Size = new System.Drawing.Size(48, 19);
            tsServerName.Text = "Server:";
            // 
            // tsServerNameVal
            // 
            tsServerNameVal.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            tsServerNameVal.Name = "tsServerNameVal";
            tsServerNameVal.Size = new System.Drawing.Size(4, 19);
            // 
            // tsUserName
            // 
            tsUserName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            tsUserName.Name = "tsUserName";
            tsUserName.Size = new System.Drawing.Size(71, 19);
            tsUserName.Text = "User name:";
            // 
            // tsUserNameVal
            // 
            tsUserNameVal.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            tsUserNameVal.Name = "tsUserNameVal";
            tsUserNameVal.Size = new System.Drawing.Size(4, 19);
            // 
            // tsProject
            // 
            tsProject.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            tsProject.Name = "tsProject";
            tsProject.Size = new System.Drawing.Size(51, 19);
            tsProject.Text = "Project:";
            // 
            // tsProjectVal
            // 
            tsProjectVal.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            tsProjectVal.Name = "tsProjectVal";
            tsProjectVal.Size = new System.Drawing.Size(4, 19);
            // 
            // tsStatus
            // 
            tsStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            tsStatus.Name = "tsStatus";
            tsStatus.Size = new System.Drawing.Size(46, 19);
            tsStatus.Text = "Ready.";
            // 
            // tsSelected
            // 
            tsSelected.Name = "tsSelected";
            tsSelected.Size = new System.Drawing.Size(51, 19);
            tsSelected.Text = "Selected";
            // 
            // tsSelectedFoldersSize
            // 
            tsSelectedFoldersSize.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            tsSelectedFoldersSize.Name = "tsSelectedFoldersSize";
            tsSelectedFoldersSize.Size = new System.Drawing.Size(4, 19);
            // 
            // tsSelectedDocsSize
            // 
            tsSelectedDocsSize.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            tsSelectedDocsSize.Name = "tsSelectedDocsSize";
            tsSelectedDocsSize.Size = new System.Drawing.Size(4, 19);
            // 
            // tsSelectedSize
            // 
            tsSelectedSize.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            tsSelectedSize.Name = "tsSelectedSize";
            tsSelectedSize.Size = new System.Drawing.Size(4, 19);
            // 
            // tsSelectedProgressT
            // 
            tsSelectedProgressT.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            tsSelectedProgressT.Name = "tsSelectedProgressT";
            tsSelectedProgressT.Size = new System.Drawing.Size(4, 19);
            // 
            // tsSelectedProgressR1
            // 
            tsSelectedProgressR1.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            tsSelectedProgressR1.Name = "tsSelectedProgressR1";
            tsSelectedProgressR1.Size = new System.Drawing.Size(4, 19);
            // 
            // tsSelectedProgressR2
            // 
            tsSelectedProgressR2.Name = "tsSelectedProgressR2";
            tsSelectedProgressR2.Size = new System.Drawing.Size(0, 19);
            // 
            // bgPanel
            // 
            bgPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            bgPanel.Location = new System.Drawing.Point(0, 49);
            bgPanel.Name = "bgPanel";
            bgPanel.Size = new System.Drawing.Size(1184, 488);
            bgPanel.TabIndex = 1;
            // 
            // ribbonControl
            // 
            ribbonControl.ExpandCollapseItem.Id = 0;
            ribbonControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] { ribbonControl.ExpandCollapseItem });
            ribbonControl.Location = new System.Drawing.Point(0, 0);
            ribbonControl.MaxItemId = 1;
            ribbonControl.Name = "ribbonControl1";
            ribbonControl.Size = new System.Drawing.Size(1184, 49);
            // 
            // ManageOnlineProjectForm
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1184, 561);
            Controls.Add(bgPanel);
            Controls.Add(statusStrip);
            Controls.Add(ribbonControl);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MinimumSize = new System.Drawing.Size(1200, 600);
            Name = "ManageOnlineProjectForm";
            Ribbon = ribbonControl;
            ShowInTaskbar = false;
            Text = "Manage online project";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(ManageOnlineProjectForm_FormClosing);
            Load += new System.EventHandler(ManageOnlineProjectForm_Load);
            Shown += new System.EventHandler(ManageOnlineProjectForm_Shown);
            statusStrip.ResumeLayout(false);
            statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(ribbonControl)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the Form's ShowDialog.
        /// </summary>
        DialogResult ISeparateDocumentWindow.ShowDialog(IWin32Window owner)
        {
            return base.ShowDialog(owner);
        }
    }
}
