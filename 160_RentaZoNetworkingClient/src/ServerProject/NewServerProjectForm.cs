/*
 * Implements a dialog for creating a new server project or editing an existing one's properties,
 * with six pages chosen from a category list. The constructor fills the fields from an existing
 * project info, or from an empty one, and passes the same info and a lazily created remote project
 * manager to the five page controls. Field edits and the controls' Changed events set a shared
 * changed flag that enables Apply. Apply and OK copy the fields into the info, validate every
 * page, send the info through SPModificationController, and then switch the dialog into edit mode.
 * On close, the local import folder named after the project's guid is deleted.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;


namespace RentaZo.Networking.Client.ServerProject {
	/// <summary>
	/// The index of each lstCategory item, each tab page and each branch in updateControlStates and
	/// btnHelp_Click must stay in the same order: project data, users, source files, translation
	/// memories, termbases, forum.
	/// </summary>
	public class NewServerProjectForm : System.Windows.Forms.Form {

		#region Standard code for the form
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private RentaZo.Networking.Client.ServerProject.ProjectForumControl projectForumControl;
		private RentaZo.Networking.Client.ServerProject.ProjectSourceFilesControl projectSourceFilesControl1;
		private RentaZo.Networking.Client.ServerProject.ProjectTMManagementControl projectTMManagementControl;
		private RentaZo.Networking.Client.ServerProject.ProjectTBManagementControl projectTBManagementControl;
		private System.Windows.Forms.Button buttonFinish;
		private System.Windows.Forms.Button buttonCancel;
		private RentaZo.Common.TabControlEx tabControl;
		private System.Windows.Forms.TabPage tpProjectData;
		private System.Windows.Forms.Label labelTargetLanguage;
		private System.Windows.Forms.Label labelSourceLanguage;
		private RentaZo.Common.LanguageControl languageControlTarget;
		private RentaZo.Common.LanguageControl languageControlSource;
		private System.Windows.Forms.TextBox textDomain;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textSubject;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textProjectID;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textClientID;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textProjectDescription;
		private System.Windows.Forms.TextBox textProjectName;
		private System.Windows.Forms.Label labelCreationDate;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TabPage tpAddTranslationMemory;
		private System.Windows.Forms.TabPage tpAddSourceFiles;
		private System.Windows.Forms.TabPage tpAddTermbases;
		private System.Windows.Forms.DateTimePicker dateDeadline;
		private System.Windows.Forms.TabPage tpAddUsers;
		private RentaZo.Networking.Client.ServerProject.ProjectUserManagementControl projectUserManagementControl;
		private RentaZo.Common.WizardHeader wizardHeader1;
		/// <summary>
		/// True when an existing project is being edited. onApply also sets it after the first
		/// successful send, so the name, languages and storage option can no longer be changed.
		/// </summary>
		private bool editMode;
		private System.Windows.Forms.TabPage tpForum;

		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.CheckBox tpProject_cbStoreDocumentsOnSever;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		/// <summary>
		/// The one info object shared with every page control. The fields write into it, and
		/// SPModificationController sends it.
		/// </summary>
		private RentaZo.Networking.Common.ServerProject.ServerProjectDetailedInfo projectInfo;

		private System.Windows.Forms.ImageList imageListCategories;
		private System.Windows.Forms.ListBox lstCategory;
		private System.Windows.Forms.Label lblDescriptionVal;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.Label lblCategory;
		protected System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.Button buttonApply;

		/// <summary>
		/// Set once an Apply has reached the server, so Cancel reports OK instead of Cancel.
		/// </summary>
		private bool projectChangesApplied = false;
		/// <summary>
		/// Re-entry guard. While it is true, ValidateLanguage returns true at once and
		/// ValidateAtFinish does nothing. This stops the SetTabPage calls made during validation
		/// from starting a second validation.
		/// </summary>
		private bool blockValidateCheck;
		/// <summary>
		/// Set by onChanged whenever a field or page control reports an edit. onApply sends nothing
		/// while it is false.
		/// </summary>
		public bool changed;

		public NewServerProjectForm( bool editMode , StringCollection sourceLanguages, StringCollection targetLanguages, 
			ServerProjectDetailedInfo projectInfo, string clientConnectAddress) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Texts are localized before the design-time check, so the designer also shows them.
			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );

			if ( LicenseManager.UsageMode == LicenseUsageMode.Designtime ) {
				return;
			}


			this.editMode = editMode; 

			this.textProjectName.Enabled = !editMode;
			languageControlSource.Enabled = !editMode;
			languageControlTarget.Enabled = !editMode;

			languageControlSource.Initialize( sourceLanguages );
			languageControlTarget.Initialize( targetLanguages );

			tabControl.SelectedIndex = 0;

			// A null projectInfo means a new project. An empty ServerProjectInfo is made so the
			// page controls and updateProjectData always have an object to write into.
			if ( projectInfo == null ) {
				// new server project requested
				// (062's record makes no project info of its own, as the older one did: an empty one, whose guid the server
				// gives on the first apply, as 120's CreateServerProjectForm has it.)
				this.projectInfo = new ServerProjectDetailedInfo { ServerProjectInfo = new ServerProjectInfo() };
			} else {
				// project properties requested
				this.projectInfo = projectInfo;

				// Each assignment below fires the TextChanged or ValueChanged handler wired in
				// InitializeComponent, which calls onChanged. The flag is reset at the end of the
				// constructor for this reason.
				this.dateDeadline.Value = projectInfo.ServerProjectInfo.Deadline;
				this.textProjectName.Text = projectInfo.ServerProjectInfo.Name;
				this.textProjectDescription.Text = projectInfo.ServerProjectInfo.Description;

				this.languageControlSource.SelectedLanguage = projectInfo.ServerProjectInfo.LanguagePair.Source;
				this.languageControlTarget.SelectedLanguage = projectInfo.ServerProjectInfo.LanguagePair.Target;

				this.textSubject.Text = projectInfo.ServerProjectInfo.Subject;
				this.textDomain.Text = projectInfo.ServerProjectInfo.Domain;
				this.textClientID.Text = projectInfo.ServerProjectInfo.ClientID;
				this.textProjectID.Text = projectInfo.ServerProjectInfo.ProjectID;
				this.tpProject_cbStoreDocumentsOnSever.Checked = projectInfo.ServerProjectInfo.IsOnlineDocumentProject;
			}

			this.projectInfo.ServerURL = SAController.ServerAddress;

			if ( editMode ) {
				// In edit mode ResetChanged is called on the loaded info before any user edit
				// takes place.
				this.projectInfo.ServerProjectInfo.ResetChanged();
			}

			// The storage option is editable only when the server is at least the minimum version
			// for online storage and the server auth code 4600 equals 1, and then only for a new
			// project. Otherwise it is locked to the stored value of the project being edited, or
			// unchecked for a new project. The && stops the null parameter of a new project from
			// being read.
			if ( !(RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum( SPModificationController.onlineDocumentStorageIntroducedVersion, SAController.ServerAddress )) ) {
				this.tpProject_cbStoreDocumentsOnSever.Checked = editMode && projectInfo.ServerProjectInfo.IsOnlineDocumentProject;
				this.tpProject_cbStoreDocumentsOnSever.Enabled = false;
			} else if ( RentaZo.Common.Application.AuthCodeHandler.GetServerAuthCode( 4600, SAController.ServerAddress ) != 1 ) {
				this.tpProject_cbStoreDocumentsOnSever.Checked = editMode && projectInfo.ServerProjectInfo.IsOnlineDocumentProject;
				this.tpProject_cbStoreDocumentsOnSever.Enabled = false;
			} else {
				this.tpProject_cbStoreDocumentsOnSever.Enabled = !editMode;
			}

			// This is the first read of projectManager, which fetches the remote proxy. The page
			// controls must be initialized after projectInfo is final, because they all receive
			// that same object.
			projectUserManagementControl.Init( editMode, this.projectManager, this.ProjectInfo );
			projectSourceFilesControl1.Init( editMode, this.projectManager, this.ProjectInfo, this/*parent form*/ );
			projectTMManagementControl.Init( editMode, this.projectManager, this.ProjectInfo );
			projectTBManagementControl.Init( editMode, this.projectManager, this.ProjectInfo );
			projectForumControl.Init(editMode, this.projectManager, this.ProjectInfo );

			if ( editMode ) {
				this.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
					"ServerProject.ProjectPropertiesCaption" ) + ProjectInfo.ServerProjectInfo.Name;
			}
			lstCategory.SelectedIndexChanged += new EventHandler( lstCategory_SelectedIndexChanged );

			// Warns when an existing online-storage project is opened but the server auth code
			// 4600 is not 1.
			if ( editMode && projectInfo.ServerProjectInfo.IsOnlineDocumentProject 
				&& RentaZo.Common.Application.AuthCodeHandler.GetServerAuthCode( 4600, SAController.ServerAddress ) != 1 ) {
				MessageBox.Show( this, RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerProject.SA.NoOnlineServerProjectLicense" ), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
			}

			this.projectUserManagementControl.Changed += onChanged;
			this.projectSourceFilesControl1.Changed += onChanged;
			this.projectTMManagementControl.Changed += onChanged;
			this.projectTBManagementControl.Changed += onChanged;
			this.projectForumControl.Changed += onChanged;

			// Undoes the onChanged calls fired while the constructor filled the fields, so a
			// freshly opened dialog starts with nothing to apply.
			this.buttonApply.Enabled = false;
			this.changed = false;
		}

		public ServerProjectDetailedInfo ProjectInfo {
			get { return projectInfo; }
		}

		/// <summary>
		/// The list is filled here rather than in the constructor. Selecting index 0 afterwards
		/// raises lstCategory_SelectedIndexChanged, which shows page 0 and refreshes the headers.
		/// </summary>
		protected override void OnLoad( EventArgs e ) {
			base.OnLoad( e );

			this.wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerPageTitles.PI" );
			this.lblHeader.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerPageTitles.PI" );
			this.lblDescriptionVal.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerPageDescriptions.PI" );
			this.wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerWizardHeader.PI1" );
			this.wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerWizardHeader.PI2" );

			this.lstCategory.Items.Add( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerPageTitles.PI" ) );
			this.lstCategory.Items.Add( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerPageTitles.Users" ) );
			this.lstCategory.Items.Add( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerPageTitles.TR" ) );
			this.lstCategory.Items.Add( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerPageTitles.TM" ) );
			this.lstCategory.Items.Add( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerPageTitles.TB" ) );
			this.lstCategory.Items.Add( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
				"ServerPageTitles.Forum") );
			
			// The validation guard stays set while the first selection fires its handler.
			this.blockValidateCheck = true;
			this.lstCategory.SelectedIndex = 0;
			this.blockValidateCheck = false;
		}

		/// <summary>
		/// The designer layout gives the tab control fixed 1x1 headers, so pages are switched only
		/// through lstCategory and not through the tab strip. KeyPreview lets the form see F1 even
		/// when a child control has focus.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RentaZo.Networking.Client.ServerProject.NewServerProjectForm));
			this.buttonFinish = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.tabControl = new RentaZo.Common.TabControlEx();
			this.tpProjectData = new System.Windows.Forms.TabPage();
			this.tpProject_cbStoreDocumentsOnSever = new System.Windows.Forms.CheckBox();
			this.dateDeadline = new System.Windows.Forms.DateTimePicker();
			this.labelTargetLanguage = new System.Windows.Forms.Label();
			this.labelSourceLanguage = new System.Windows.Forms.Label();
			this.languageControlTarget = new RentaZo.Common.LanguageControl();
			this.languageControlSource = new RentaZo.Common.LanguageControl();
			this.textDomain = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.labelDescription = new System.Windows.Forms.Label();
			this.textProjectDescription = new System.Windows.Forms.TextBox();
			this.textSubject = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.textProjectID = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textClientID = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textProjectName = new System.Windows.Forms.TextBox();
			this.labelCreationDate = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.tpAddUsers = new System.Windows.Forms.TabPage();
			this.projectUserManagementControl = new RentaZo.Networking.Client.ServerProject.ProjectUserManagementControl();
			this.tpAddSourceFiles = new System.Windows.Forms.TabPage();
			this.projectSourceFilesControl1 = new RentaZo.Networking.Client.ServerProject.ProjectSourceFilesControl();
			this.tpAddTranslationMemory = new System.Windows.Forms.TabPage();
			this.projectTMManagementControl = new RentaZo.Networking.Client.ServerProject.ProjectTMManagementControl();
			this.tpAddTermbases = new System.Windows.Forms.TabPage();
			this.projectTBManagementControl = new RentaZo.Networking.Client.ServerProject.ProjectTBManagementControl();
			this.tpForum = new System.Windows.Forms.TabPage();
			this.projectForumControl = new RentaZo.Networking.Client.ServerProject.ProjectForumControl();
			this.wizardHeader1 = new RentaZo.Common.WizardHeader();
			this.btnHelp = new System.Windows.Forms.Button();
			this.imageListCategories = new System.Windows.Forms.ImageList(this.components);
			this.lstCategory = new System.Windows.Forms.ListBox();
			this.lblDescriptionVal = new System.Windows.Forms.Label();
			this.lblDescription = new System.Windows.Forms.Label();
			this.lblCategory = new System.Windows.Forms.Label();
			this.lblHeader = new System.Windows.Forms.Label();
			this.buttonApply = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tpProjectData.SuspendLayout();
			this.tpAddUsers.SuspendLayout();
			this.tpAddSourceFiles.SuspendLayout();
			this.tpAddTranslationMemory.SuspendLayout();
			this.tpAddTermbases.SuspendLayout();
			this.tpForum.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonFinish
			// 
			this.buttonFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFinish.Enabled = false;
			this.buttonFinish.ImeMode = System.Windows.Forms.ImeMode.On;
			this.buttonFinish.Location = new System.Drawing.Point(468, 464);
			this.buttonFinish.Name = "buttonFinish";
			this.buttonFinish.Size = new System.Drawing.Size(84, 23);
			this.buttonFinish.TabIndex = 3;
			this.buttonFinish.Text = "&OK";
			this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.CausesValidation = false;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.buttonCancel.Location = new System.Drawing.Point(556, 464);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(84, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.tpProjectData);
			this.tabControl.Controls.Add(this.tpAddUsers);
			this.tabControl.Controls.Add(this.tpAddSourceFiles);
			this.tabControl.Controls.Add(this.tpAddTranslationMemory);
			this.tabControl.Controls.Add(this.tpAddTermbases);
			this.tabControl.Controls.Add(this.tpForum);
			this.tabControl.ItemSize = new System.Drawing.Size(1, 1);
			this.tabControl.Location = new System.Drawing.Point(145, 100);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(682, 360);
			this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tabControl.TabIndex = 0;
			this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl_Selected);
			// 
			// tpProjectData
			// 
			this.tpProjectData.Controls.Add(this.tpProject_cbStoreDocumentsOnSever);
			this.tpProjectData.Controls.Add(this.dateDeadline);
			this.tpProjectData.Controls.Add(this.labelTargetLanguage);
			this.tpProjectData.Controls.Add(this.labelSourceLanguage);
			this.tpProjectData.Controls.Add(this.languageControlTarget);
			this.tpProjectData.Controls.Add(this.languageControlSource);
			this.tpProjectData.Controls.Add(this.textDomain);
			this.tpProjectData.Controls.Add(this.label4);
			this.tpProjectData.Controls.Add(this.labelDescription);
			this.tpProjectData.Controls.Add(this.textProjectDescription);
			this.tpProjectData.Controls.Add(this.textSubject);
			this.tpProjectData.Controls.Add(this.label5);
			this.tpProjectData.Controls.Add(this.textProjectID);
			this.tpProjectData.Controls.Add(this.label3);
			this.tpProjectData.Controls.Add(this.textClientID);
			this.tpProjectData.Controls.Add(this.label2);
			this.tpProjectData.Controls.Add(this.textProjectName);
			this.tpProjectData.Controls.Add(this.labelCreationDate);
			this.tpProjectData.Controls.Add(this.labelName);
			this.tpProjectData.Location = new System.Drawing.Point(4, 5);
			this.tpProjectData.Name = "tpProjectData";
			this.tpProjectData.Size = new System.Drawing.Size(674, 351);
			this.tpProjectData.TabIndex = 0;
			this.tpProjectData.UseVisualStyleBackColor = true;
			this.tpProjectData.Validating += new System.ComponentModel.CancelEventHandler(this.tpProjectData_Validating);
			this.tpProjectData.Enter += new System.EventHandler(this.tpProjectData_Enter);
			// 
			// tpProject_cbStoreDocumentsOnSever
			// 
			this.tpProject_cbStoreDocumentsOnSever.Checked = true;
			this.tpProject_cbStoreDocumentsOnSever.CheckState = System.Windows.Forms.CheckState.Checked;
			this.tpProject_cbStoreDocumentsOnSever.Location = new System.Drawing.Point(14, 232);
			this.tpProject_cbStoreDocumentsOnSever.Name = "tpProject_cbStoreDocumentsOnSever";
			this.tpProject_cbStoreDocumentsOnSever.Size = new System.Drawing.Size(314, 20);
			this.tpProject_cbStoreDocumentsOnSever.TabIndex = 18;
			this.tpProject_cbStoreDocumentsOnSever.Text = "Store documents on s&erver";
			this.tpProject_cbStoreDocumentsOnSever.UseVisualStyleBackColor = true;
			// 
			// dateDeadline
			// 
			this.dateDeadline.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateDeadline.Location = new System.Drawing.Point(140, 200);
			this.dateDeadline.Name = "dateDeadline";
			this.dateDeadline.Size = new System.Drawing.Size(188, 20);
			this.dateDeadline.TabIndex = 17;
			this.dateDeadline.ValueChanged += new System.EventHandler(this.dateDeadline_ValueChanged);
			// 
			// labelTargetLanguage
			// 
			this.labelTargetLanguage.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelTargetLanguage.Location = new System.Drawing.Point(348, 48);
			this.labelTargetLanguage.Name = "labelTargetLanguage";
			this.labelTargetLanguage.Size = new System.Drawing.Size(128, 24);
			this.labelTargetLanguage.TabIndex = 4;
			this.labelTargetLanguage.Text = "&Target language";
			// 
			// labelSourceLanguage
			// 
			this.labelSourceLanguage.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelSourceLanguage.Location = new System.Drawing.Point(12, 52);
			this.labelSourceLanguage.Name = "labelSourceLanguage";
			this.labelSourceLanguage.Size = new System.Drawing.Size(128, 20);
			this.labelSourceLanguage.TabIndex = 2;
			this.labelSourceLanguage.Text = "&Source language";
			// 
			// languageControlTarget
			// 
			this.languageControlTarget.Location = new System.Drawing.Point(476, 48);
			this.languageControlTarget.Name = "languageControlTarget";
			this.languageControlTarget.Size = new System.Drawing.Size(188, 24);
			this.languageControlTarget.TabIndex = 5;
			this.languageControlTarget.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControlTarget_SelectedLanguageChanged);
			// 
			// languageControlSource
			// 
			this.languageControlSource.Location = new System.Drawing.Point(140, 48);
			this.languageControlSource.Name = "languageControlSource";
			this.languageControlSource.Size = new System.Drawing.Size(188, 24);
			this.languageControlSource.TabIndex = 3;
			this.languageControlSource.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControlSource_SelectedLanguageChanged);
			// 
			// textDomain
			// 
			this.textDomain.Location = new System.Drawing.Point(140, 108);
			this.textDomain.Name = "textDomain";
			this.textDomain.Size = new System.Drawing.Size(188, 20);
			this.textDomain.TabIndex = 11;
			this.textDomain.TextChanged += new System.EventHandler(this.textDomain_TextChanged);
			// 
			// label4
			// 
			this.label4.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label4.Location = new System.Drawing.Point(12, 108);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 20);
			this.label4.TabIndex = 10;
			this.label4.Text = "&Domain";
			// 
			// labelDescription
			// 
			this.labelDescription.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelDescription.Location = new System.Drawing.Point(12, 136);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(128, 40);
			this.labelDescription.TabIndex = 14;
			this.labelDescription.Text = "Desc&ription";
			// 
			// textProjectDescription
			// 
			this.textProjectDescription.Location = new System.Drawing.Point(140, 136);
			this.textProjectDescription.Multiline = true;
			this.textProjectDescription.Name = "textProjectDescription";
			this.textProjectDescription.Size = new System.Drawing.Size(524, 57);
			this.textProjectDescription.TabIndex = 15;
			this.textProjectDescription.TextChanged += new System.EventHandler(this.textProjectDescription_TextChanged);
			// 
			// textSubject
			// 
			this.textSubject.Location = new System.Drawing.Point(476, 108);
			this.textSubject.Name = "textSubject";
			this.textSubject.Size = new System.Drawing.Size(188, 20);
			this.textSubject.TabIndex = 13;
			this.textSubject.TextChanged += new System.EventHandler(this.textSubject_TextChanged);
			// 
			// label5
			// 
			this.label5.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label5.Location = new System.Drawing.Point(348, 108);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(128, 20);
			this.label5.TabIndex = 12;
			this.label5.Text = "S&ubject";
			// 
			// textProjectID
			// 
			this.textProjectID.Location = new System.Drawing.Point(140, 80);
			this.textProjectID.Name = "textProjectID";
			this.textProjectID.Size = new System.Drawing.Size(188, 20);
			this.textProjectID.TabIndex = 7;
			this.textProjectID.TextChanged += new System.EventHandler(this.textProjectID_TextChanged);
			// 
			// label3
			// 
			this.label3.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label3.Location = new System.Drawing.Point(12, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 20);
			this.label3.TabIndex = 6;
			this.label3.Text = "Project";
			// 
			// textClientID
			// 
			this.textClientID.Location = new System.Drawing.Point(476, 80);
			this.textClientID.Name = "textClientID";
			this.textClientID.Size = new System.Drawing.Size(188, 20);
			this.textClientID.TabIndex = 9;
			this.textClientID.TextChanged += new System.EventHandler(this.textClientID_TextChanged);
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label2.Location = new System.Drawing.Point(348, 80);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(128, 20);
			this.label2.TabIndex = 8;
			this.label2.Text = "C&lient";
			// 
			// textProjectName
			// 
			this.textProjectName.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textProjectName.Location = new System.Drawing.Point(140, 16);
			this.textProjectName.Name = "textProjectName";
			this.textProjectName.Size = new System.Drawing.Size(188, 23);
			this.textProjectName.TabIndex = 1;
			this.textProjectName.TextChanged += new System.EventHandler(this.textProjectName_TextChanged);
			// 
			// labelCreationDate
			// 
			this.labelCreationDate.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelCreationDate.Location = new System.Drawing.Point(12, 200);
			this.labelCreationDate.Name = "labelCreationDate";
			this.labelCreationDate.Size = new System.Drawing.Size(128, 20);
			this.labelCreationDate.TabIndex = 16;
			this.labelCreationDate.Text = "D&eadline";
			// 
			// labelName
			// 
			this.labelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelName.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelName.Location = new System.Drawing.Point(12, 16);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(128, 24);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "&Name";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tpAddUsers
			// 
			this.tpAddUsers.AutoScroll = true;
			this.tpAddUsers.Controls.Add(this.projectUserManagementControl);
			this.tpAddUsers.Location = new System.Drawing.Point(4, 5);
			this.tpAddUsers.Name = "tpAddUsers";
			this.tpAddUsers.Size = new System.Drawing.Size(674, 351);
			this.tpAddUsers.TabIndex = 5;
			this.tpAddUsers.UseVisualStyleBackColor = true;
			// 
			// projectUserManagementControl
			// 
			this.projectUserManagementControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.projectUserManagementControl.Location = new System.Drawing.Point(0, 0);
			this.projectUserManagementControl.Name = "projectUserManagementControl";
			this.projectUserManagementControl.Size = new System.Drawing.Size(674, 351);
			this.projectUserManagementControl.TabIndex = 0;
			// 
			// tpAddSourceFiles
			// 
			this.tpAddSourceFiles.Controls.Add(this.projectSourceFilesControl1);
			this.tpAddSourceFiles.Location = new System.Drawing.Point(4, 5);
			this.tpAddSourceFiles.Name = "tpAddSourceFiles";
			this.tpAddSourceFiles.Size = new System.Drawing.Size(674, 351);
			this.tpAddSourceFiles.TabIndex = 3;
			this.tpAddSourceFiles.UseVisualStyleBackColor = true;
			// 
			// projectSourceFilesControl1
			// 
			this.projectSourceFilesControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.projectSourceFilesControl1.Location = new System.Drawing.Point(0, 0);
			this.projectSourceFilesControl1.Name = "projectSourceFilesControl1";
			this.projectSourceFilesControl1.Size = new System.Drawing.Size(674, 351);
			this.projectSourceFilesControl1.TabIndex = 0;
			// 
			// tpAddTranslationMemory
			// 
			this.tpAddTranslationMemory.Controls.Add(this.projectTMManagementControl);
			this.tpAddTranslationMemory.Location = new System.Drawing.Point(4, 5);
			this.tpAddTranslationMemory.Name = "tpAddTranslationMemory";
			this.tpAddTranslationMemory.Size = new System.Drawing.Size(674, 351);
			this.tpAddTranslationMemory.TabIndex = 2;
			this.tpAddTranslationMemory.UseVisualStyleBackColor = true;
			this.tpAddTranslationMemory.Visible = false;
			// 
			// projectTMManagementControl
			// 
			this.projectTMManagementControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.projectTMManagementControl.Location = new System.Drawing.Point(0, 0);
			this.projectTMManagementControl.Name = "projectTMManagementControl";
			this.projectTMManagementControl.Size = new System.Drawing.Size(674, 351);
			this.projectTMManagementControl.TabIndex = 0;
			// 
			// tpAddTermbases
			// 
			this.tpAddTermbases.Controls.Add(this.projectTBManagementControl);
			this.tpAddTermbases.Location = new System.Drawing.Point(4, 5);
			this.tpAddTermbases.Name = "tpAddTermbases";
			this.tpAddTermbases.Size = new System.Drawing.Size(674, 351);
			this.tpAddTermbases.TabIndex = 4;
			this.tpAddTermbases.UseVisualStyleBackColor = true;
			// 
			// projectTBManagementControl
			// 
			this.projectTBManagementControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.projectTBManagementControl.Location = new System.Drawing.Point(0, 0);
			this.projectTBManagementControl.Name = "projectTBManagementControl";
			this.projectTBManagementControl.Size = new System.Drawing.Size(674, 351);
			this.projectTBManagementControl.TabIndex = 0;
			// 
			// tpForum
			// 
			this.tpForum.Controls.Add(this.projectForumControl);
			this.tpForum.Location = new System.Drawing.Point(4, 5);
			this.tpForum.Name = "tpForum";
			this.tpForum.Padding = new System.Windows.Forms.Padding(3);
			this.tpForum.Size = new System.Drawing.Size(674, 351);
			this.tpForum.TabIndex = 6;
			this.tpForum.UseVisualStyleBackColor = true;
			// 
			// projectForumControl
			// 
			this.projectForumControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.projectForumControl.Location = new System.Drawing.Point(3, 3);
			this.projectForumControl.Name = "projectForumControl";
			this.projectForumControl.Size = new System.Drawing.Size(668, 345);
			this.projectForumControl.TabIndex = 0;
			// 
			// wizardHeader1
			// 
			this.wizardHeader1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.wizardHeader1.BackColor = System.Drawing.Color.FromArgb(((byte)(253)), ((byte)(254)), ((byte)(240)));
			this.wizardHeader1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.wizardHeader1.Location = new System.Drawing.Point(0, 0);
			this.wizardHeader1.Name = "wizardHeader1";
			this.wizardHeader1.Size = new System.Drawing.Size(828, 62);
			this.wizardHeader1.TabIndex = 4;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(732, 464);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(84, 23);
			this.btnHelp.TabIndex = 4;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// imageListCategories
			// 
			this.imageListCategories.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCategories.ImageStream")));
			this.imageListCategories.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListCategories.Images.SetKeyName(0, "srvProjCat01.bmp");
			// 
			// lstCategory
			// 
			this.lstCategory.FormattingEnabled = true;
			this.lstCategory.Location = new System.Drawing.Point(4, 88);
			this.lstCategory.Name = "lstCategory";
			this.lstCategory.Size = new System.Drawing.Size(140, 121);
			this.lstCategory.TabIndex = 5;
			// 
			// lblDescriptionVal
			// 
			this.lblDescriptionVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.lblDescriptionVal.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblDescriptionVal.Location = new System.Drawing.Point(4, 236);
			this.lblDescriptionVal.Name = "lblDescriptionVal";
			this.lblDescriptionVal.Size = new System.Drawing.Size(140, 220);
			this.lblDescriptionVal.TabIndex = 6;
			// 
			// lblDescription
			// 
			this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDescription.Location = new System.Drawing.Point(4, 216);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(140, 20);
			this.lblDescription.TabIndex = 7;
			this.lblDescription.Text = "Description";
			// 
			// lblCategory
			// 
			this.lblCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCategory.Location = new System.Drawing.Point(4, 68);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(140, 20);
			this.lblCategory.TabIndex = 8;
			this.lblCategory.Text = "Category";
			// 
			// lblHeader
			// 
			this.lblHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeader.BackColor = System.Drawing.Color.DarkBlue;
			this.lblHeader.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblHeader.ForeColor = System.Drawing.Color.White;
			this.lblHeader.Location = new System.Drawing.Point(149, 65);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(675, 32);
			this.lblHeader.TabIndex = 9;
			this.lblHeader.Text = "Current category";
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonApply
			// 
			this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonApply.ImeMode = System.Windows.Forms.ImeMode.On;
			this.buttonApply.Location = new System.Drawing.Point(644, 464);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(84, 23);
			this.buttonApply.TabIndex = 10;
			this.buttonApply.Text = "&Apply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// NewServerProjectForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(827, 501);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.lblHeader);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lblDescriptionVal);
			this.Controls.Add(this.lstCategory);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.wizardHeader1);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.buttonFinish);
			this.Controls.Add(this.buttonCancel);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(835, 529);
			this.Name = "NewServerProjectForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Create new server project";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NewServerProjectForm_KeyDown);
			this.tabControl.ResumeLayout(false);
			this.tpProjectData.ResumeLayout(false);
			this.tpProjectData.PerformLayout();
			this.tpAddUsers.ResumeLayout(false);
			this.tpAddSourceFiles.ResumeLayout(false);
			this.tpAddTranslationMemory.ResumeLayout(false);
			this.tpAddTermbases.ResumeLayout(false);
			this.tpForum.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private IServerProjectManager projectManager__;
		/// <summary>
		/// Creates the remote IServerProjectManager proxy for the current server address on first
		/// use and then reuses it for the lifetime of the form.
		/// </summary>
		private IServerProjectManager projectManager {
			get {
				if ( projectManager__ == null ) {
					projectManager__ = (IServerProjectManager)RemotingClientHelper.Instance.GetObject( typeof( IServerProjectManager ), SAController.ServerAddress , "ServerProjectManager" );
				}
				return projectManager__;
			}
		}

		/// <summary>
		/// For a new project, OK is enabled only when a name has been typed and LanguagePair is not
		/// null. In edit mode it is always enabled.
		/// </summary>
		private void validateEnteredData() {
			if ( !this.editMode ) {
				
				bool bitz = (textProjectName.Text.Length != 0 && this.LanguagePair != null);
				buttonFinish.Enabled = bitz;
			} else {
				buttonFinish.Enabled = true;
			}
		}

		/// <summary>
		/// Only a single selection is handled. Leaving page 0 checks the language pair first. If
		/// that check fails, it calls SetTabPage(0) in a nested call, and the tab index is re-read
		/// from the list afterwards, so the dialog stays on page 0.
		/// </summary>
		private void lstCategory_SelectedIndexChanged(object sender, EventArgs e) {
			if ( lstCategory.SelectedIndices.Count != 1 ) {
				return;
			}
			if ( lstCategory.SelectedIndices[0] != 0 ) {
				this.ValidateLanguage();
			}
			tabControl.SelectedIndex = lstCategory.SelectedIndices[0];
			this.updateProjectData();
			this.updateControlStates();
		}

		/// <summary>
		/// Page 0 re-enables its editable fields, lifts any maximum size with (0,0), and copies the
		/// fields into projectInfo. Every page sets its own title, header, description and wizard
		/// messages. Pages 2, 3 and 4 also let their controls refresh when they are shown.
		/// </summary>
		private void updateControlStates() {
			if ( this.tabControl.SelectedIndex == 0 ) {
				this.languageControlSource.Enabled = this.languageControlTarget.Enabled = !this.editMode;
				this.textProjectName.Enabled = !this.editMode;
				this.MaximumSize = new Size( 0, 0 );
				updateProjectData();
			}
			if ( this.tabControl.SelectedIndex == 0 ) {
				this.wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.PI" );
				this.lblHeader.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.PI" );
				this.lblDescriptionVal.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageDescriptions.PI" );
				this.wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.PI1" );
				this.wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.PI2" );
			} else if ( this.tabControl.SelectedIndex == 1 ) {
				this.wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.Users" );
				this.lblHeader.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.Users" );
				this.lblDescriptionVal.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageDescriptions.Users" );
				this.wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.Users1" );
				this.wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.Users2" );
			} else if ( this.tabControl.SelectedIndex == 2 ) {
				projectSourceFilesControl1.updateControlStatesOnTabChange();

				this.wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.TR" );
				this.lblHeader.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.TR" );
				this.lblDescriptionVal.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageDescriptions.TR" );
				this.wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.TR1" );
				this.wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.TR2" );
			} else if ( this.tabControl.SelectedIndex == 3 ) {
				projectTMManagementControl.updateOnTabPageChanged();

				this.wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.TM" );
				this.lblHeader.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.TM" );
				this.lblDescriptionVal.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageDescriptions.TM" );
				this.wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.TM1" );
				this.wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.TM2" );
			} else if ( this.tabControl.SelectedIndex == 4 ) {
				projectTBManagementControl.updateOnTabPageChanged();

				this.wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.TB" );
				this.lblHeader.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.TB" );
				this.lblDescriptionVal.Text = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageDescriptions.TB" );
				this.wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.TB1" );
				this.wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.TB2" );
			} else if ( this.tabControl.SelectedIndex == 5 ) {
				this.wizardHeader1.PageTitle = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.Forum");
				this.lblHeader.Text = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageTitles.Forum");
				this.lblDescriptionVal.Text = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "ServerPageDescriptions.Forum");
				this.wizardHeader1.PageMessage1 = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.Forum1");
				this.wizardHeader1.PageMessage2 = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "ServerWizardHeader.Forum2");
			}
		}

		/// <summary>
		/// Returns false and shows a message when no valid language pair is chosen, then jumps back
		/// to page 0. The guard is held during the jump so the selection handler does not ask
		/// again.
		/// </summary>
		private bool ValidateLanguage() {
			if ( this.blockValidateCheck ) {
				return true;
			}
			bool bitz = true;
			this.blockValidateCheck = true;
			if ( LanguagePair == null ) {
				bitz = false;
				MessageBox.Show( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
					"ServerProject.NoLanguageSpecified" ) );
				SetTabPage( 0 );
			}
			blockValidateCheck = false;
			return bitz;
		}

		/// <summary>
		/// Fills e.Cancel rather than returning a value. A missing language pair cancels first.
		/// After that, only the first page control, in the order forum, source files, users, whose
		/// Validate returns true is shown, and that also cancels.
		/// </summary>
		private void ValidateAtFinish( System.ComponentModel.CancelEventArgs e ) {
			if ( this.blockValidateCheck ) {
				return;
			}
			if ( !this.ValidateLanguage() ) {
				e.Cancel = true;
			}
			this.blockValidateCheck = true;
			if ( this.projectForumControl.Validate() ) {
				this.SetTabPage( 5 );
				e.Cancel = true;
			} else if ( this.projectSourceFilesControl1.Validate() ) {
				this.SetTabPage( 2 );
				e.Cancel = true;
			} else if ( this.projectUserManagementControl.Validate() ) {
				this.SetTabPage( 1 );
				e.Cancel = true;
			}
			blockValidateCheck = false;
		}

		private void buttonFinish_Click(object sender, System.EventArgs e) {
			if ( projectInfo == null ) {
				throw new InvalidOperationException( "ProjectInfo has not been set." );
			}
			// Only page 0 holds the plain fields. Other pages write into projectInfo through their
			// own controls.
			if ( this.tabControl.SelectedIndex == 0 ) {
				updateProjectData();
			}
			System.ComponentModel.CancelEventArgs cancelEventArgs = new CancelEventArgs( false );
			this.ValidateAtFinish( cancelEventArgs );
			if ( cancelEventArgs.Cancel ) {
				return;
			}
			// Checked for a new project, or when the documents have been set. At the first
			// document whose AssignedUser is Sid.Empty, an older server blocks OK with an error. A
			// newer server asks Yes/No once: No aborts, and Yes stops checking the rest.
			if ( !editMode || this.projectInfo.TranslationDocsIsSet ) {
				foreach ( OldServerProjectTranslationDocInfo docInfo in projectInfo.Documents ) {
					if ( docInfo.AssignedUser == Sid.Empty ) {
						if ( !RentaZo.Security.ClientSessionManager.Instance.IsServerVersionMinimum( SPModificationController.onlineDocumentStorageIntroducedVersion, SAController.ServerAddress ) ) {
							MessageBox.Show( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
								"ServerProject.NoDocumentAssigned" ) );
							return;
						} else {
							string userMessageCaption = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
											"ServerProject.NoDocumentAssignedWarning.Caption" );
							string userMessageText = RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
											"ServerProject.NoDocumentAssignedWarning.Text" );
							if ( MessageBox.Show( userMessageText,
												userMessageCaption,
												MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation ) == DialogResult.No ) {
								return;
							} 
							break;
						}
					}
				}
			}

			// Validation runs again inside onApply. DialogResult is set to OK even when onApply
			// returns early because nothing changed.
			this.onApply();
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Sends projectInfo only after validation passes and changed is set. If Execute throws,
		/// the lines after it do not run and the dialog keeps its state. After a send, the dialog
		/// moves into edit mode and the page controls are re-initialized for it.
		/// </summary>
		private void onApply() {
			if ( projectInfo == null ) {
				throw new InvalidOperationException( "ProjectInfo has not been set." );
			}
			if ( this.tabControl.SelectedIndex == 0 ) {
				updateProjectData();
			}
			System.ComponentModel.CancelEventArgs cancelEventArgs = new CancelEventArgs( false );
			this.ValidateAtFinish( cancelEventArgs );
			if ( cancelEventArgs.Cancel ) {
				return;
			}
			if ( !changed ) {
				return;
			}

			SPModificationController.Execute( this, projectManager, this.projectInfo );

			this.projectInfo.ServerProjectInfo.ResetChanged();
			editMode = true;
			textProjectName.Enabled = !editMode;
			languageControlSource.Enabled = !editMode;
			languageControlTarget.Enabled = !editMode;
			projectUserManagementControl.ReInit( editMode );
			projectSourceFilesControl1.ReInit( editMode );
			projectTMManagementControl.ReInit( editMode );
			projectTBManagementControl.ReInit( editMode );
			projectForumControl.ReInit( editMode );
			this.changed = false;
			projectChangesApplied = true;
		}

		/// <summary>
		/// Name, language pair, storage option and CreationTime are written only for a new project,
		/// and CreationTime is set to the current time on every call. The remaining fields are
		/// copied in both modes.
		/// </summary>
		private void updateProjectData() {
			if ( !editMode ) {
				projectInfo.ServerProjectInfo.CreationTime = DateTime.Now;
				projectInfo.ServerProjectInfo.Name = this.textProjectName.Text;
				projectInfo.ServerProjectInfo.LanguagePair = this.LanguagePair;
				projectInfo.ServerProjectInfo.IsOnlineDocumentProject = this.tpProject_cbStoreDocumentsOnSever.Checked;
			}
			projectInfo.ServerProjectInfo.Deadline = this.dateDeadline.Value;
			projectInfo.ServerProjectInfo.Description = this.textProjectDescription.Text;
			projectInfo.ServerProjectInfo.Subject = this.textSubject.Text;
			projectInfo.ServerProjectInfo.Domain = this.textDomain.Text;
			projectInfo.ServerProjectInfo.ClientID = this.textClientID.Text;
			projectInfo.ServerProjectInfo.ProjectID = this.textProjectID.Text;
		}

		/// <summary>
		/// Null when either language is missing or both have the same LangCode. For example, source
		/// and target both set to the same code gives null, so OK stays disabled and changing pages
		/// is refused.
		/// </summary>
		private LanguagePair LanguagePair {
			get {
				if ( this.languageControlSource.SelectedLanguage != null && this.languageControlTarget.SelectedLanguage != null 
					&& this.languageControlSource.SelectedLanguage.LangCode != this.languageControlTarget.SelectedLanguage.LangCode ) {
					return new LanguagePair( this.languageControlSource.SelectedLanguage, this.languageControlTarget.SelectedLanguage );
				} else {
					return null;
				}
			}
		}

		/// <summary>
		/// Runs when focus leaves the project-data page of a new project. An empty name and a name
		/// already used on the server each show their own message and cancel. The name check is a
		/// remote call each time it runs.
		/// </summary>
		private void tpProjectData_Validating( object sender, System.ComponentModel.CancelEventArgs e ) {
			if ( !editMode && textProjectName.Text == string.Empty ) {
				MessageBox.Show( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
					"Common.NameIsRequired" ) );
				e.Cancel = true;
			}
			if ( !editMode && projectManager.CheckIfProjectExistsWithName( textProjectName.Text ) ) {
				MessageBox.Show( RentaZoResourceManager.Instance.GetString( System.Reflection.Assembly.GetExecutingAssembly(),
					"ServerProject.AlreadyExists" ) );
				e.Cancel = true;
			}
		}

		private void languageControlSource_SelectedLanguageChanged(object sender, RentaZo.Languages.Language newLanguage) {
			validateEnteredData();
			onChanged( this, null );
		}

		private void languageControlTarget_SelectedLanguageChanged(object sender, RentaZo.Languages.Language newLanguage) {
			validateEnteredData();
			onChanged( this, null );
		}

		/// <summary>
		/// Strips characters removed by RemoveInvalidChars and puts the caret back at its old
		/// index, so the typing position stays where it was.
		/// </summary>
		private void textProjectName_TextChanged(object sender, System.EventArgs e) {
			int selectionStart = this.textProjectName.SelectionStart;
			if ( selectionStart >= 0 ) {
				textProjectName.Text = Bridarix.Utils.TextTools.RemoveInvalidChars( textProjectName.Text );
				textProjectName.SelectionStart = selectionStart;
			}
			validateEnteredData();
			onChanged( this, null );
		}

		/// <summary>
		/// Puts focus on the name box only when it is enabled, which is in new-project mode.
		/// </summary>
		private void tpProjectData_Enter( object sender, EventArgs e ) {
			if ( this.textProjectName.Enabled ) {
				this.textProjectName.Focus();
			}
		}

		private void tabControl_Selected( object sender, TabControlEventArgs e ) {
			if ( e.Action == TabControlAction.Selected && e.TabPage == this.tpProjectData ) {
				// itt kell fókuszálni textProjectName!
				if ( this.textProjectName.Enabled ) {
					this.textProjectName.Focus();
				}
				
			}
		}

		/// <summary>
		/// Switching pages goes through the list, so its SelectedIndexChanged handler keeps the
		/// tab, the headers and projectInfo in step.
		/// </summary>
		private void SetTabPage( int index ) {
			this.lstCategory.SelectedIndex = index;
		}

		/// <summary>
		/// Removes the local import folder named by the project guid when the dialog closes.
		/// Deletion errors are ignored so closing never fails.
		/// </summary>
		protected override void OnClosed( EventArgs e ) {
			base.OnClosed( e );

			if ( projectInfo != null && projectInfo.ServerProjectInfo != null ) {
				if ( Directory.Exists( Path.Combine(  SPTranslationDocImportController.importDirectory, projectInfo.ServerProjectInfo.Guid.ToString() ) ) ) {
					try {
						Directory.Delete( Path.Combine( SPTranslationDocImportController.importDirectory, projectInfo.ServerProjectInfo.Guid.ToString() ), true );
					} catch { }
				}
			}
		}

		/// <summary>
		/// Opens the help topic that belongs to the currently shown page index.
		/// </summary>
		private void btnHelp_Click( object sender, EventArgs e ) {
			string helpFileName = AppDefines.HelpFileName;
			switch ( this.tabControl.SelectedIndex ) {
				case 0:
					RentaZo.Controls.HelpHelper.ShowHelp( helpFileName ,"en_1810_newserverprojectwizard.html");
					break;
				case 1:
					RentaZo.Controls.HelpHelper.ShowHelp( helpFileName ,"en_1811_users.html");
					break;
				case 2:
					RentaZo.Controls.HelpHelper.ShowHelp( helpFileName ,"en_1812_servertranslationdocuments.html");
					break;
				case 3:
					RentaZo.Controls.HelpHelper.ShowHelp( helpFileName ,"en_1813_servertranslationmemories.html");
					break;
				case 4:
					RentaZo.Controls.HelpHelper.ShowHelp( helpFileName ,"en_1814_servertermbases.html");
					break;
				case 5:
					RentaZo.Controls.HelpHelper.ShowHelp(helpFileName, "en_1815_forum.html");
					break;
			}
		}

		private void NewServerProjectForm_KeyDown( object sender, KeyEventArgs e ) {
			if ( e.KeyData == Keys.F1 ) {
				this.btnHelp_Click( null, null );
			}
		}

		private void textClientID_TextChanged( object sender, EventArgs e ) {
			onChanged( this, null );
		}

		/// <summary>
		/// Apply is disabled after each attempt and is enabled again by the next onChanged.
		/// </summary>
		private void buttonApply_Click( object sender, EventArgs e ) {
			onApply();
			this.buttonApply.Enabled = false;
		}

		/// <summary>
		/// The shared handler for every field edit and for each page control's Changed event.
		/// </summary>
		private void onChanged( object sender, EventArgs e ) {
			this.buttonApply.Enabled = true;
			this.changed = true;
		}

		private void textProjectID_TextChanged( object sender, EventArgs e ) {
			onChanged( this, null );
		}

		private void textDomain_TextChanged( object sender, EventArgs e ) {
			onChanged( this, null );
		}

		private void textSubject_TextChanged( object sender, EventArgs e ) {
			onChanged( this, null );
		}

		private void textProjectDescription_TextChanged( object sender, EventArgs e ) {
			onChanged( this, null );
		}

		private void dateDeadline_ValueChanged( object sender, EventArgs e ) {
			onChanged( this, null );
		}

		/// <summary>
		/// Reports OK if any earlier Apply reached the server, so the caller can tell that the
		/// project was changed even though the user pressed Cancel.
		/// </summary>
		private void buttonCancel_Click( object sender, EventArgs e ) {
			if ( this.projectChangesApplied ) {
				this.DialogResult = DialogResult.OK;
			} else {
				DialogResult = DialogResult.Cancel;	
			}
		}
	}
}
