/*
 * A Windows Forms control for choosing which server term bases belong to a server project. The
 * left list shows the project's own term bases, taken from the TBs array of the project's detailed
 * info. The right list shows term bases on the server that cover both the project's source and
 * target languages. Init stores the mode, manager and project info, then loads both lists once.
 * Adding, removing or creating a term base rewrites the TBs array, rebuilds the view and raises
 * onChanged; initData reads the project info unguarded, so Init must run before the control is
 * entered.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Linq;

using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.Application;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common;
using RentaZo.Common.ResFx;
using RentaZo.Languages;

namespace RentaZo.Networking.Client.ServerProject {
	[RentaZoLocalized]
    public class ProjectTBManagementControl : ServerProjectConfigBase {
		private System.Windows.Forms.LinkLabel lblAddSelected;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.LinkLabel lblRemoveSelected;
		private TBGlobalInfoList registeredTBGlobalInfoList;
		private TBGlobalInfoList selectedTBGlobalInfoList;
		private System.ComponentModel.Container components = null;
		private ServerProjectDetailedInfo projectDetailedInfo = null;
		private IServerProjectManager serverProjectManager = null;
		private bool editMode;
		private System.Windows.Forms.LinkLabel lblCreatePublishAddNew;

		// The project's term bases: the current contract holds them as an array (TBs, null until set).
		private HeavyResourceInfo[] projectTBs {
			// The getter turns a null TBs into an empty array, so callers can loop and read Length
			// without checks. The setter writes straight into the shared project info, so every
			// change made here is visible to anyone holding ProjectInfo.
			get { return this.projectDetailedInfo.TBs ?? new HeavyResourceInfo[0]; }
			set { this.projectDetailedInfo.TBs = value; }
		}

		public ProjectTBManagementControl() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Localize the control
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			// With no project info yet, updateControlStates disables both the add and remove links
			// until Init supplies one.
			this.projectDetailedInfo = null;

			updateControlStates();
		}

        public void Init(bool editMode, IServerProjectManager serverProjectManager, ServerProjectDetailedInfo projectDetailedInfo)
        {
            this.editMode = editMode;
            this.serverProjectManager = serverProjectManager;
            // Stored before initData runs, because initData and the reload methods read it.
            this.projectDetailedInfo = projectDetailedInfo;
			initData();
        }

		/// <summary>
		/// Returns the same object this control edits through projectTBs, so after edits it carries
		/// the current term base list.
		/// </summary>
		public ServerProjectDetailedInfo ProjectInfo {
			get { return projectDetailedInfo; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ((disposing) && (components != null)) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.lblAddSelected = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblRemoveSelected = new System.Windows.Forms.LinkLabel();
			this.registeredTBGlobalInfoList = new RentaZo.Termbase.TBGlobalInfoList();
			this.selectedTBGlobalInfoList = new RentaZo.Termbase.TBGlobalInfoList();
			this.lblCreatePublishAddNew = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// lblAddSelected
			// 
			this.lblAddSelected.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblAddSelected.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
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
			this.label1.TabIndex = 11;
			this.label1.Text = "Term bases in project";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label2.Location = new System.Drawing.Point(352, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(344, 23);
			this.label2.TabIndex = 10;
			this.label2.Text = "Published term bases";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lblRemoveSelected
			// 
			this.lblRemoveSelected.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblRemoveSelected.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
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
			// registeredTBGlobalInfoList
			// 
			this.registeredTBGlobalInfoList.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.registeredTBGlobalInfoList.Location = new System.Drawing.Point(352, 24);
			this.registeredTBGlobalInfoList.Mode = RentaZo.Common.ToolTipListView.ClientServerMode.Server;
			this.registeredTBGlobalInfoList.Multiselect = false;
			this.registeredTBGlobalInfoList.Name = "registeredTBGlobalInfoList";
			this.registeredTBGlobalInfoList.Size = new System.Drawing.Size(344, 252);
			this.registeredTBGlobalInfoList.TabIndex = 2;
			this.registeredTBGlobalInfoList.DoubleClick += new System.EventHandler(this.registeredTBGlobalInfoList_DoubleClick);
			this.registeredTBGlobalInfoList.SelectedIndexChanged += new System.EventHandler(this.registeredTBGlobalInfoList_SelectedIndexChanged);
			// 
			// selectedTBGlobalInfoList
			// 
			this.selectedTBGlobalInfoList.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.selectedTBGlobalInfoList.DisableSorting = true;
			this.selectedTBGlobalInfoList.Location = new System.Drawing.Point(0, 24);
			this.selectedTBGlobalInfoList.Mode = RentaZo.Common.ToolTipListView.ClientServerMode.Server;
			this.selectedTBGlobalInfoList.Multiselect = false;
			this.selectedTBGlobalInfoList.Name = "selectedTBGlobalInfoList";
			this.selectedTBGlobalInfoList.Size = new System.Drawing.Size(344, 252);
			this.selectedTBGlobalInfoList.TabIndex = 0;
			this.selectedTBGlobalInfoList.DoubleClick += new System.EventHandler(this.selectedTBGlobalInfoList_DoubleClick);
			this.selectedTBGlobalInfoList.SelectedIndexChanged += new System.EventHandler(this.selectedTBGlobalInfoList_SelectedIndexChanged);
			// 
			// lblCreatePublishAddNew
			// 
			this.lblCreatePublishAddNew.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblCreatePublishAddNew.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.lblCreatePublishAddNew.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lblCreatePublishAddNew.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblCreatePublishAddNew.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lblCreatePublishAddNew.LinkArea = new System.Windows.Forms.LinkArea(0, 19);
			this.lblCreatePublishAddNew.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lblCreatePublishAddNew.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblCreatePublishAddNew.Location = new System.Drawing.Point(352, 280);
			this.lblCreatePublishAddNew.Name = "lblCreatePublishAddNew";
			this.lblCreatePublishAddNew.Size = new System.Drawing.Size(344, 20);
			this.lblCreatePublishAddNew.TabIndex = 16;
			this.lblCreatePublishAddNew.TabStop = true;
			this.lblCreatePublishAddNew.Text = "Create/publish/add new •";
			this.lblCreatePublishAddNew.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.lblCreatePublishAddNew.UseCompatibleTextRendering = true;
			this.lblCreatePublishAddNew.VisitedLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
			this.lblCreatePublishAddNew.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCreatePublishAddNew_LinkClicked);
			// 
			// ProjectTBManagementControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.lblCreatePublishAddNew);
			this.Controls.Add(this.selectedTBGlobalInfoList);
			this.Controls.Add(this.registeredTBGlobalInfoList);
			this.Controls.Add(this.lblAddSelected);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblRemoveSelected);
			this.Name = "ProjectTBManagementControl";
			this.Size = new System.Drawing.Size(696, 304);
			this.Load += new System.EventHandler(this.ProjectTBManagementControl_Load);
			this.Resize += new System.EventHandler(this.ProjectTBManagementControl_Resize);
			this.Enter += new System.EventHandler(this.ProjectTBManagementControl_Enter);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Cache of the server term bases that match the project's language pair.
		/// reloadTBsRegisteredOnServer fills it, and updateView uses it to resolve each project
		/// entry by Guid.
		/// </summary>
		private TBGlobalInfoCollection registeredTBGlobalInfos = new TBGlobalInfoCollection();
		/// <summary>
		/// Add is enabled only while the server list has a selection, and Remove only while the
		/// project list has one. The create link is never touched here.
		/// </summary>
		private void updateControlStates() {
			if (this.projectDetailedInfo == null) {
				this.lblAddSelected.Enabled = false;
				this.lblRemoveSelected.Enabled = false;
				return;
			}
			if (this.registeredTBGlobalInfoList.SelectedItems.Count > 0) {
				this.lblAddSelected.Enabled = true;
			} else {
				this.lblAddSelected.Enabled = false;
			}
			if (this.selectedTBGlobalInfoList.SelectedItems.Count > 0) {
				this.lblRemoveSelected.Enabled = true;
			} else {
				this.lblRemoveSelected.Enabled = false;
			}
		}

		/// <summary>
		/// Skipped in the designer. The server list is always refreshed, but the project list is
		/// rebuilt only when project info exists.
		/// </summary>
		private void updateView() {
			if (DesignHelper.IsDesigning()) {
				return;
			}
			this.registeredTBGlobalInfoList.SetItems(this.registeredTBGlobalInfos);
			if (this.projectDetailedInfo == null) {
				return;
			}
			TBProjectInfoCollection projectTBProjectInfos = new TBProjectInfoCollection();
			foreach (HeavyResourceInfo info in this.projectTBs) {
				// Entries whose Guid is missing from the cache are left out of the display but
				// stay in the TBs array.
				TBGlobalInfo globalInfo = registeredTBGlobalInfos[info.Guid, ResourceType.Remote];
				if (globalInfo == null) {
					continue;
				}
				// Each shown entry is built from the cached global info for the project's target
				// language, and its primary flag is copied from the array entry.
				TBProjectInfo projectInfo = TBProjectInfo.CreateNewBasedOnGlobalInfo(null, null, globalInfo, this.projectDetailedInfo.ServerProjectInfo.LanguagePair.Target.LangCode);
				projectInfo.IsPrimary = info.IsPrimary;
				projectTBProjectInfos.Add(projectInfo);
			}
			this.selectedTBGlobalInfoList.SetItems(projectTBProjectInfos);
		}

		/// <summary>
		/// Shows a localized message and stops if nothing is selected in the server list or if the
		/// selected Guid is already in the project.
		/// </summary>
		private void addSelected() {
			if (registeredTBGlobalInfoList.SelectedItem == null) {
				string text = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Termbase.SelectTB.Text");
				string captionText = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Termbase.SelectTB.Caption");
				MessageBox.Show(text, captionText);
				return;
			}

			foreach (HeavyResourceInfo info in this.projectTBs) {
				if (info.Guid == this.registeredTBGlobalInfoList.SelectedItem.Guid) {
					string text = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Termbase.TBAlreadyAdded.Text");
					string captionText = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Termbase.TBAlreadyAdded.Caption");
					MessageBox.Show(text, captionText);
					return;
				}
			}

			// The new entry is primary only when the project had none before. For example, the
			// first term base added gets IsPrimary true and the second gets false.
			this.projectTBs = this.projectTBs.Concat(new[] { new HeavyResourceInfo(this.registeredTBGlobalInfoList.SelectedItem.Guid, this.projectTBs.Length == 0, false, null) }).ToArray();
			updateView();
			onChanged();
		}

		/// <summary>
		/// Removes every entry with the selected Guid, then makes sure one primary remains.
		/// </summary>
		private void removeSelected() {
			TBGlobalInfo tb = this.selectedTBGlobalInfoList.SelectedItem;
			if (tb == null) {
				string text = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Termbase.SelectTB.Text");
				string captionText = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Termbase.SelectTB.Caption");
				MessageBox.Show(text, captionText);
				return;
			}
			projectTBs = projectTBs.Where(info => info.Guid != tb.Guid).ToArray();
			if (this.projectTBs.Length > 0) {
				bool haveprimary = false;
				foreach (HeavyResourceInfo info in this.projectTBs) {
					if (info.IsPrimary) {
						haveprimary = true;
						break;
					}
				}

				// For example, removing primary A from A, B, C leaves B and C with no primary, so
				// B becomes primary. An empty result gets no primary.
				if (!haveprimary) {
					this.projectTBs[0].IsPrimary = true;
				}
			}
			updateView();
			onChanged();
		}
		/// <summary>
		/// Selection changes in either list only refresh which links are enabled.
		/// </summary>
		private void selectedTBGlobalInfoList_SelectedIndexChanged(object sender, System.EventArgs e) {
			updateControlStates();
		}

		private void registeredTBGlobalInfoList_SelectedIndexChanged(object sender, System.EventArgs e) {
			updateControlStates();
		}

		private void lblAddSelected_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			addSelected();
		}

		private void lblRemoveSelected_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			removeSelected();
		}

		private void ProjectTBManagementControl_Load(object sender, System.EventArgs e) {
			updateView();
		}

		/// <summary>
		/// Double-clicking a list does the same as its matching link: remove from the project list,
		/// add from the server list.
		/// </summary>
		private void selectedTBGlobalInfoList_DoubleClick(object sender, System.EventArgs e) {
			removeSelected();
		}

		private void registeredTBGlobalInfoList_DoubleClick(object sender, System.EventArgs e) {
			addSelected();
		}

		/// <summary>
		/// The width is split in half with a 6-pixel gap. At width 696 the project list covers
		/// 0–345 and the server list starts at 351 with width 345. Labels and links shrink to their
		/// preferred width and line up with the edges of their list.
		/// </summary>
		private void ProjectTBManagementControl_Resize(object sender, System.EventArgs e) {
			this.selectedTBGlobalInfoList.Left = 0;
			this.selectedTBGlobalInfoList.Width = this.Width / 2 - 3;

			this.registeredTBGlobalInfoList.Left = this.Width / 2 + 3;
			this.registeredTBGlobalInfoList.Width = this.Width / 2 - 3;

			this.label1.Width = this.label1.PreferredWidth;
			this.label1.Left = 0;

			this.label2.Width = this.label2.PreferredWidth;
			this.label2.Left = this.registeredTBGlobalInfoList.Left + this.registeredTBGlobalInfoList.Width - this.label2.Width;

			this.lblAddSelected.Width = this.lblAddSelected.PreferredWidth;
			this.lblAddSelected.Left = this.selectedTBGlobalInfoList.Right - this.lblAddSelected.Width;

			this.lblRemoveSelected.Width = this.lblRemoveSelected.PreferredWidth;
			this.lblRemoveSelected.Left = this.selectedTBGlobalInfoList.Left;

			this.lblCreatePublishAddNew.Width = this.lblCreatePublishAddNew.PreferredWidth;
			this.lblCreatePublishAddNew.Left = this.registeredTBGlobalInfoList.Right - this.lblCreatePublishAddNew.Width;
		}

		/// <summary>
		/// Runs initData on every Enter, but the alreadyInitialized flag limits loading to once
		/// until ReInit.
		/// </summary>
		private void ProjectTBManagementControl_Enter(object sender, System.EventArgs e) {
			initData();
		}

		/// <summary>
		/// Set only once a language pair exists, so entering before then retries the load later.
		/// </summary>
		private bool alreadyInitialized = false;

		private void initData() {
			if (this.projectDetailedInfo.ServerProjectInfo.LanguagePair == null) {
				return;
			}
			if (this.alreadyInitialized) {
				return;
			}
			this.alreadyInitialized = true;

			// Server term bases load first, so that updateView in the project reload can resolve
			// project entries against the filled cache.
			reloadTBsRegisteredOnServer();
			reloadTBsAddedToProject();
		}

		/// <summary>
		/// Refreshes only the server list. The project array is kept, but the view is rebuilt
		/// against the new cache.
		/// </summary>
		public void updateOnTabPageChanged() {
			reloadTBsRegisteredOnServer();
		}

		private void reloadTBsRegisteredOnServer() {
			// Cleared first; if the server returns null, the cache and the right list stay empty.
			registeredTBGlobalInfos.Clear();
			// The server lists its term bases through TBFunctions (published or not, as the older
			// per-project infos did).
			TBServerInfos projectInfos = TBFunctions.ListRemoteTBs(SAController.ServerAddress, new HeavyResourceFilterInfo { OnlyPublished = false });
			if (projectInfos != null) {
				foreach (TBGlobalInfo info in projectInfos.GlobalInfos) {
					// A term base is kept only if it contains both the source and the target major
					// language.
					if (info.ContainsLazyLanguage(this.projectDetailedInfo.ServerProjectInfo.LanguagePair.Source.MajorLang) && info.ContainsLazyLanguage(this.projectDetailedInfo.ServerProjectInfo.LanguagePair.Target.MajorLang)) {
						// Marked as server term bases so the project list finds them by type.
						info.Type = ResourceType.Remote;
						this.registeredTBGlobalInfos.Add(info);
					}
				}
			}
			updateControlStates();
			updateView();
		}

		private void reloadTBsAddedToProject() {
            // Only edit mode fetches the saved list from the server by project Guid. Otherwise the
            // TBs already in the passed project info are used.
            if (this.editMode)
            {
                this.projectTBs = this.serverProjectManager.ListServerProjectTBs(this.projectDetailedInfo.ServerProjectInfo.Guid);
            }

			updateControlStates();
			updateView();
		}

		private void lblCreatePublishAddNew_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			createPublishAndAddNew();
		}

		/// <summary>
		/// Prefills a remote term base with the project's domain, subject, client, project ID and
		/// the current user. The create dialog is offered only the project's two language codes. If
		/// the dialog is cancelled, nothing changes.
		/// </summary>
		private void createPublishAndAddNew() {
			IServerTermbaseManager termbaseManager = (IServerTermbaseManager)RentaZo.Common.Remoting.RemotingClientHelper.Instance.GetObject(typeof(IServerTermbaseManager), SAController.ServerAddress, "ServerTermbaseManager");
			TBGlobalInfo tbInfo = new TBGlobalInfo(ResourceType.Remote, "", "", "", this.projectDetailedInfo.ServerProjectInfo.Domain, this.projectDetailedInfo.ServerProjectInfo.Subject, "", RentaZo.Common.Application.UserApplicationData.Instance.UserName, this.projectDetailedInfo.ServerProjectInfo.ClientID, this.projectDetailedInfo.ServerProjectInfo.ProjectID, false, false, true, false);
			TBCreateForm tbCreateForm = new TBCreateForm();
			tbCreateForm.LocalMode = false;
			if (DialogResult.OK != tbCreateForm.ShowDialog(
				false, 
				AuthCodeHandler.GetServerAuthCode(4200, SAController.ServerAddress) == 1, 
				tbInfo, LanguageData.Languages, new[] { this.projectDetailedInfo.ServerProjectInfo.LanguagePair.Source.LangCode, this.projectDetailedInfo.ServerProjectInfo.LanguagePair.Target.LangCode })) {
				return;
			}
			Guid newTBGuid = Guid.Empty;
			try {
				// After creation the cache is reloaded so the new term base can be resolved, and
				// then its Guid is appended with the one-argument constructor. If anything throws,
				// the Guid is not appended and the error is reported.
				newTBGuid = termbaseManager.CreateAndAddNew(new TBCreateServerInfo(tbInfo, null, null, null));
				reloadTBsRegisteredOnServer();
				projectTBs = projectTBs.Concat(new[] { new HeavyResourceInfo(newTBGuid) }).ToArray();
			} catch (Exception e1) {
				string errorText = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Termbase.ErrorCreatingTBOnServer.Text");
				RentaZo.Common.Application.ExceptionHandler.Instance.WrapAndProcess(e1, errorText);
			}
			// Runs whether creation succeeded or failed.
			updateView();
			onChanged();
		}

        /// <summary>
        /// Clears the initialized flag so initData reloads both lists under the new mode.
        /// </summary>
        internal void ReInit(bool editMode)
        {
            this.editMode = editMode;
			this.alreadyInitialized = false;
			initData();
        }
    }
}
