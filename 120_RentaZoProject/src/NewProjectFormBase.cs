/*
 * Runs a two-page wizard form that collects the data for a new project and its translation memory
 * settings, then writes them into a ProjectDocument. The project name and base folder together
 * make up the project directory, and each edit reruns ValidateEnteredData, which enables Next and
 * Finish only for a non-empty name, a directory that does not yet exist and is free of invalid
 * path characters, and two different languages. Next on the first page copies the entered data
 * into the project and into the translation memory control before moving on. Finish copies the
 * project data and closes with OK. Subclasses fill in the header text, help, demo mode and a veto
 * before each step.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common.Localizer;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.TranslationMemory;
using RentaZo.Activator.Common;
using Bridarix.Utils;
using Language = RentaZo.Languages.Language;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
	[RentaZoLocalized()]
	public class NewProjectFormBase : System.Windows.Forms.Form
	{
		protected System.ComponentModel.IContainer components;
		protected RentaZo.Controls.TabControlEx tabControl;
		protected System.Windows.Forms.TabPage tpProjectData;
		protected System.Windows.Forms.TabPage tpAddTranslationMemory;
		protected System.Windows.Forms.TextBox textDomain;
		protected System.Windows.Forms.Label label4;
		protected System.Windows.Forms.TextBox textSubject;
		protected System.Windows.Forms.Label label5;
		protected System.Windows.Forms.TextBox textProjectID;
		protected System.Windows.Forms.Label label3;
		protected System.Windows.Forms.TextBox textClientID;
		protected System.Windows.Forms.Label label2;
		protected System.Windows.Forms.TextBox textCreationDate;
		protected System.Windows.Forms.TextBox textCreatedBy;
		protected System.Windows.Forms.TextBox textProjectDirectory;
		protected System.Windows.Forms.TextBox textProjectDescription;
		protected System.Windows.Forms.TextBox textProjectName;
        protected System.Windows.Forms.Label labelCreationDate;
		protected System.Windows.Forms.Label labelCreated;
		protected System.Windows.Forms.Label label1;
		protected System.Windows.Forms.Label labelDescription;
		protected System.Windows.Forms.Label labelName;
		protected RentaZo.TranslationMemory.TMProjectSettingsControl tmProjectSettingsControl;
		protected System.Windows.Forms.Panel panel1;
		protected RentaZo.Common.LanguageControl languageControlSource;
		protected System.Windows.Forms.Label labelSourceLanguage;
		protected System.Windows.Forms.Label labelTargetLanguage;
		protected System.Windows.Forms.Button buttonCancel;
		protected RentaZo.Common.LanguageControl languageControlTarget;
		protected System.Windows.Forms.Button buttonNext;
		protected System.Windows.Forms.Button buttonFinish;
		/// <summary>
		/// Makes sure InheritGlobalSettings runs on the project only once, even when both Next and
		/// Finish copy the data.
		/// </summary>
		protected bool inheritGlobalSettingsCalled = false;
		/// <summary>
		/// When true, ValidateEnteredData never enables Finish, so the wizard can only be stepped
		/// through with Next.
		/// </summary>
		protected bool demoMode = false;
		protected RentaZo.Common.WizardHeader wizardHeader1;
		protected System.Windows.Forms.FolderBrowserDialog selectPathDialog;
		protected System.Windows.Forms.Button btnSelectPath;
		protected System.Windows.Forms.Button btnHelp;
	
		/// <summary>
		/// Receives the entered data in updateProjectData. The parameterless constructor leaves it
		/// null.
		/// </summary>
		protected ProjectDocument project;
		/// <summary>
		/// Parent folder of the project directory. It starts as the user's projects path and
		/// changes when a folder is picked with the browse button.
		/// </summary>
		protected string projectBaseDirectory;
	
		public NewProjectFormBase()
			: this(null)
		{
		}

		public NewProjectFormBase(ProjectDocument project)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Stops here in the designer, before any application singletons or language lists are
			// touched.
			if (DesignHelper.IsDesigning()) return;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			CreatedBy = UserApplicationData.Instance.UserName;
			projectBaseDirectory = UserApplicationData.Instance.ProjectsPath;
			// Shows only the base folder with a trailing separator until a name is typed.
			textProjectDirectory.Text = projectBaseDirectory + "\\";

			this.project = project;

			languageControlSource.Initialize(Bridarix.Utils.LanguageCodes.SourceLanguages);
			languageControlTarget.Initialize(Bridarix.Utils.LanguageCodes.TargetLanguages);

			tabControl.SelectedIndex = 0;
			UpdateHeaderText(tabControl.SelectedIndex);

			tmProjectSettingsControl.TMGlobalSettings.SourceLanguages = Bridarix.Utils.LanguageCodes.SourceLanguages;
			tmProjectSettingsControl.TMGlobalSettings.TargetLanguages = Bridarix.Utils.LanguageCodes.TargetLanguages;
			tmProjectSettingsControl.ShowDirectEdit = null;

			// Overrides the designer value of false that InitializeComponent has just set.
			tmProjectSettingsControl.AddOnCreate = true;

			// The date is taken once here. updateProjectData stamps the project with the time of
			// the click instead.
			textCreationDate.Text = CreationDate.ToLongDateString();

			// Fixes the dialog size for the first page. onNextTabPage relaxes this once the user
			// moves on.
			MaximumSize = Size;
			MinimumSize = Size;
			tmProjectSettingsControl.ReducedView = true;
		}
	
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);

			// Releases the translation memory control as soon as the form closes. Nulling the
			// field makes any later call skip it.
			if( tmProjectSettingsControl != null )
			{
				tmProjectSettingsControl.Dispose();
				tmProjectSettingsControl = null;
			}
		}

		#region Windows Form Designer generated code

		protected void InitializeComponent()
		{
			this.tabControl = new RentaZo.Controls.TabControlEx();
			this.tpProjectData = new System.Windows.Forms.TabPage();
			this.btnSelectPath = new System.Windows.Forms.Button();
			this.labelTargetLanguage = new System.Windows.Forms.Label();
			this.labelSourceLanguage = new System.Windows.Forms.Label();
			this.languageControlTarget = new RentaZo.Common.LanguageControl();
			this.languageControlSource = new RentaZo.Common.LanguageControl();
			this.textDomain = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.textSubject = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.textProjectID = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textClientID = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textCreationDate = new System.Windows.Forms.TextBox();
			this.textCreatedBy = new System.Windows.Forms.TextBox();
			this.textProjectDirectory = new System.Windows.Forms.TextBox();
			this.textProjectDescription = new System.Windows.Forms.TextBox();
			this.textProjectName = new System.Windows.Forms.TextBox();
			this.labelCreationDate = new System.Windows.Forms.Label();
			this.labelCreated = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.labelDescription = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.tpAddTranslationMemory = new System.Windows.Forms.TabPage();
			this.tmProjectSettingsControl = new RentaZo.TranslationMemory.TMProjectSettingsControl();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnHelp = new System.Windows.Forms.Button();
			this.buttonFinish = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.wizardHeader1 = new RentaZo.Common.WizardHeader();
			this.selectPathDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.tabControl.SuspendLayout();
			this.tpProjectData.SuspendLayout();
			this.tpAddTranslationMemory.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.tpProjectData);
			this.tabControl.Controls.Add(this.tpAddTranslationMemory);
			this.tabControl.ItemSize = new System.Drawing.Size(1, 1);
			this.tabControl.Location = new System.Drawing.Point(0, 62);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(604, 296);
			this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tabControl.TabIndex = 76;
			this.tabControl.TabStop = false;
			// 
			// tpProjectData
			// 
			this.tpProjectData.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(204)), ((System.Byte)(204)), ((System.Byte)(153)));
			this.tpProjectData.Controls.Add(this.btnSelectPath);
			this.tpProjectData.Controls.Add(this.labelTargetLanguage);
			this.tpProjectData.Controls.Add(this.labelSourceLanguage);
			this.tpProjectData.Controls.Add(this.languageControlTarget);
			this.tpProjectData.Controls.Add(this.languageControlSource);
			this.tpProjectData.Controls.Add(this.textDomain);
			this.tpProjectData.Controls.Add(this.label4);
			this.tpProjectData.Controls.Add(this.textSubject);
			this.tpProjectData.Controls.Add(this.label5);
			this.tpProjectData.Controls.Add(this.textProjectID);
			this.tpProjectData.Controls.Add(this.label3);
			this.tpProjectData.Controls.Add(this.textClientID);
			this.tpProjectData.Controls.Add(this.label2);
			this.tpProjectData.Controls.Add(this.textCreationDate);
			this.tpProjectData.Controls.Add(this.textCreatedBy);
			this.tpProjectData.Controls.Add(this.textProjectDirectory);
			this.tpProjectData.Controls.Add(this.textProjectDescription);
			this.tpProjectData.Controls.Add(this.textProjectName);
			this.tpProjectData.Controls.Add(this.labelCreationDate);
			this.tpProjectData.Controls.Add(this.labelCreated);
			this.tpProjectData.Controls.Add(this.label1);
			this.tpProjectData.Controls.Add(this.labelDescription);
			this.tpProjectData.Controls.Add(this.labelName);
			this.tpProjectData.Location = new System.Drawing.Point(4, 5);
			this.tpProjectData.Name = "tpProjectData";
			this.tpProjectData.Size = new System.Drawing.Size(596, 287);
			this.tpProjectData.TabIndex = 0;
			// 
			// btnSelectPath
			// 
			this.btnSelectPath.BackColor = System.Drawing.SystemColors.Control;
			this.btnSelectPath.Location = new System.Drawing.Point(560, 192);
			this.btnSelectPath.Name = "btnSelectPath";
			this.btnSelectPath.Size = new System.Drawing.Size(32, 20);
			this.btnSelectPath.TabIndex = 19;
			this.btnSelectPath.Text = "...";
			this.btnSelectPath.UseVisualStyleBackColor = false;
			this.btnSelectPath.Click += new System.EventHandler(this.btnSelectPath_Click);
			// 
			// labelTargetLanguage
			// 
			this.labelTargetLanguage.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelTargetLanguage.Location = new System.Drawing.Point(312, 48);
			this.labelTargetLanguage.Name = "labelTargetLanguage";
			this.labelTargetLanguage.Size = new System.Drawing.Size(112, 24);
			this.labelTargetLanguage.TabIndex = 4;
			this.labelTargetLanguage.Text = "&Target language";
			this.labelTargetLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelSourceLanguage
			// 
			this.labelSourceLanguage.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelSourceLanguage.Location = new System.Drawing.Point(16, 48);
			this.labelSourceLanguage.Name = "labelSourceLanguage";
			this.labelSourceLanguage.Size = new System.Drawing.Size(112, 24);
			this.labelSourceLanguage.TabIndex = 2;
			this.labelSourceLanguage.Text = "&Source language";
			this.labelSourceLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// languageControlTarget
			// 
			this.languageControlTarget.Location = new System.Drawing.Point(424, 48);
			this.languageControlTarget.Name = "languageControlTarget";
			this.languageControlTarget.Size = new System.Drawing.Size(168, 24);
			this.languageControlTarget.TabIndex = 5;
			this.languageControlTarget.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.OnSelectedLanguageChanged);
			// 
			// languageControlSource
			// 
			this.languageControlSource.Location = new System.Drawing.Point(128, 48);
			this.languageControlSource.Name = "languageControlSource";
			this.languageControlSource.Size = new System.Drawing.Size(152, 24);
			this.languageControlSource.TabIndex = 3;
			this.languageControlSource.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.OnSelectedLanguageChanged);
			// 
			// textDomain
			// 
			this.textDomain.Location = new System.Drawing.Point(128, 112);
			this.textDomain.Name = "textDomain";
			this.textDomain.Size = new System.Drawing.Size(152, 20);
			this.textDomain.TabIndex = 11;
			// 
			// label4
			// 
			this.label4.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label4.Location = new System.Drawing.Point(16, 112);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(112, 20);
			this.label4.TabIndex = 10;
			this.label4.Text = "&Domain";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textSubject
			// 
			this.textSubject.Location = new System.Drawing.Point(424, 112);
			this.textSubject.Name = "textSubject";
			this.textSubject.Size = new System.Drawing.Size(168, 20);
			this.textSubject.TabIndex = 13;
			// 
			// label5
			// 
			this.label5.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label5.Location = new System.Drawing.Point(312, 112);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(128, 20);
			this.label5.TabIndex = 12;
			this.label5.Text = "Su&bject";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textProjectID
			// 
			this.textProjectID.Location = new System.Drawing.Point(128, 80);
			this.textProjectID.Name = "textProjectID";
			this.textProjectID.Size = new System.Drawing.Size(152, 20);
			this.textProjectID.TabIndex = 7;
			// 
			// label3
			// 
			this.label3.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label3.Location = new System.Drawing.Point(16, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(112, 20);
			this.label3.TabIndex = 6;
			this.label3.Text = "&Project";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textClientID
			// 
			this.textClientID.Location = new System.Drawing.Point(424, 80);
			this.textClientID.Name = "textClientID";
			this.textClientID.Size = new System.Drawing.Size(168, 20);
			this.textClientID.TabIndex = 9;
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label2.Location = new System.Drawing.Point(312, 80);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(112, 20);
			this.label2.TabIndex = 8;
			this.label2.Text = "&Client";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textCreationDate
			// 
			this.textCreationDate.Location = new System.Drawing.Point(424, 224);
			this.textCreationDate.Name = "textCreationDate";
			this.textCreationDate.ReadOnly = true;
			this.textCreationDate.Size = new System.Drawing.Size(168, 20);
			this.textCreationDate.TabIndex = 21;
			this.textCreationDate.TabStop = false;
			this.textCreationDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Escape_KeyPress);
			// 
			// textCreatedBy
			// 
			this.textCreatedBy.Location = new System.Drawing.Point(128, 224);
			this.textCreatedBy.Name = "textCreatedBy";
			this.textCreatedBy.Size = new System.Drawing.Size(152, 20);
			this.textCreatedBy.TabIndex = 19;
			// 
			// textProjectDirectory
			// 
			this.textProjectDirectory.Location = new System.Drawing.Point(128, 192);
			this.textProjectDirectory.Name = "textProjectDirectory";
			this.textProjectDirectory.ReadOnly = true;
			this.textProjectDirectory.Size = new System.Drawing.Size(432, 20);
			this.textProjectDirectory.TabIndex = 17;
			this.textProjectDirectory.TabStop = false;
			// 
			// textProjectDescription
			// 
			this.textProjectDescription.Location = new System.Drawing.Point(128, 144);
			this.textProjectDescription.Multiline = true;
			this.textProjectDescription.Name = "textProjectDescription";
			this.textProjectDescription.Size = new System.Drawing.Size(464, 40);
			this.textProjectDescription.TabIndex = 15;
			// 
			// textProjectName
			// 
			this.textProjectName.Location = new System.Drawing.Point(128, 16);
			this.textProjectName.Name = "textProjectName";
			this.textProjectName.Size = new System.Drawing.Size(464, 20);
			this.textProjectName.TabIndex = 1;
			this.textProjectName.TextChanged += new System.EventHandler(this.textProjectName_TextChanged);
			this.textProjectName.Leave += new System.EventHandler(this.textProjectName_Leave);
			// 
			// labelCreationDate
			// 
			this.labelCreationDate.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelCreationDate.Location = new System.Drawing.Point(320, 224);
			this.labelCreationDate.Name = "labelCreationDate";
			this.labelCreationDate.Size = new System.Drawing.Size(104, 20);
			this.labelCreationDate.TabIndex = 20;
			this.labelCreationDate.Text = "Created at";
			this.labelCreationDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelCreated
			// 
			this.labelCreated.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelCreated.Location = new System.Drawing.Point(16, 224);
			this.labelCreated.Name = "labelCreated";
			this.labelCreated.Size = new System.Drawing.Size(112, 20);
			this.labelCreated.TabIndex = 18;
			this.labelCreated.Text = "C&reated by";
			this.labelCreated.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label1.Location = new System.Drawing.Point(16, 192);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 20);
			this.label1.TabIndex = 16;
			this.label1.Text = "Project dir&ectory";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelDescription
			// 
			this.labelDescription.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelDescription.Location = new System.Drawing.Point(16, 144);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(112, 40);
			this.labelDescription.TabIndex = 14;
			this.labelDescription.Text = "D&escription";
			// 
			// labelName
			// 
			this.labelName.ImeMode = System.Windows.Forms.ImeMode.On;
			this.labelName.Location = new System.Drawing.Point(16, 16);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(112, 20);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Na&me";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tpAddTranslationMemory
			// 
			this.tpAddTranslationMemory.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(204)), ((System.Byte)(204)), ((System.Byte)(153)));
			this.tpAddTranslationMemory.Controls.Add(this.tmProjectSettingsControl);
			this.tpAddTranslationMemory.Location = new System.Drawing.Point(4, 5);
			this.tpAddTranslationMemory.Name = "tpAddTranslationMemory";
			this.tpAddTranslationMemory.Size = new System.Drawing.Size(596, 287);
			this.tpAddTranslationMemory.TabIndex = 2;
			this.tpAddTranslationMemory.UseVisualStyleBackColor = true;
			// 
			// tmProjectSettingsControl
			// 
			this.tmProjectSettingsControl.AddOnCreate = false;
			this.tmProjectSettingsControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tmProjectSettingsControl.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(204)), ((System.Byte)(204)), ((System.Byte)(153)));
			this.tmProjectSettingsControl.Location = new System.Drawing.Point(0, 0);
			this.tmProjectSettingsControl.Name = "tmProjectSettingsControl";
			this.tmProjectSettingsControl.ReducedView = true;
			this.tmProjectSettingsControl.Size = new System.Drawing.Size(593, 287);
			this.tmProjectSettingsControl.TabIndex = 78;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnHelp);
			this.panel1.Controls.Add(this.buttonFinish);
			this.panel1.Controls.Add(this.buttonCancel);
			this.panel1.Controls.Add(this.buttonNext);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 366);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(604, 33);
			this.panel1.TabIndex = 77;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.BackColor = System.Drawing.SystemColors.Control;
			this.btnHelp.Location = new System.Drawing.Point(516, 0);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(80, 23);
			this.btnHelp.TabIndex = 25;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = false;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// buttonFinish
			// 
			this.buttonFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFinish.BackColor = System.Drawing.SystemColors.Control;
			this.buttonFinish.ImeMode = System.Windows.Forms.ImeMode.On;
			this.buttonFinish.Location = new System.Drawing.Point(344, 0);
			this.buttonFinish.Name = "buttonFinish";
			this.buttonFinish.Size = new System.Drawing.Size(80, 23);
			this.buttonFinish.TabIndex = 23;
			this.buttonFinish.Text = "&Finish";
			this.buttonFinish.UseVisualStyleBackColor = false;
			this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.BackColor = System.Drawing.SystemColors.Control;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.buttonCancel.Location = new System.Drawing.Point(430, 0);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 23);
			this.buttonCancel.TabIndex = 24;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.UseVisualStyleBackColor = false;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonNext
			// 
			this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNext.BackColor = System.Drawing.SystemColors.Control;
			this.buttonNext.ImeMode = System.Windows.Forms.ImeMode.On;
			this.buttonNext.Location = new System.Drawing.Point(258, 0);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size(80, 23);
			this.buttonNext.TabIndex = 22;
			this.buttonNext.Text = "&Next >";
			this.buttonNext.UseVisualStyleBackColor = false;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// wizardHeader1
			// 
			this.wizardHeader1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.wizardHeader1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(253)), ((System.Byte)(254)), ((System.Byte)(240)));
			this.wizardHeader1.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.wizardHeader1.Location = new System.Drawing.Point(0, 0);
			this.wizardHeader1.Name = "wizardHeader1";
			this.wizardHeader1.Size = new System.Drawing.Size(607, 62);
			this.wizardHeader1.TabIndex = 78;
			// 
			// NewProjectFormBase
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(204)), ((System.Byte)(204)), ((System.Byte)(153)));
			this.ClientSize = new System.Drawing.Size(604, 399);
			this.Controls.Add(this.wizardHeader1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.tabControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewProjectFormBase";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "New RentaZo project wizard";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Escape_KeyPress);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NewProjectForm_KeyDown);
			this.tabControl.ResumeLayout(false);
			this.tpProjectData.ResumeLayout(false);
			this.tpProjectData.PerformLayout();
			this.tpAddTranslationMemory.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public DateTime CreationDate
		{
			// Reads the clock on every access, so two reads never return the same instant.
			get { return DateTime.Now; }
		}

		public string CreatedBy
		{
			get { return textCreatedBy.Text; }
			set { textCreatedBy.Text = value; }
		}

		public LanguagePair LanguagePair
		{
			get 
			{
				// Returns null when either language is unselected or both have the same LangCode.
				// ValidateEnteredData treats null as invalid input.
				if (languageControlSource.SelectedLanguage != null &&
					languageControlTarget.SelectedLanguage != null &&
					languageControlSource.SelectedLanguage.LangCode != languageControlTarget.SelectedLanguage.LangCode)
				{
					return new LanguagePair(languageControlSource.SelectedLanguage, languageControlTarget.SelectedLanguage);
				}
				return null;
			}
		}

		public string ProjectName
		{
			get { return textProjectName.Text; }
		}

		public string ProjectDescription
		{
			get { return textProjectDescription.Text; }
		}

		public string ProjectDirectory
		{
			get { return textProjectDirectory.Text; }
		}

		public string Subject
		{
			get { return textSubject.Text; }
		}

		public string Domain
		{
			get { return textDomain.Text; }
		}

		public string ClientID
		{
			get { return textClientID.Text; }
		}

		public string ProjectID
		{
			get { return textProjectID.Text; }
		}

		protected void textProjectName_TextChanged(object sender, EventArgs e)
		{
			int selStart = textProjectName.SelectionStart;
			if (selStart >= 0)
			{
				// Replacing Text resets the caret, so the saved position is put back afterwards.
				// Setting Text here raises TextChanged again, but the second pass finds nothing
				// left to strip.
				textProjectName.Text = TextTools.RemoveInvalidChars(textProjectName.Text);
				textProjectName.SelectionStart = selStart;
			}
			// For example, base "C:\Projects" and name "Foo" give "C:\Projects\Foo". This is the
			// path that ValidateEnteredData checks.
			textProjectDirectory.Text = projectBaseDirectory + "\\" + textProjectName.Text;
			ValidateEnteredData();
		}

		protected virtual void UpdateHeaderText(int idx)
		{
		}

		override protected void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			wizardHeader1.Height = 62;

			// Places the tab pages directly below the header after its height is fixed at 62.
			tabControl.Top = wizardHeader1.Bottom;

			Size sz = ClientSize;
			// If the client area is wider than the form, the form is widened to the client width
			// and locked at that size.
			if (sz.Width > Width)
			{
				MinimumSize = new Size(ClientSize.Width, Height);
					MaximumSize = MinimumSize;
					Width = ClientSize.Width;
				}
		}

		protected void OnSelectedLanguageChanged(object sender, Language newLanguage)
		{
			ValidateEnteredData();
		}

		protected virtual void ValidateEnteredData()
		{
			// An existing directory counts as invalid, so a new project can never reuse a folder.
			// textProjectName_Leave and btnSelectPath_Click show the matching warning.
			if (textProjectName.Text.Length == 0 ||
				Directory.Exists(ProjectDirectory) ||
				ProjectDirectory.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
			{
				buttonNext.Enabled = false;
				buttonFinish.Enabled = false;
				return;
			}

			if (LanguagePair == null)
			{
				buttonNext.Enabled = false;
				buttonFinish.Enabled = false;
				return;
			}

			buttonNext.Enabled = true;
			// In demo mode Finish is left as it was rather than enabled.
			if (!demoMode)
				buttonFinish.Enabled = true;
		}

		protected void buttonNext_Click(object sender, EventArgs e)
		{
			onNextTabPage();
		}

		protected virtual void onNextTabPage()
		{
			// Lets a subclass block the step before any data is copied.
			if (!onBeforeNextTab())
				return;

			if (tabControl.SelectedIndex == 0)
			{
				// Trimming can raise TextChanged, which reruns validation. The trimmed name may be
				// empty or may match an existing folder, so Next is checked again before anything
				// is copied.
				textProjectName.Text = textProjectName.Text.Trim();
				if (!buttonNext.Enabled)
					return;
				updateProjectData();
				// Passes the just-copied project values to the translation memory control as its
				// defaults and its language filter, so it must run after updateProjectData.
				updateTMData();
			}

			tabControl.SelectedIndex++;
			// With two pages, TabCount - 1 is 1, so reaching index 1 disables Next.
			if (tabControl.SelectedIndex >= tabControl.TabCount - 1)
				buttonNext.Enabled = false;

			// workaround to update title text:
			Height++;
			Height--;

			UpdateHeaderText(tabControl.SelectedIndex);
			// After the first page the dialog becomes resizable, up to 900 by 560.
			FormBorderStyle = FormBorderStyle.Sizable;
			MaximumSize = new Size(900, 560);
		}

		protected virtual bool onBeforeNextTab()
		{
			return true;
		}

		protected void buttonFinish_Click(object sender, EventArgs e)
		{
			// On the first page the data has not been copied yet. The translation memory defaults
			// are only filled in through Next.
			if (tabControl.SelectedIndex == 0)
				updateProjectData();

			// The same hook that guards Next can keep the dialog open here.
			if (!onBeforeNextTab())
				return;

			DialogResult = DialogResult.OK;
			Close();
		}

		protected void updateProjectData()
		{
			// Uses the time of this call, not the date shown in textCreationDate.
			project.CreationDate = DateTime.Now;
			project.CreatedBy = CreatedBy;
			project.Name = ProjectName;
			project.Description = ProjectDescription;
			project.LanguagePair = LanguagePair;
			project.ProjectDirectory = ProjectDirectory;
			project.Subject = Subject;
			project.Domain = Domain;
			project.ClientID = ClientID;
			project.ProjectID = ProjectID;
			if( !inheritGlobalSettingsCalled )
			{
				inheritGlobalSettingsCalled = true;
				project.InheritGlobalSettings();
			}
		}

		protected void updateTMData()
		{
			tmProjectSettingsControl.TMGlobalSettings.InProject = true;
			tmProjectSettingsControl.TMGlobalSettings.DefDomain = project.Domain;
			tmProjectSettingsControl.TMGlobalSettings.DefSubject = project.Subject;
			tmProjectSettingsControl.TMGlobalSettings.DefClientID = project.ClientID;
			tmProjectSettingsControl.TMGlobalSettings.DefProjectID = project.ProjectID;
			tmProjectSettingsControl.TMGlobalSettings.DefLanguagePair = project.LanguagePair;
			tmProjectSettingsControl.TMGlobalSettings.FilterLanguagePair = project.LanguagePair;
		}

		protected void Escape_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Character 27 is Escape and 13 is Enter. Enter acts like Next, but only while
			// validation has Next enabled.
			if (e.KeyChar == (char)27)
			{
				DialogResult = DialogResult.Cancel;
				return;
			}
			else if (e.KeyChar == (char)13)
			{
				if (!buttonNext.Enabled)
					return;
				buttonNext_Click(this, null);
			}
		}

		protected void textProjectName_Leave(object sender, System.EventArgs e)
		{
			// Warns only, without clearing the name. Next and Finish are already disabled for an
			// existing directory.
			if (textProjectName.Text != "" && System.IO.Directory.Exists(ProjectDirectory))
			{
				string s = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Project.NewProjectForm.ProjectAlreadyExists.Text");
				string c = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Project.NewProjectForm.ProjectAlreadyExists.Caption");
				MessageBox.Show(string.Format(s, textProjectName.Text), c, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		protected void btnSelectPath_Click(object sender, System.EventArgs e)
		{
			// The folder dialog opens at the current base folder. Cancelling it leaves both the
			// base folder and the path unchanged.
			selectPathDialog.SelectedPath = projectBaseDirectory;
			if (selectPathDialog.ShowDialog() == DialogResult.OK)
			{
				projectBaseDirectory = selectPathDialog.SelectedPath;
				// Rebuilds the path the same way as textProjectName_TextChanged does, so the base
				// folder and the name stay in step.
				textProjectDirectory.Text = projectBaseDirectory + "\\" + textProjectName.Text;
				ValidateEnteredData();
				if (textProjectName.Text != "" && System.IO.Directory.Exists(ProjectDirectory))
				{
					string s = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Project.NewProjectForm.ProjectAlreadyExists.Text");
					string c = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "Project.NewProjectForm.ProjectAlreadyExists.Caption");
					MessageBox.Show(string.Format(s, textProjectName.Text), c, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

		protected void btnHelp_Click(object sender, System.EventArgs e)
		{
			onHelp();
		}

		protected virtual void onHelp()
		{
		}

		protected void NewProjectForm_KeyDown(object sender, KeyEventArgs e)
		{
			// F1 goes through the same handler as the Help button, which calls the overridable
			// onHelp.
			if (e.KeyData == Keys.F1)
				btnHelp_Click(null, null);
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
