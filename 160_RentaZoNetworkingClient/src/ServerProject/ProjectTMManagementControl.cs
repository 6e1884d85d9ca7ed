/*
 * A WinForms control for choosing which server translation memories belong to a server project.
 * The left list shows the project's memories (projectDetailedInfo.TMs), and the right list shows
 * memories on the server whose source and target major languages match the project's. Init must
 * run first, because initData and most handlers read projectDetailedInfo. initData loads once per
 * Init or ReInit, guarded by alreadyInitialized. Add, remove, double-click and create each replace
 * the TMs array, rebuild both lists through updateView and raise onChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.TranslationMemory;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.Localizer;
using RentaZo.Common.Data;
using System.Reflection;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using RentaZo.Networking.Common.TranslationMemory;
using RentaZo.Networking.Common;

namespace RentaZo.Networking.Client.ServerProject
{
	[RentaZoLocalized]
	public class ProjectTMManagementControl : ServerProjectConfigBase
	{
		#region Fields
		private LinkLabel lblAddSelected;
		private Label label1;
		private Label label2;
		private LinkLabel lblRemoveSelected;
		private TMGlobalInfoList registeredTMGlobalInfoListControl;
		private TMGlobalInfoList selectedTMGlobalInfoListControl;
        /// <summary>
        /// Server memories that match the project's languages. updateView looks each project memory
        /// up here by Guid, so a project memory missing from this cache is not displayed.
        /// </summary>
        private TMGlobalInfoCollection registeredTMGlobalInfos = new TMGlobalInfoCollection();
        private ServerProjectDetailedInfo projectDetailedInfo;
        private IServerProjectManager serverProjectManager;
        /// <summary>
        /// When false, reloadTMsAddedToProject keeps the TMs already on projectDetailedInfo instead
        /// of fetching them from serverProjectManager.
        /// </summary>
        private bool editMode;
        private LinkLabel lblCreatePublishAddNew;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Set by initData so that repeated Enter events load data only once; ReInit clears it to
        /// force a reload.
        /// </summary>
        private bool alreadyInitialized;
        #endregion

        public ProjectTMManagementControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// localize UI texts
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // With no project info yet, updateControlStates disables both the Add and Remove
            // links.
            projectDetailedInfo = null;
            updateControlStates();
		}

        /// <summary>
        /// Must be called before the control is entered, because the Enter handler runs initData,
        /// which dereferences projectDetailedInfo.
        /// </summary>
        public void Init(bool editMode, IServerProjectManager serverProjectManager, ServerProjectDetailedInfo projectDetailedInfo)
        {
            this.editMode = editMode;
            this.serverProjectManager = serverProjectManager;
            this.projectDetailedInfo = projectDetailedInfo;
            this.initData();
        }

        public ServerProjectDetailedInfo ProjectInfo { get { return this.projectDetailedInfo; } }

        // The project's memories: the current contract holds them as an array (TMs, null until set).
        private HeavyResourceInfo[] projectTMs
        {
            // Reading never yields null, so callers can enumerate and take Length freely. A null
            // TMs gives a fresh empty array that is not stored, and only the setter writes back to
            // projectDetailedInfo.
            get { return projectDetailedInfo.TMs ?? new HeavyResourceInfo[0]; }
            set { projectDetailedInfo.TMs = value; }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblAddSelected = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblRemoveSelected = new System.Windows.Forms.LinkLabel();
			this.lblCreatePublishAddNew = new System.Windows.Forms.LinkLabel();
			this.registeredTMGlobalInfoListControl = new RentaZo.TranslationMemory.TMGlobalInfoList();
			this.selectedTMGlobalInfoListControl = new RentaZo.TranslationMemory.TMGlobalInfoList();
			this.SuspendLayout();
			// 
			// lblAddSelected
			// 
			this.lblAddSelected.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblAddSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.lblAddSelected.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lblAddSelected.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblAddSelected.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lblAddSelected.LinkArea = new System.Windows.Forms.LinkArea(0, 16);
			this.lblAddSelected.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lblAddSelected.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblAddSelected.Location = new System.Drawing.Point(172, 280);
			this.lblAddSelected.Name = "lblAddSelected";
			this.lblAddSelected.Size = new System.Drawing.Size(172, 20);
			this.lblAddSelected.TabIndex = 3;
			this.lblAddSelected.TabStop = true;
			this.lblAddSelected.Text = "<< Add •";
			this.lblAddSelected.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lblAddSelected.UseCompatibleTextRendering = true;
			this.lblAddSelected.VisitedLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblAddSelected.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblAddSelected_LinkClicked);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.label1.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(344, 23);
			this.label1.TabIndex = 7;
			this.label1.Text = "Memories in project";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label2.Location = new System.Drawing.Point(352, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(344, 23);
			this.label2.TabIndex = 6;
			this.label2.Text = "Published memories";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblRemoveSelected
			// 
			this.lblRemoveSelected.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblRemoveSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.lblRemoveSelected.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lblRemoveSelected.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblRemoveSelected.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lblRemoveSelected.LinkArea = new System.Windows.Forms.LinkArea(0, 19);
			this.lblRemoveSelected.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lblRemoveSelected.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblRemoveSelected.Location = new System.Drawing.Point(0, 280);
			this.lblRemoveSelected.Name = "lblRemoveSelected";
			this.lblRemoveSelected.Size = new System.Drawing.Size(172, 20);
			this.lblRemoveSelected.TabIndex = 1;
			this.lblRemoveSelected.TabStop = true;
			this.lblRemoveSelected.Text = "• Remove >>";
			this.lblRemoveSelected.UseCompatibleTextRendering = true;
			this.lblRemoveSelected.VisitedLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblRemoveSelected.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblRemoveSelected_LinkClicked);
			// 
			// lblCreatePublishAddNew
			// 
			this.lblCreatePublishAddNew.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblCreatePublishAddNew.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.lblCreatePublishAddNew.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lblCreatePublishAddNew.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblCreatePublishAddNew.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lblCreatePublishAddNew.LinkArea = new System.Windows.Forms.LinkArea(0, 19);
			this.lblCreatePublishAddNew.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lblCreatePublishAddNew.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblCreatePublishAddNew.Location = new System.Drawing.Point(352, 280);
			this.lblCreatePublishAddNew.Name = "lblCreatePublishAddNew";
			this.lblCreatePublishAddNew.Size = new System.Drawing.Size(343, 20);
			this.lblCreatePublishAddNew.TabIndex = 10;
			this.lblCreatePublishAddNew.TabStop = true;
			this.lblCreatePublishAddNew.Text = "Create/publish/add new •";
			this.lblCreatePublishAddNew.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lblCreatePublishAddNew.UseCompatibleTextRendering = true;
			this.lblCreatePublishAddNew.VisitedLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblCreatePublishAddNew.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCreatePublishAddNew_LinkClicked);
			// 
			// registeredTMGlobalInfoListControl
			// 
			this.registeredTMGlobalInfoListControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.registeredTMGlobalInfoListControl.Location = new System.Drawing.Point(352, 24);
			this.registeredTMGlobalInfoListControl.Mode = RentaZo.Common.ToolTipListView.ClientServerMode.Client;
			this.registeredTMGlobalInfoListControl.Multiselect = false;
			this.registeredTMGlobalInfoListControl.Name = "registeredTMGlobalInfoListControl";
			this.registeredTMGlobalInfoListControl.Size = new System.Drawing.Size(344, 252);
			this.registeredTMGlobalInfoListControl.TabIndex = 2;
			this.registeredTMGlobalInfoListControl.DoubleClick += new System.EventHandler(this.registeredTMGlobalInfoListControl_DoubleClick);
			this.registeredTMGlobalInfoListControl.SelectedIndexChanged += new System.EventHandler(this.registeredTMGlobalInfoListControl_SelectedIndexChanged);
			// 
			// selectedTMGlobalInfoListControl
			// 
			this.selectedTMGlobalInfoListControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.selectedTMGlobalInfoListControl.DisableSorting = true;
			this.selectedTMGlobalInfoListControl.Location = new System.Drawing.Point(0, 24);
			this.selectedTMGlobalInfoListControl.Mode = RentaZo.Common.ToolTipListView.ClientServerMode.Client;
			this.selectedTMGlobalInfoListControl.Multiselect = false;
			this.selectedTMGlobalInfoListControl.Name = "selectedTMGlobalInfoListControl";
			this.selectedTMGlobalInfoListControl.Size = new System.Drawing.Size(344, 252);
			this.selectedTMGlobalInfoListControl.TabIndex = 0;
			this.selectedTMGlobalInfoListControl.DoubleClick += new System.EventHandler(this.selectedTMGlobalInfoListControl_DoubleClick);
			this.selectedTMGlobalInfoListControl.SelectedIndexChanged += new System.EventHandler(this.selectedTMGlobalInfoListControl_SelectedIndexChanged);
			// 
			// ProjectTMManagementControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.lblCreatePublishAddNew);
			this.Controls.Add(this.lblAddSelected);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.registeredTMGlobalInfoListControl);
			this.Controls.Add(this.selectedTMGlobalInfoListControl);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblRemoveSelected);
			this.Name = "ProjectTMManagementControl";
			this.Size = new System.Drawing.Size(696, 304);
			this.Load += new System.EventHandler(this.ProjectTMManagementControl_Load);
			this.Resize += new System.EventHandler(this.ProjectTMManagementControl_Resize);
			this.Enter += new System.EventHandler(this.ProjectTMManagementControl_Enter);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Enables each link only when its source list has a selection: Add needs a server memory
        /// selected and Remove needs a project memory selected. The create link is not changed
        /// here.
        /// </summary>
        private void updateControlStates()
        {
            if (projectDetailedInfo == null)
            {
                //no tmguid, no registered, no selected
                lblAddSelected.Enabled = false;
                lblRemoveSelected.Enabled = false;
                return;
            }

            if (this.registeredTMGlobalInfoListControl.SelectedItems.Count > 0)
                this.lblAddSelected.Enabled = true;
            else
                this.lblAddSelected.Enabled = false;

            if (this.selectedTMGlobalInfoListControl.SelectedItems.Count > 0)
                this.lblRemoveSelected.Enabled = true;
            else
                this.lblRemoveSelected.Enabled = false;
        }

        /// <summary>
        /// Rebuilds both lists from scratch and does nothing at design time. Each project memory is
        /// shown only if the server cache holds the same Guid as a remote resource. It is then
        /// wrapped as a TMProjectInfo for the project's target language and keeps its IsPrimary
        /// flag. Example: TMs holds A and B but the cache holds only A, so the left list shows A
        /// alone.
        /// </summary>
        private void updateView()
        {
            if (DesignHelper.IsDesigning())
                return;

            registeredTMGlobalInfoListControl.SetItems(registeredTMGlobalInfos);
            if (projectDetailedInfo != null)
            {
                TMProjectInfoCollection projectInfos = new TMProjectInfoCollection();
                foreach (HeavyResourceInfo tmInfo in projectTMs)
                {
                    // When this lookup gives null, the memory is left out of the view but stays in
                    // TMs.
                    TMGlobalInfo tmGlobalInfo = registeredTMGlobalInfos[tmInfo.Guid, ResourceType.Remote];
                    if (tmGlobalInfo != null)
                    {
                        TMProjectInfo projInfo = TMProjectInfo.CreateNewBasedOnGlobalInfo(null, null, tmGlobalInfo, projectDetailedInfo.ServerProjectInfo.LanguagePair.Target.LangCode);
                        projInfo.IsPrimary = tmInfo.IsPrimary;
                        projectInfos.Add(projInfo);
                    }
                }
                selectedTMGlobalInfoListControl.SetItems(projectInfos);
            }
        }

        /// <summary>
        /// Nothing changes when no server memory is selected or its Guid is already in TMs; a
        /// localized message box explains which case applies.
        /// </summary>
        private void addSelected()
        {
            if (registeredTMGlobalInfoListControl.SelectedItem == null)
            {
                string msgText = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationMemory.SelectTM.Text");
                string msgCaption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationMemory.SelectTM.Caption");
                MessageBox.Show(msgText, msgCaption);
                return;
            }

            foreach (HeavyResourceInfo tmInfo in projectTMs)
            {
                if (tmInfo.Guid == registeredTMGlobalInfoListControl.SelectedItem.Guid)
                {
                    string msgText = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationMemory.TMAlreadyAdded.Text");
                    string msgCaption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationMemory.TMAlreadyAdded.Caption");
                    MessageBox.Show(msgText, msgCaption);
                    return;
                }
            }

            // Concat builds a new array, and the setter stores it on projectDetailedInfo. The
            // second constructor argument is true only when the project had no memories before
            // this add.
            projectTMs = projectTMs.Concat(new[] { new HeavyResourceInfo(registeredTMGlobalInfoListControl.SelectedItem.Guid, projectTMs.Length == 0, false, null) }).ToArray();

            this.updateView();
            this.onChanged();
        }

        /// <summary>
        /// Drops every TMs entry whose Guid matches the selected project memory. If entries remain
        /// and none is primary, the first is marked primary. Example: removing A from [A primary,
        /// B, C] leaves [B, C] with no primary, so B becomes primary.
        /// </summary>
        private void removeSelected()
        {
            TMGlobalInfo tmGlobalInfo = this.selectedTMGlobalInfoListControl.SelectedItem;
            if (tmGlobalInfo == null)
            {
                string msgText = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationMemory.SelectTM.Text");
                string msgCaption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationMemory.SelectTM.Caption");
                MessageBox.Show(msgText, msgCaption);
                return;
            }

            projectTMs = projectTMs.Where(tmInfo => tmInfo.Guid != tmGlobalInfo.Guid).ToArray();
            if (projectTMs.Length > 0)
            {
                bool isPrimaryFound = false;
                foreach (HeavyResourceInfo tmInfo in projectTMs)
                {
                    if (tmInfo.IsPrimary)
                    {
                        isPrimaryFound = true;
                        break;
                    }
                }

                // projectTMs[0] here is an element of the array just stored by the setter, so the
                // flag change stays on projectDetailedInfo.TMs.
                if (!isPrimaryFound)
                    projectTMs[0].IsPrimary = true;
            }
            this.updateView();
            this.onChanged();
        }

        /// <summary>
        /// Before Init, only the server list is filled, because projectDetailedInfo is still null.
        /// </summary>
        private void ProjectTMManagementControl_Load(object sender, EventArgs e)
        {
            this.updateView();
        }

        private void lblAddSelected_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
            this.addSelected();
        }

        private void lblRemoveSelected_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
            this.removeSelected();
		}

		/// <summary>
		/// Any selection change in either list re-evaluates which links are enabled.
		/// </summary>
		private void registeredTMGlobalInfoListControl_SelectedIndexChanged(object sender, EventArgs e)
		{
            updateControlStates();
		}

		private void selectedTMGlobalInfoListControl_SelectedIndexChanged(object sender, EventArgs e)
		{
            updateControlStates();
		}

		/// <summary>
		/// Splits the width into two lists with a 6-pixel gap. For a width of 696, each list is
		/// 696/2 - 3 = 345 wide: the left one starts at 0 and the right one at 351, ending at 696.
		/// Labels and links take their preferred width and align to the outer or inner edges of
		/// their lists.
		/// </summary>
		private void ProjectTMManagementControl_Resize(object sender, EventArgs e)
		{
            this.selectedTMGlobalInfoListControl.Left = 0;
            this.selectedTMGlobalInfoListControl.Width = this.Width / 2 - 3;

            this.registeredTMGlobalInfoListControl.Left = this.Width / 2 + 3;
            this.registeredTMGlobalInfoListControl.Width = this.Width / 2 - 3;

            this.label1.Width = this.label1.PreferredWidth;
            this.label1.Left = 0;
            this.label2.Width = this.label2.PreferredWidth;
            // Right-aligns the heading with the right list's right edge.
            this.label2.Left = this.registeredTMGlobalInfoListControl.Left + this.registeredTMGlobalInfoListControl.Width - this.label2.Width;

            this.lblAddSelected.Width = this.lblAddSelected.PreferredWidth;
            // Right-aligns the Add link with the left list's right edge.
            this.lblAddSelected.Left = this.selectedTMGlobalInfoListControl.Right - this.lblAddSelected.Width;

            this.lblRemoveSelected.Width = this.lblRemoveSelected.PreferredWidth;
            this.lblRemoveSelected.Left = this.selectedTMGlobalInfoListControl.Left;

            // The create link sits 3 pixels inside the right list's right edge.
            this.lblCreatePublishAddNew.Width = this.lblCreatePublishAddNew.PreferredWidth;
            this.lblCreatePublishAddNew.Left = this.registeredTMGlobalInfoListControl.Left + this.registeredTMGlobalInfoListControl.Width - this.lblCreatePublishAddNew.Width - 3;
        }

        /// <summary>
        /// Double-clicking a server memory adds it, with the same checks as the Add link.
        /// </summary>
        private void registeredTMGlobalInfoListControl_DoubleClick(object sender, EventArgs e)
        {
            this.addSelected();
        }

        /// <summary>
        /// Double-clicking a project memory removes it, with the same primary reassignment as the
        /// Remove link.
        /// </summary>
        private void selectedTMGlobalInfoListControl_DoubleClick(object sender, EventArgs e)
        {
            this.removeSelected();
        }

        /// <summary>
        /// Runs on every Enter, but initData does work only once after each Init or ReInit.
        /// </summary>
        private void ProjectTMManagementControl_Enter(object sender, EventArgs e)
        {
            this.initData();
        }

        private void initData()
        {
            // Returns before setting alreadyInitialized, so a later Enter tries again once the
            // project has a language pair.
            if (projectDetailedInfo.ServerProjectInfo.LanguagePair == null)
                return;
            if (alreadyInitialized)
                return;
            alreadyInitialized = true;

            reloadTMsRegisteredOnServer();
            reloadTMsAddedToProject();
        }

        /// <summary>
        /// Refreshes only the server list, without the alreadyInitialized guard. The project's
        /// language pair must be set, because the filter reads it.
        /// </summary>
        public void updateOnTabPageChanged()
        {
            reloadTMsRegisteredOnServer();
        }

        /// <summary>
        /// Clears the cache and refills it with every server memory, published or not, that has a
        /// language pair matching the project's. Only MajorLang is compared on each side. A null
        /// result from ListRemoteTMs leaves the cache empty, and the links and lists are refreshed
        /// either way.
        /// </summary>
        private void reloadTMsRegisteredOnServer()
        {
            registeredTMGlobalInfos.Clear();
            // The server lists its memories through TMFunctions (all of them, published or not, as the
            // older per-project infos did); each is matched below by language.
            TMServerInfos tmInfos = TMFunctions.ListRemoteTMs(SAController.ServerAddress, new HeavyResourceFilterInfo { OnlyPublished = false });
            if (tmInfos != null)
            {
                foreach (TMGlobalInfo tmi in tmInfos.GlobalInfos)
                {
                    if (tmi.LanguagePair != null &&
                        tmi.LanguagePair.Source.MajorLang == projectDetailedInfo.ServerProjectInfo.LanguagePair.Source.MajorLang &&
                        tmi.LanguagePair.Target.MajorLang == projectDetailedInfo.ServerProjectInfo.LanguagePair.Target.MajorLang)
                    {
                        // Marked as server memories, as TMFunctions does for a server's info, so the
                        // project list finds them by type.
                        tmi.TMType = TMType.Remote;
                        registeredTMGlobalInfos.Add(tmi);
                    }
                }
            }

            this.updateControlStates();
            this.updateView();
        }

        /// <summary>
        /// In edit mode, the project's memories are fetched by project Guid and replace TMs.
        /// Otherwise, the TMs on the info passed to Init stay as they are.
        /// </summary>
        private void reloadTMsAddedToProject()
        {
            if (editMode)
            {
                projectTMs = serverProjectManager.ListServerProjectTMs(projectDetailedInfo.ServerProjectInfo.Guid);
            }

            updateControlStates();
            updateView();
        }
        
        private void lblCreatePublishAddNew_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            createPublishAndAddNew();
        }

        /// <summary>
        /// Opens a form for a new blank server memory with its languages fixed to the project's
        /// pair. The form is prefilled with the project's domain, subject, client and project IDs,
        /// and the current user as author. On OK, a TMGlobalInfo is built from the form with both
        /// dates set to now, created and published on the server, and appended to TMs.
        /// </summary>
        private void createPublishAndAddNew()
        {
            TMCreateForm form = new TMCreateForm(TMCreateFormType.NewBlank, false);
            form.LocalMode = false;
            form.LanguagesFixed = true;
            form.SourceLanguages = LanguageData.SourceLanguages;
            form.TargetLanguages = LanguageData.TargetLanguages;
            form.LanguagePair = projectDetailedInfo.ServerProjectInfo.LanguagePair;
            form.DefaultDomain = projectDetailedInfo.ServerProjectInfo.Domain;
            form.DefaultSubject = projectDetailedInfo.ServerProjectInfo.Subject;
            form.ClientID = projectDetailedInfo.ServerProjectInfo.ClientID;
            form.ProjectID = projectDetailedInfo.ServerProjectInfo.ProjectID;
            form.AuthorInfo = UserApplicationData.Instance.UserName;
            if (form.ShowDialog() == DialogResult.OK)
            {
                TMGlobalInfo tmGlobalInfo = new TMGlobalInfo(TMType.Remote, form.TMName, form.Directory, "", form.LanguagePair,
                    form.DefaultDomain, form.DefaultSubject, form.Description, form.AuthorInfo, form.ClientID, form.ProjectID,
                    form.AllowMultipleTranslations, form.UseContext, form.IceSpiceContext, form.AllowReverseLookup, form.ReadOnly,
                    form.StoreDocumentName, form.StoreFullPath, DateTime.Now, DateTime.Now, form.TMEngineType);
                // Stays Guid.Empty if creation throws. In that case the catch passes the exception
                // to ExceptionHandler with a localized message, and nothing is appended.
                Guid tmGuid = Guid.Empty;
                try
                {
                    tmGuid = TMFunctions.CreateRemoteAndPublish(SAController.ServerAddress, tmGlobalInfo);
                    // Reloads the server list first, so the new memory is in the cache when
                    // updateView looks it up.
                    this.reloadTMsRegisteredOnServer();
                    projectTMs = projectTMs.Concat(new[] { new HeavyResourceInfo(tmGuid) }).ToArray();
                }
                catch (Exception exc)
                {
                    string msg = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationMemory.ErrorCreatingTMOnServer.Text");
                    ExceptionHandler.Instance.WrapAndProcess(exc, msg);
                }

                // Runs after the OK dialog whether creation succeeded or failed.
                this.updateView();
                this.onChanged();
            }
        }

        /// <summary>
        /// Clears the once-only guard so both lists reload under the new mode. It still does
        /// nothing while the project has no language pair.
        /// </summary>
        internal void ReInit(bool editMode)
        {
            this.editMode = editMode;
            this.alreadyInitialized = false;
            this.initData();
        }
    }
}
