/*
 * Hosts a server project's active document list and, when the project has deleted documents, a
 * second tab listing them. The active-documents control starts docked directly in this control.
 * refreshControls moves it into the first tab of a tab control that becomes visible only when the
 * project reports deleted documents. Init must be called with the project document before ReInit,
 * the language setter or tab switching, since all of them read projectDocument. The deleted list
 * is initialized only when IsCCConnected is set, and it is fetched lazily when its tab is first
 * selected. Selection, statistics, navigation and add-people requests all go to the
 * active-documents control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Project.ServerProject;
using RentaZo.Common;
using RentaZo.Security;


namespace RentaZo.Project
{
    public class ServerProjectDocumentsControl : CommandControl
    {
        private IContainer components;

        #region Fields
        /// <summary>
        /// Null until Init; members that read it must not run before Init.
        /// </summary>
        private ServerProjectDocument projectDocument;
        private ServerProjectSourceFilesControl projectSourceFilesControl;
        private ServerProjectDeletedSourceFilesControl deletedProjectSourceFilesControl;
        #endregion

        private TabControl tcDocuments;
        private TabPage tpDocuments;
        private TabPage tpDeletedDocuments;

        #region Delegates/Events
        public delegate void AddPeopleClickedDelegate();
        /// <summary>
        /// Raised by HandleAddPeople when the active-documents control reports an add-people click;
        /// it stays null if nobody subscribes.
        /// </summary>
        public AddPeopleClickedDelegate AddPeople;
        #endregion

        #region Construction
        public ServerProjectDocumentsControl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Set captions
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            projectSourceFilesControl = new ServerProjectSourceFilesControl();
            // Forwards the child's add-people requests; CleanUp and Dispose detach this handler
            // again.
            projectSourceFilesControl.AddPeople += new ServerProjectSourceFilesControl.AddPeopleClickedDelegate(this.HandleAddPeople);
            deletedProjectSourceFilesControl = new ServerProjectDeletedSourceFilesControl();

            // fájl kezelő control hozzáadása
            this.Controls.Add(projectSourceFilesControl);
            this.projectSourceFilesControl.Dock = System.Windows.Forms.DockStyle.Fill;

            // Hidden at start so that only the active list shows; refreshControls decides whether
            // the tabs appear.
            tcDocuments.Visible = false;
            // deleted docs hozzáadása
            this.tpDeletedDocuments.Controls.Add(this.deletedProjectSourceFilesControl);
            this.deletedProjectSourceFilesControl.Dock = System.Windows.Forms.DockStyle.Fill;
        }
        #endregion

        #region Cleanup (eg. weak event handling)
        /// <summary>
        /// Cleans up both children and detaches the forwarding handler.
        /// </summary>
        public void CleanUp()
        {
            projectSourceFilesControl.CleanUp();
            this.deletedProjectSourceFilesControl.CleanUp();
            projectSourceFilesControl.AddPeople -= new ServerProjectSourceFilesControl.AddPeopleClickedDelegate(this.HandleAddPeople);
        }
        #endregion

        public override IEnumerable<CommandControl> GetActiveChildren()
        {
            // Command routing goes to the child on the selected tab. The designer sets
            // SelectedIndex to 0, so the active list is returned even while the tab control is
            // hidden.
            if (tcDocuments.SelectedTab == tpDocuments)
                return new ServerProjectSourceFilesControl[] { projectSourceFilesControl };
            else if (tcDocuments.SelectedTab == tpDeletedDocuments)
                return new ServerProjectDeletedSourceFilesControl[] { this.deletedProjectSourceFilesControl };
            else
                return new CommandControl[] { };
        }

        #region Public functions
        public void Init(ServerProjectDocument projectDocument)
        {
            this.projectDocument = projectDocument;
            this.projectSourceFilesControl.Initialize(projectDocument);

            // Without the IsCCConnected flag the deleted control stays uninitialized and the tabs
            // stay hidden.
            if (projectDocument.IsCCConnected)
            {
                this.deletedProjectSourceFilesControl.Initialize(projectDocument);
                this.refreshControls();
            }
        }

        /// <param name="reInitFromTheServer">
        ///     If <c>true</c>, the project source documents data will be re-fetched from the server.
        ///     If <c>false</c>, the old data is used to initialize the project source documents. 
        ///     This saves time when the data is up to date (in case of selecting another control tab and back).
        /// </param>
        public void ReInit(bool reInitFromTheServer = true)
        {
            // true fetches from the server again; false rebuilds the lists from the data already
            // loaded.
            projectSourceFilesControl.ReInitDocumentList(reInitFromTheServer);
            if (projectDocument.IsCCConnected)
            {
                this.deletedProjectSourceFilesControl.ReInitDocumentList(reInitFromTheServer);
                this.refreshControls();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentTargetLangIsoCode
        {
            set
            {
                projectSourceFilesControl.CurrentTargetLangIsoCode = value;
                if (projectDocument.IsCCConnected)
                {
                    this.deletedProjectSourceFilesControl.CurrentTargetLangIsoCode = value;
                }
            }
        }

        /// <summary>
        /// Based on GUID expand item in the Grid. This is used when user gets a email from the Server
        /// and then opens the project on the Home scree - expanding to the target document.
        /// </summary>
        /// <param name="documentGuid"></param>
        public void GoToDocument(Guid documentGuid)
        {
            projectSourceFilesControl.GoToDocument(documentGuid);
        }

        public void GoToDocuments(List<Guid> documentGuids)
        {
            projectSourceFilesControl.GoToDocuments(documentGuids);
        }

        #endregion

        #region Private helpers
        // Called after initialization of the project document.
        // The cc deletion functionality depends on the document status, which exists only after an explicit document open operation,
        // so we can check only then.
        private void refreshControls()
        {
            // One control instance moves between this control and the first tab page. In WinForms,
            // adding a control to another collection takes it out of its old parent, so each
            // branch leaves it in exactly one place.
            if (!projectDocument.ServerProjectDetailedInfo.HasDeletedDocuments)
            {
                tcDocuments.Visible = false;
                this.tpDocuments.Controls.Remove(this.projectSourceFilesControl);
                this.Controls.Add(this.projectSourceFilesControl);
            }
            else
            {
                tcDocuments.Visible = true;
                this.tpDocuments.Controls.Add(this.projectSourceFilesControl);
                this.Controls.Remove(this.projectSourceFilesControl);
            }
        }

        private void tcDocuments_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The fetch is lazy. It runs only when the deleted tab is selected, the project
            // reports deleted documents, and the list is still empty, for example when the flag is
            // true and Count is 0. Servers below the OptimizedOnlinePMOpening minimum skip the
            // fetch.
            if (tcDocuments.SelectedTab == tpDeletedDocuments && projectDocument.ServerProjectDetailedInfo.HasDeletedDocuments && projectDocument.ServerProjectDetailedInfo.DeletedDocuments.Count == 0)
            {
                RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(this.projectDocument.ServerURLForServerProject);
                if (ServerMinVersions.OptimizedOnlinePMOpening.IsMinimumRequirementMetBy(serverVersion))
                {
                    projectDocument.ServerProjectDetailedInfo.DeletedDocuments = ListDeletedTranslationDocumentsClientJob.Execute(this.ParentForm,
                        this.projectDocument.ServerURLForServerProject, this.projectDocument.ServerProjectGuid);
                    // false reuses the list fetched just above instead of requesting it from the
                    // server again.
                    this.deletedProjectSourceFilesControl.ReInitDocumentList(false);
                }
            }

            // Returns focus to the grid of whichever tab is now showing.
            this.FocusDocumentGrid();
        }

        public Dictionary<Guid, string> GetSelectedTranslationDocuments(bool skipDivisions = false)
        {
            // Reads the selection of the active list only, never the deleted list.
            return projectSourceFilesControl.GetSelectedDocumentOrDivisionNames(skipDivisions);
        }


        public void GetStaticsForSelectedItems(out int folderscount, out int documentsCount, out Nullable<float> size, out int progressT, out int progressR1, out int progressR2)
        {
            // Statistics come from the active list's selection only.
            this.projectSourceFilesControl.GetStatisticsForSelectedItems(out folderscount, out documentsCount, out size, out progressT, out progressR1, out progressR2);
        }

        public bool IsFlatViewSelected()
        {
            return projectSourceFilesControl.DisplayMode == RentaZo.Controls.WPF.HierarchicalListViewDisplayMode.FlatView;
        }

        public void OnProjectUsersChanged()
        {
            this.projectSourceFilesControl.OnProjectUsersChanged();
        }

        /// <summary>
        /// Focus on the document grid when user selects a different tab from th etab strip. We need to do this
        /// because the webbrowser control will otherwise steal focus.
        /// </summary>
        public void FocusDocumentGrid()
        {
            // A hidden tab control means only the active list is on screen, so it gets the focus.
            if (!tcDocuments.Visible || tcDocuments.SelectedTab == tpDocuments)
                projectSourceFilesControl.FocusDocumentGrid();
            else if(tcDocuments.Visible && tcDocuments.SelectedTab == tpDeletedDocuments)
                deletedProjectSourceFilesControl.FocusDocumentGrid();
        }

        /// <summary>
        /// React to Autopilot being turned off: if the toggle button is visible (premium licnse), update the state to turned off.
        /// </summary>
        public void OnAutopilotTurnedOff()
        {
            projectSourceFilesControl.OnAutopilotTurnedOff();
        }
        #endregion

        private void HandleAddPeople()
        {
            // Raises AddPeople only if a subscriber is attached.
            if (this.AddPeople != null)
                this.AddPeople();
        }

        #region misc
        protected override void Dispose(bool disposing)
        {
            // Detaching runs again here in case CleanUp was never called; removing a handler that
            // is not attached does nothing in C#.
            projectSourceFilesControl.AddPeople -= new ServerProjectSourceFilesControl.AddPeopleClickedDelegate(this.HandleAddPeople);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Komponens Designer generalt kod
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tcDocuments = new System.Windows.Forms.TabControl();
            this.tpDocuments = new System.Windows.Forms.TabPage();
            this.tpDeletedDocuments = new System.Windows.Forms.TabPage();
            this.tcDocuments.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcDocuments
            // 
            this.tcDocuments.Controls.Add(this.tpDocuments);
            this.tcDocuments.Controls.Add(this.tpDeletedDocuments);
            this.tcDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcDocuments.Location = new System.Drawing.Point(0, 0);
            this.tcDocuments.Name = "tcDocuments";
            this.tcDocuments.SelectedIndex = 0;
            this.tcDocuments.Size = new System.Drawing.Size(849, 512);
            this.tcDocuments.TabIndex = 0;
            this.tcDocuments.SelectedIndexChanged += new System.EventHandler(this.tcDocuments_SelectedIndexChanged);
            // 
            // tpDocuments
            // 
            this.tpDocuments.BackColor = System.Drawing.SystemColors.Control;
            this.tpDocuments.Location = new System.Drawing.Point(4, 22);
            this.tpDocuments.Name = "tpDocuments";
            this.tpDocuments.Padding = new System.Windows.Forms.Padding(3);
            this.tpDocuments.Size = new System.Drawing.Size(841, 486);
            this.tpDocuments.TabIndex = 0;
            this.tpDocuments.Text = "Documents";
            // 
            // tpDeletedDocuments
            // 
            this.tpDeletedDocuments.BackColor = System.Drawing.SystemColors.Control;
            this.tpDeletedDocuments.Location = new System.Drawing.Point(4, 22);
            this.tpDeletedDocuments.Name = "tpDeletedDocuments";
            this.tpDeletedDocuments.Padding = new System.Windows.Forms.Padding(3);
            this.tpDeletedDocuments.Size = new System.Drawing.Size(841, 486);
            this.tpDeletedDocuments.TabIndex = 1;
            this.tpDeletedDocuments.Text = "Deleted documents";
            // 
            // ServerProjectDocumentsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcDocuments);
            this.Name = "ServerProjectDocumentsControl";
            this.Size = new System.Drawing.Size(849, 512);
            this.tcDocuments.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
