/*
 * Dialog for creating a new term base or editing an existing one's name, location, metadata and
 * language list, with an optional mode where nothing can be changed. A caller sets the location
 * (which sets LocalMode) and then calls ShowDialog or ShowDialogReadonly; these store the term
 * base info, fill the controls and open the window, and Load then runs updateControlStates. Every
 * text edit, folder choice and language check runs Validate, which turns the OK button on or off.
 * On OK, bOK_Click copies the control values into the stored info, asks before dropping languages
 * and passes the result to the HandleCommit and HandleUpdate callbacks, each of which can keep the
 * dialog open.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;
using RentaZo.Controls.ResFx;
using RentaZo.Languages;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.Management;
using RentaZo.TranslationEnvironment;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Termbase.GUI
{
	public class TBCreateForm : Form
	{
		/// <summary>
		/// The location control's change event is wired after InitializeComponent so that the
		/// control exists; the folder dialog is created here and disposed in Dispose.
		/// </summary>
		public TBCreateForm()
		{
			this.InitializeComponent();
			this.langSett = new List<LanguageSettings>();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.resourceLocationControl.OnLocationChanged += this.resourceLocationControl_LocationChanged;
			this.selectPathDialog = new OpenFolderDialog();
		}

		/// <summary>
		/// The returned form opens with every input locked and the exclusive-use notice shown,
		/// because ShowDialog checks isFormReadOnly after filling the controls.
		/// </summary>
		public static TBCreateForm CreateExclusiveReadOnly()
		{
			return new TBCreateForm
			{
				isFormReadOnly = true
			};
		}

		/// <summary>
		/// Moves focus to the name box only on the first activation, so switching back to the
		/// dialog later does not move the caret.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			if (!this.showBefore)
			{
				this.textName.Focus();
				this.showBefore = true;
			}
		}

		/// <summary>
		/// Local mode means the location control reports no server URL. The block flag stops the
		/// LocalMode setter from changing the location control's own selectability while that
		/// control is raising this event.
		/// </summary>
		private void resourceLocationControl_LocationChanged(object sender, EventArgs e)
		{
			this.blockChangeLocationControlState = true;
			this.LocalMode = string.IsNullOrEmpty(this.resourceLocationControl.ServerUrl);
			if (this.tbinfo != null)
			{
				this.tbinfo.TBType = (this.LocalMode ? TBType.Normal : TBType.Server);
				this.tbinfo.Url = this.ServerUrl;
			}
			this.blockChangeLocationControlState = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Container container = this.components;
				if (container != null)
				{
					container.Dispose();
				}
				this.selectPathDialog.Dispose();
			}
			base.Dispose(disposing);
		}

		public TBGlobalInfo Info
		{
			get
			{
				return this.tbinfo;
			}
		}

		public void HighlightName()
		{
			this.textName.SelectAll();
			this.textName.Focus();
		}

		public bool UserCanChangeSelection
		{
			set
			{
				this.resourceLocationControl.UserCanChangeSelection = value;
			}
		}

		/// <summary>
		/// When not blocked, local mode stops the user from changing the location selection and
		/// server mode allows it. Each assignment re-runs updateControlStates, so the path
		/// controls, the suggested name and the OK state follow the new mode.
		/// </summary>
		public bool LocalMode
		{
			get
			{
				return this.localMode;
			}
			set
			{
				this.localMode = value;
				if (!this.blockChangeLocationControlState)
				{
					if (this.localMode)
					{
						this.resourceLocationControl.UserCanChangeSelection = false;
					}
					else
					{
						this.resourceLocationControl.UserCanChangeSelection = true;
					}
				}
				this.updateControlStates();
			}
		}

		public string OriginalName
		{
			get
			{
				return this.originalTBName;
			}
		}

		public string ServerUrl
		{
			get
			{
				return this.resourceLocationControl.ServerUrl;
			}
			set
			{
				this.resourceLocationControl.ServerUrl = value;
			}
		}

		public int EntryNumber
		{
			set
			{
				this.textEntryNumber.Text = value.ToString();
			}
		}

		/// <summary>
		/// Layout as built here: OK starts disabled until Validate enables it, KeyPreview lets
		/// OnKeyDown see F1 from any child control, and the entry counter and exclusive-use panel
		/// start hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.bOK = new Button();
			this.BCancel = new Button();
			this.label1 = new Label();
			this.textName = new TextBox();
			this.labelPath = new Label();
			this.textDirectory = new TextBox();
			this.btnSelectPath = new Button();
			this.textDefaultDomain = new TextBox();
			this.textDefaultSubject = new TextBox();
			this.label3 = new Label();
			this.label4 = new Label();
			this.textDescription = new TextBox();
			this.label5 = new Label();
			this.label6 = new Label();
			this.textAuthorInfo = new TextBox();
			this.textClientID = new TextBox();
			this.label7 = new Label();
			this.label8 = new Label();
			this.textProjectID = new TextBox();
			this.chklstLanguages = new CheckedListBox();
			this.cbReadOnly = new CheckBox();
			this.groupBoxProperties = new GroupBox();
			this.labelEntries = new Label();
			this.textEntryNumber = new TextBox();
			this.groupMeta = new GroupBox();
			this.llNewTermOptions = new LinkLabelEx();
			this.chkLateDisclosure = new CheckBox();
			this.chkModerated = new CheckBox();
			this.lblLanguages = new Label();
			this.btnHelp = new Button();
			this.groupLocation = new GroupBox();
			this.resourceLocationControl = new ResourceLocationControl();
			this.linkCleanSublanguages = new LinkLabelEx();
			this.lblExclusiveInfo1 = new Label();
			this.pbInfo = new DPIAwarePictureBox();
			this.pnlExclusiveUseInfo = new Panel();
			this.lblExclusiveInfo2 = new Label();
			this.groupBoxProperties.SuspendLayout();
			this.groupMeta.SuspendLayout();
			this.groupLocation.SuspendLayout();
			((ISupportInitialize)this.pbInfo).BeginInit();
			this.pnlExclusiveUseInfo.SuspendLayout();
			base.SuspendLayout();
			this.bOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.bOK.Enabled = false;
			this.bOK.Location = new Point(466, 310);
			this.bOK.Name = "bOK";
			this.bOK.Size = new Size(112, 23);
			this.bOK.TabIndex = 6;
			this.bOK.Text = "&OK";
			this.bOK.Click += this.bOK_Click;
			this.BCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.BCancel.DialogResult = DialogResult.Cancel;
			this.BCancel.Location = new Point(582, 310);
			this.BCancel.Name = "BCancel";
			this.BCancel.Size = new Size(112, 23);
			this.BCancel.TabIndex = 7;
			this.BCancel.Text = "&Cancel";
			this.label1.Location = new Point(8, 20);
			this.label1.Name = "label1";
			this.label1.Size = new Size(112, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "&Name";
			this.textName.Location = new Point(120, 16);
			this.textName.Name = "textName";
			this.textName.Size = new Size(396, 20);
			this.textName.TabIndex = 1;
			this.textName.Text = "My term base";
			this.textName.TextChanged += this.DataChanged;
			this.textName.KeyDown += this.textName_KeyDown;
			this.textName.KeyPress += this.textName_KeyPress;
			this.textName.Leave += this.textName_Leave;
			this.labelPath.Location = new Point(8, 44);
			this.labelPath.Name = "labelPath";
			this.labelPath.Size = new Size(112, 20);
			this.labelPath.TabIndex = 2;
			this.labelPath.Text = "&Path";
			this.textDirectory.Location = new Point(120, 44);
			this.textDirectory.Name = "textDirectory";
			this.textDirectory.ReadOnly = true;
			this.textDirectory.Size = new Size(372, 20);
			this.textDirectory.TabIndex = 3;
			this.textDirectory.TabStop = false;
			this.btnSelectPath.Location = new Point(492, 44);
			this.btnSelectPath.Name = "btnSelectPath";
			this.btnSelectPath.Size = new Size(24, 20);
			this.btnSelectPath.TabIndex = 4;
			this.btnSelectPath.Text = "...";
			this.btnSelectPath.Click += this.btnSelectPath_Click;
			this.textDefaultDomain.Location = new Point(120, 41);
			this.textDefaultDomain.Name = "textDefaultDomain";
			this.textDefaultDomain.Size = new Size(132, 20);
			this.textDefaultDomain.TabIndex = 5;
			this.textDefaultDomain.TextChanged += this.DataChanged;
			this.textDefaultSubject.Location = new Point(384, 41);
			this.textDefaultSubject.Name = "textDefaultSubject";
			this.textDefaultSubject.Size = new Size(132, 20);
			this.textDefaultSubject.TabIndex = 7;
			this.textDefaultSubject.TextChanged += this.DataChanged;
			this.label3.Location = new Point(8, 44);
			this.label3.Name = "label3";
			this.label3.Size = new Size(112, 20);
			this.label3.TabIndex = 4;
			this.label3.Text = "&Domain";
			this.label4.Location = new Point(272, 44);
			this.label4.Name = "label4";
			this.label4.Size = new Size(112, 20);
			this.label4.TabIndex = 6;
			this.label4.Text = "&Subject";
			this.textDescription.Location = new Point(120, 66);
			this.textDescription.Name = "textDescription";
			this.textDescription.Size = new Size(396, 20);
			this.textDescription.TabIndex = 9;
			this.textDescription.TextChanged += this.DataChanged;
			this.label5.Location = new Point(8, 68);
			this.label5.Name = "label5";
			this.label5.Size = new Size(112, 20);
			this.label5.TabIndex = 8;
			this.label5.Text = "D&escription";
			this.label6.Location = new Point(8, 92);
			this.label6.Name = "label6";
			this.label6.Size = new Size(112, 20);
			this.label6.TabIndex = 10;
			this.label6.Text = "&Author";
			this.textAuthorInfo.Location = new Point(120, 91);
			this.textAuthorInfo.Name = "textAuthorInfo";
			this.textAuthorInfo.Size = new Size(132, 20);
			this.textAuthorInfo.TabIndex = 11;
			this.textAuthorInfo.TextChanged += this.DataChanged;
			this.textClientID.Location = new Point(384, 16);
			this.textClientID.Name = "textClientID";
			this.textClientID.Size = new Size(132, 20);
			this.textClientID.TabIndex = 3;
			this.textClientID.TextChanged += this.DataChanged;
			this.label7.Location = new Point(272, 20);
			this.label7.Name = "label7";
			this.label7.Size = new Size(112, 20);
			this.label7.TabIndex = 2;
			this.label7.Text = "Clien&t";
			this.label8.Location = new Point(8, 20);
			this.label8.Name = "label8";
			this.label8.Size = new Size(112, 20);
			this.label8.TabIndex = 0;
			this.label8.Text = "P&roject";
			this.textProjectID.Location = new Point(120, 16);
			this.textProjectID.Name = "textProjectID";
			this.textProjectID.Size = new Size(132, 20);
			this.textProjectID.TabIndex = 1;
			this.textProjectID.TextChanged += this.DataChanged;
			this.chklstLanguages.CheckOnClick = true;
			this.chklstLanguages.Location = new Point(540, 28);
			this.chklstLanguages.Name = "chklstLanguages";
			this.chklstLanguages.Size = new Size(268, 244);
			this.chklstLanguages.TabIndex = 3;
			this.chklstLanguages.ItemCheck += this.chklstLanguages_ItemCheck;
			this.cbReadOnly.Location = new Point(382, 92);
			this.cbReadOnly.Name = "cbReadOnly";
			this.cbReadOnly.Size = new Size(132, 20);
			this.cbReadOnly.TabIndex = 13;
			this.cbReadOnly.Text = "Read-&only";
			this.groupBoxProperties.Controls.Add(this.labelEntries);
			this.groupBoxProperties.Controls.Add(this.textEntryNumber);
			this.groupBoxProperties.Controls.Add(this.label1);
			this.groupBoxProperties.Controls.Add(this.labelPath);
			this.groupBoxProperties.Controls.Add(this.textName);
			this.groupBoxProperties.Controls.Add(this.textDirectory);
			this.groupBoxProperties.Controls.Add(this.btnSelectPath);
			this.groupBoxProperties.Location = new Point(8, 63);
			this.groupBoxProperties.Name = "groupBoxProperties";
			this.groupBoxProperties.Size = new Size(524, 72);
			this.groupBoxProperties.TabIndex = 1;
			this.groupBoxProperties.TabStop = false;
			this.groupBoxProperties.Text = "Term base properties";
			this.labelEntries.Location = new Point(8, 44);
			this.labelEntries.Name = "labelEntries";
			this.labelEntries.Size = new Size(112, 20);
			this.labelEntries.TabIndex = 14;
			this.labelEntries.Text = "Entries";
			this.labelEntries.Visible = false;
			this.textEntryNumber.BorderStyle = BorderStyle.None;
			this.textEntryNumber.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
			this.textEntryNumber.Location = new Point(120, 46);
			this.textEntryNumber.Name = "textEntryNumber";
			this.textEntryNumber.ReadOnly = true;
			this.textEntryNumber.Size = new Size(64, 13);
			this.textEntryNumber.TabIndex = 15;
			this.textEntryNumber.TabStop = false;
			this.textEntryNumber.Visible = false;
			this.groupMeta.Controls.Add(this.llNewTermOptions);
			this.groupMeta.Controls.Add(this.chkLateDisclosure);
			this.groupMeta.Controls.Add(this.chkModerated);
			this.groupMeta.Controls.Add(this.label8);
			this.groupMeta.Controls.Add(this.textClientID);
			this.groupMeta.Controls.Add(this.label7);
			this.groupMeta.Controls.Add(this.textProjectID);
			this.groupMeta.Controls.Add(this.label3);
			this.groupMeta.Controls.Add(this.textDefaultDomain);
			this.groupMeta.Controls.Add(this.label4);
			this.groupMeta.Controls.Add(this.textDefaultSubject);
			this.groupMeta.Controls.Add(this.textDescription);
			this.groupMeta.Controls.Add(this.label5);
			this.groupMeta.Controls.Add(this.label6);
			this.groupMeta.Controls.Add(this.textAuthorInfo);
			this.groupMeta.Controls.Add(this.cbReadOnly);
			this.groupMeta.Location = new Point(8, 143);
			this.groupMeta.Name = "groupMeta";
			this.groupMeta.Size = new Size(524, 144);
			this.groupMeta.TabIndex = 4;
			this.groupMeta.TabStop = false;
			this.groupMeta.Text = "Meta-information, behavior";
			this.llNewTermOptions.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.llNewTermOptions.Font = new Font("Verdana", 8.25f);
			this.llNewTermOptions.ForeColor = Color.FromArgb(0, 0, 192);
			this.llNewTermOptions.LinkArea = new LinkArea(0, 22);
			this.llNewTermOptions.LinkBehavior = LinkBehavior.NeverUnderline;
			this.llNewTermOptions.LinkColor = Color.FromArgb(0, 0, 192);
			this.llNewTermOptions.Location = new Point(8, 116);
			this.llNewTermOptions.Name = "llNewTermOptions";
			this.llNewTermOptions.Size = new Size(264, 20);
			this.llNewTermOptions.TabIndex = 19;
			this.llNewTermOptions.TabStop = true;
			this.llNewTermOptions.Text = "Ne&w term defaults...";
			this.llNewTermOptions.TextAlign = ContentAlignment.MiddleLeft;
			this.llNewTermOptions.UseCompatibleTextRendering = true;
			this.llNewTermOptions.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.llNewTermOptions.LinkClicked += this.llNewTermOptions_LinkClicked;
			this.chkLateDisclosure.Location = new Point(274, 116);
			this.chkLateDisclosure.Name = "chkLateDisclosure";
			this.chkLateDisclosure.Size = new Size(241, 20);
			this.chkLateDisclosure.TabIndex = 14;
			this.chkLateDisclosure.Text = "&Late disclosure";
			this.chkLateDisclosure.UseVisualStyleBackColor = true;
			this.chkModerated.Location = new Point(274, 92);
			this.chkModerated.Name = "chkModerated";
			this.chkModerated.Size = new Size(108, 20);
			this.chkModerated.TabIndex = 12;
			this.chkModerated.Text = "&Moderated";
			this.chkModerated.UseVisualStyleBackColor = true;
			this.chkModerated.CheckedChanged += this.chkModerated_CheckedChanged;
			this.lblLanguages.Location = new Point(540, 8);
			this.lblLanguages.Name = "lblLanguages";
			this.lblLanguages.Size = new Size(168, 20);
			this.lblLanguages.TabIndex = 2;
			this.lblLanguages.Text = "&Languages";
			this.btnHelp.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnHelp.Location = new Point(698, 310);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new Size(112, 23);
			this.btnHelp.TabIndex = 8;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += this.btnHelp_Click;
			this.groupLocation.Controls.Add(this.resourceLocationControl);
			this.groupLocation.Location = new Point(8, 1);
			this.groupLocation.Name = "groupLocation";
			this.groupLocation.Size = new Size(526, 56);
			this.groupLocation.TabIndex = 0;
			this.groupLocation.TabStop = false;
			this.groupLocation.Text = "Location";
			this.resourceLocationControl.Location = new Point(8, 19);
			this.resourceLocationControl.Name = "resourceLocationControl";
			this.resourceLocationControl.Size = new Size(512, 31);
			this.resourceLocationControl.TabIndex = 0;
			this.resourceLocationControl.UserCanChangeSelection = true;
			this.linkCleanSublanguages.ActiveLinkColor = Color.FromArgb(0, 0, 192);
			this.linkCleanSublanguages.Font = new Font("Verdana", 8.25f);
			this.linkCleanSublanguages.ForeColor = Color.FromArgb(0, 0, 192);
			this.linkCleanSublanguages.LinkArea = new LinkArea(0, 35);
			this.linkCleanSublanguages.LinkBehavior = LinkBehavior.NeverUnderline;
			this.linkCleanSublanguages.LinkColor = Color.FromArgb(0, 0, 192);
			this.linkCleanSublanguages.Location = new Point(536, 276);
			this.linkCleanSublanguages.Name = "linkCleanSublanguages";
			this.linkCleanSublanguages.Size = new Size(272, 20);
			this.linkCleanSublanguages.TabIndex = 5;
			this.linkCleanSublanguages.TabStop = true;
			this.linkCleanSublanguages.Text = "Clean &up unwanted sublanguages...";
			this.linkCleanSublanguages.TextAlign = ContentAlignment.MiddleLeft;
			this.linkCleanSublanguages.UseCompatibleTextRendering = true;
			this.linkCleanSublanguages.VisitedLinkColor = Color.FromArgb(0, 0, 192);
			this.linkCleanSublanguages.LinkClicked += this.linkCleanSublanguages_LinkClicked;
			this.lblExclusiveInfo1.Location = new Point(18, 1);
			this.lblExclusiveInfo1.Name = "lblExclusiveInfo1";
			this.lblExclusiveInfo1.Size = new Size(412, 16);
			this.lblExclusiveInfo1.TabIndex = 9;
			this.lblExclusiveInfo1.Text = "The term base is open for exclusive use.";
			this.pbInfo.CenterImage = false;
			this.pbInfo.CustomImageHandling = true;
			this.pbInfo.Image = Resources.info;
			this.pbInfo.Location = new Point(0, 1);
			this.pbInfo.Name = "pbInfo";
			this.pbInfo.Size = new Size(16, 16);
			this.pbInfo.TabIndex = 10;
			this.pbInfo.TabStop = false;
			this.pnlExclusiveUseInfo.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.pnlExclusiveUseInfo.Controls.Add(this.lblExclusiveInfo2);
			this.pnlExclusiveUseInfo.Controls.Add(this.pbInfo);
			this.pnlExclusiveUseInfo.Controls.Add(this.lblExclusiveInfo1);
			this.pnlExclusiveUseInfo.Location = new Point(9, 298);
			this.pnlExclusiveUseInfo.Name = "pnlExclusiveUseInfo";
			this.pnlExclusiveUseInfo.Size = new Size(452, 35);
			this.pnlExclusiveUseInfo.TabIndex = 11;
			this.pnlExclusiveUseInfo.Visible = false;
			this.lblExclusiveInfo2.Location = new Point(18, 17);
			this.lblExclusiveInfo2.Name = "lblExclusiveInfo2";
			this.lblExclusiveInfo2.Size = new Size(412, 16);
			this.lblExclusiveInfo2.TabIndex = 12;
			this.lblExclusiveInfo2.Text = "You cannot change anything in this window.";
			base.AcceptButton = this.bOK;
			base.AutoScaleBaseSize = new Size(5, 13);
			base.CancelButton = this.BCancel;
			base.ClientSize = new Size(816, 341);
			base.Controls.Add(this.pnlExclusiveUseInfo);
			base.Controls.Add(this.linkCleanSublanguages);
			base.Controls.Add(this.groupLocation);
			base.Controls.Add(this.btnHelp);
			base.Controls.Add(this.lblLanguages);
			base.Controls.Add(this.groupMeta);
			base.Controls.Add(this.groupBoxProperties);
			base.Controls.Add(this.chklstLanguages);
			base.Controls.Add(this.BCancel);
			base.Controls.Add(this.bOK);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.KeyPreview = true;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "TBCreateForm";
			base.ShowInTaskbar = false;
			this.Text = "New term base";
			base.Load += this.TBCreateForm_Load;
			this.groupBoxProperties.ResumeLayout(false);
			this.groupBoxProperties.PerformLayout();
			this.groupMeta.ResumeLayout(false);
			this.groupMeta.PerformLayout();
			this.groupLocation.ResumeLayout(false);
			((ISupportInitialize)this.pbInfo).EndInit();
			this.pnlExclusiveUseInfo.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Runs during base.ShowDialog, after ShowDialog or ShowDialogReadonly has already set
		/// isModifying, tbinfo and the field values.
		/// </summary>
		private void TBCreateForm_Load(object sender, EventArgs e)
		{
			this.updateControlStates();
		}

		/// <summary>
		/// In local mode while editing, this returns before Validate, so the folder, path and name
		/// are left untouched.
		/// </summary>
		private void updateControlStates()
		{
			this.resourceLocationControl.SetIsModifying(this.isModifying);
			if (this.LocalMode)
			{
				if (this.isModifying)
				{
					return;
				}
				// Creating a local term base: the folder dialog starts at the configured term base
				// folder, and the selected folder is created if missing. A failure is reported
				// through the exception handler and setup goes on.
				this.selectPathDialog.InitialFolder = RentaZo.Controls.Application.GlobalSettings.AppPreferences.Instance.TBPath;
				this.labelPath.Visible = (this.textDirectory.Visible = (this.btnSelectPath.Visible = true));
				try
				{
					if (!Directory.Exists(this.selectPathDialog.SelectedPath))
					{
						Directory.CreateDirectory(this.selectPathDialog.SelectedPath);
					}
				}
				catch (Exception innerException)
				{
					string @string = RentaZoResourceManager.Instance.GetString("Termbase.FailedToCreateDirectory.Text");
					RentazoAppException exceptionToNotify = new RentazoAppException(@string, innerException);
					Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(exceptionToNotify, true);
				}
				this.UpdateView();
				string text = this.textName.Text;
				// Makes the suggested name unique by appending 1, 2, … to the first name, e.g. "My
				// term base" becomes "My term base1" and then "My term base2" if that folder also
				// exists. Each name assignment raises TextChanged, and DataChanged rebuilds
				// textDirectory through UpdateView, which is what lets the loop condition change.
				if (Directory.Exists(this.textDirectory.Text))
				{
					for (int i = 1; Directory.Exists(this.textDirectory.Text); i++)
					{
						this.textName.Text = text + i.ToString();
					}
				}
			}
			else
			{
				this.UpdateView();
				this.labelPath.Visible = (this.textDirectory.Visible = (this.btnSelectPath.Visible = false));
			}
			this.Validate();
		}

		protected new string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
			}
		}

		/// <summary>
		/// flag set to true means some rule blocks OK. For a local term base the target folder must
		/// not exist, and a new one may not share a name or folder (case-insensitive) with any
		/// registered local term base. For an existing server term base, the original and new names
		/// are compared with TextsDifferOnlyAtInvalidCharsAtEnd.
		/// </summary>
		private void Validate()
		{
			bool flag = false;
			if (this.LocalMode)
			{
				flag = !this.CheckDirectory(false);
				if (!this.isModifying)
				{
					foreach (TBGlobalInfo tbGlobalInfo in TBFunctions.Registry.GetLocalInfos())
					{
						if (string.Compare(tbGlobalInfo.Name, this.textName.Text, StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(tbGlobalInfo.Directory, this.textDirectory.Text, StringComparison.OrdinalIgnoreCase) == 0)
						{
							flag = true;
							break;
						}
					}
				}
			}
			else if (this.isModifying)
			{
				flag = Bridarix.Utils.TextTools.TextsDifferOnlyAtInvalidCharsAtEnd(this.Info.Name, this.textName.Text);
			}
			// OK needs a non-empty name that passes the invalid-character and reserved-name check
			// after trimming, a folder path in local mode, no blocking flag, and at least two
			// languages. diff corrects the checked count while an ItemCheck event is still
			// pending.
			this.bOK.Enabled = (this.textName.Text.Length > 0 && !Bridarix.Utils.TextTools.HasInvalidCharsOrReservedNames(this.textName.Text.Trim()) && (this.textDirectory.Text.Length > 0 || !this.LocalMode) && !flag && this.chklstLanguages.CheckedIndices.Count + this.diff > 1);
		}

		/// <summary>
		/// Runs whether or not the folder dialog was confirmed. It rebuilds the path, revalidates,
		/// and then uses CheckDirectory(true) to tell the user when the resulting folder is invalid
		/// or already exists.
		/// </summary>
		private void btnSelectPath_Click(object sender, EventArgs e)
		{
			this.selectPathDialog.ShowDialog(this);
			this.UpdateView();
			this.Validate();
			this.CheckDirectory(true);
		}

		/// <summary>
		/// Shared TextChanged handler for the editable text boxes. When creating, the folder path
		/// follows the name. Assigning the stripped text raises TextChanged again whenever
		/// stripping changed it, so this handler then runs once more on the cleaned text.
		/// </summary>
		private void DataChanged(object sender, EventArgs e)
		{
			if (!this.isModifying)
			{
				this.UpdateView();
			}
			this.Validate();
			TextBox textBox = sender as TextBox;
			if (textBox != null)
			{
				textBox.Text = Bridarix.Utils.Utils.HandleControlChars.RemoveControlChars(textBox.Text);
			}
		}

		/// <summary>
		/// allowKey carries the decision made on KeyDown into the following KeyPress, which relies
		/// on WinForms raising KeyDown first.
		/// </summary>
		private void textName_KeyDown(object sender, KeyEventArgs e)
		{
			this.allowKey = FilenameFilter.OnKeyDown(e);
		}

		private void textName_KeyPress(object sender, KeyPressEventArgs e)
		{
			this.allowKey = FilenameFilter.OnKeyPress(this.allowKey, e);
		}

		/// <summary>
		/// The folder is checked again here, with messages, because it may have appeared on disk
		/// since the last Validate. old is cloned before any change so that HandleUpdate receives
		/// the values from before the edit.
		/// </summary>
		private void bOK_Click(object sender, EventArgs e)
		{
			if (!this.CheckDirectory(true))
			{
				return;
			}
			TBGlobalInfo old = this.tbinfo.Clone();
			// flag is true only if every field and the new-term defaults equal the stored values;
			// any difference copies all control values into tbinfo.
			bool flag = this.tbinfo.Name.Equals(this.textName.Text) && this.tbinfo.Directory.Equals(this.textDirectory.Text) && this.tbinfo.ProjectID.Equals(this.textProjectID.Text) && this.tbinfo.ClientID.Equals(this.textClientID.Text) && this.tbinfo.DefaultDomain.Equals(this.textDefaultDomain.Text) && this.tbinfo.DefaultSubject.Equals(this.textDefaultSubject.Text) && this.tbinfo.AuthorInfo.Equals(this.textAuthorInfo.Text) && this.tbinfo.Description.Equals(this.textDescription.Text) && this.tbinfo.ReadOnly.Equals(this.cbReadOnly.Checked) && this.tbinfo.IsModerated.Equals(this.chkModerated.Checked) && this.tbinfo.ModLateDisclosure.Equals(this.chkLateDisclosure.Checked) && this.tbinfo.LanguageNewDefaultOptions.Equals(this.langSett);
			if (!flag)
			{
				this.tbinfo.Name = this.textName.Text;
				this.tbinfo.Directory = this.textDirectory.Text;
				this.tbinfo.ProjectID = this.textProjectID.Text;
				this.tbinfo.ClientID = this.textClientID.Text;
				this.tbinfo.DefaultDomain = this.textDefaultDomain.Text;
				this.tbinfo.DefaultSubject = this.textDefaultSubject.Text;
				this.tbinfo.AuthorInfo = this.textAuthorInfo.Text;
				this.tbinfo.Description = this.textDescription.Text;
				this.tbinfo.ReadOnly = this.cbReadOnly.Checked;
				this.tbinfo.IsModerated = this.chkModerated.Checked;
				this.tbinfo.ModLateDisclosure = this.chkLateDisclosure.Checked;
				this.tbinfo.LanguageNewDefaultOptions = this.langSett;
			}
			StringCollection stringCollection = new StringCollection();
			StringCollection newLanguages = new StringCollection();
			// Item i of the checked list matches supportedLanguages[i], because fillData adds
			// items in that same sorted order. Checked languages are the new set; unchecked
			// languages that the term base currently holds are collected for removal.
			for (int i = 0; i < this.supportedLanguages.Count; i++)
			{
				if (this.chklstLanguages.GetItemChecked(i))
				{
					newLanguages.Add(this.supportedLanguages[i]);
				}
				else if (this.tbinfo.ContainsLanguage(this.supportedLanguages[i]))
				{
					stringCollection.Add(this.supportedLanguages[i]);
				}
			}
			// Counts as unchanged only if the language count is the same and every existing
			// language is in the new set. A fully unchanged dialog closes with OK without calling
			// either callback.
			flag &= (this.tbinfo.Languages.Count == newLanguages.Count & (from x in this.tbinfo.Languages.Cast<string>().ToList<string>()
			select newLanguages.Cast<string>().ToList<string>().Any((string y) => y.Equals(x))).All((bool x) => x));
			if (flag)
			{
				this.DialogResult = DialogResult.OK;
				return;
			}
			this.SortLanguages(ref newLanguages);
			this.SortLanguages(ref stringCollection);
			// Lists the languages about to be removed by display name and asks first. If the user
			// answers No, the dialog stays open, but the field values already copied into tbinfo
			// remain.
			if (stringCollection.Count != 0)
			{
				string text = "";
				foreach (string s in stringCollection)
				{
					text = text + ((text != "") ? "\r\n" : "") + " - " + new Language(s).DisplayName;
				}
				string message = string.Format(RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.ConfirmLanguageRemoval"), text);
				if (MessageBox.Show(this, message, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					return;
				}
			}
			this.tbinfo.Languages.Clear();
			foreach (string language in newLanguages)
			{
				this.tbinfo.Languages.Add(language);
			}
			// tbinfo.Languages is replaced before the callbacks run. A callback that returns false
			// keeps the dialog open without setting DialogResult, and HandleUpdate is skipped when
			// HandleCommit refuses.
			if (this.HandleCommit != null && !this.HandleCommit(this))
			{
				return;
			}
			if (this.HandleUpdate != null && !this.HandleUpdate(this, this.tbinfo, old))
			{
				return;
			}
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Sorts by the localized language name in the current culture, with ties broken by ordinal
		/// comparison of the code, so the order stays stable for codes that have the same display
		/// name.
		/// </summary>
		private void SortLanguages(ref StringCollection languages)
		{
			string[] items = languages.Cast<string>()
				.OrderBy((string l) => RentaZoResourceManager.Instance.GetLanguageString(l), StringComparer.CurrentCulture)
				.ThenBy((string l) => l, StringComparer.Ordinal)
				.ToArray<string>();
			languages.Clear();
			languages.AddRange(items);
		}

		/// <summary>
		/// Local mode only: the path is the selected folder plus the trimmed name, e.g. folder
		/// "C:\TB" and name " Sales " give "C:\TB\Sales". In server mode the path text is left as
		/// it is.
		/// </summary>
		private void UpdateView()
		{
			if (this.LocalMode)
			{
				this.textDirectory.Text = this.selectPathDialog.SelectedPath + "\\" + this.textName.Text.Trim();
				return;
			}
		}

		/// <summary>
		/// Returns whether the target folder is usable, and shows a message box on failure when
		/// throwMsgBox is true. Server term bases and unrenamed local ones always pass.
		/// </summary>
		private bool CheckDirectory(bool throwMsgBox)
		{
			if (!this.LocalMode)
			{
				return true;
			}
			if (this.isModifying && string.Equals(this.textName.Text, this.originalTBName))
			{
				return true;
			}
			string path = string.Empty;
			// When renaming, the target is the current folder's parent joined with the new name,
			// e.g. "D:\TB\Old" renamed to "New" is checked as "D:\TB\New".
			if (this.isModifying)
			{
				path = 
					Path.Combine(Path.GetDirectoryName(this.textDirectory.Text), this.textName.Text);
			}
			else
			{
				path = this.textDirectory.Text;
			}
			if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
			{
				if (throwMsgBox)
				{
					string message = RentaZoResourceManager.Instance.GetString("Termbase.InvalidDirectoryName.Text");
					string @string = RentaZoResourceManager.Instance.GetString("Termbase.InvalidDirectoryName.Caption");
					MessageBox.Show(this, string.Format(message, this.textName.Text), @string, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				return false;
			}
			else
			{
				if (Directory.Exists(path))
				{
					if (throwMsgBox)
					{
						string message = RentaZoResourceManager.Instance.GetString("Termbase.TBAlreadyExists.Text");
						string @string = RentaZoResourceManager.Instance.GetString("Termbase.TBAlreadyExists.Caption");
						MessageBox.Show(this, string.Format(message, this.textName.Text), @string, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Renaming on a server is allowed only when the server reports a version not below 7.0.0.
		/// </summary>
		private bool checkIfRenameIsAllowedOnServer(string url)
		{
			RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(url);
			return !serverVersion.IsPointVersionLessThan(new RentaZoVersion(7, 0, 0));
		}

		/// <summary>
		/// Trimming here raises TextChanged, so DataChanged rebuilds the path and revalidates with
		/// the trimmed name.
		/// </summary>
		private void textName_Leave(object sender, EventArgs e)
		{
			this.textName.Text = this.textName.Text.Trim();
		}

		/// <summary>
		/// ItemCheck fires before the checked state changes, so CheckedIndices still holds the old
		/// count. diff holds the pending change only while Validate runs. Example: one language
		/// checked and the user checks a second gives 1 + 1 = 2, which enables OK.
		/// </summary>
		private void chklstLanguages_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			this.diff = 0;
			if (e.NewValue == CheckState.Checked)
			{
				this.diff++;
			}
			if (e.CurrentValue == CheckState.Checked)
			{
				this.diff--;
			}
			this.Validate();
			this.diff = 0;
		}

		/// <summary>
		/// Setting the text boxes raises DataChanged, and setting chkModerated raises its
		/// CheckedChanged, which recomputes whether late disclosure is enabled. A language is
		/// checked if the term base already has it or if it is in deflanguages.
		/// </summary>
		private void fillData(TBGlobalInfo tbinfo, string[] supportedLanguages, string[] deflanguages, List<LanguageSettings> languageDefaultOptions)
		{
			this.textName.Text = tbinfo.Name;
			this.textDirectory.Text = tbinfo.Directory;
			this.textProjectID.Text = tbinfo.ProjectID;
			this.textClientID.Text = tbinfo.ClientID;
			this.textDefaultDomain.Text = tbinfo.DefaultDomain;
			this.textDefaultSubject.Text = tbinfo.DefaultSubject;
			this.textAuthorInfo.Text = tbinfo.AuthorInfo;
			this.textDescription.Text = tbinfo.Description;
			this.chkModerated.Checked = tbinfo.IsModerated;
			this.chkLateDisclosure.Enabled = (this.chkModerated.Enabled && tbinfo.IsModerated);
			this.chkLateDisclosure.Checked = tbinfo.ModLateDisclosure;
			this.cbReadOnly.Checked = tbinfo.ReadOnly;
			this.supportedLanguages = new StringCollection();
			foreach (string value in supportedLanguages)
			{
				this.supportedLanguages.Add(value);
			}
			this.SortLanguages(ref this.supportedLanguages);
			foreach (string s in this.supportedLanguages)
			{
				this.chklstLanguages.Items.Add(new Language(s).DisplayName, tbinfo.Languages.Contains(s));
				if (deflanguages != null && deflanguages.Contains(s))
				{
					this.chklstLanguages.SetItemChecked(this.chklstLanguages.Items.Count - 1, true);
				}
			}
			this.langSett = languageDefaultOptions;
		}

		/// <summary>
		/// isModifying and tbinfo are set before fillData, because the text assignments in fillData
		/// already run Validate and CheckDirectory. LocalMode is whatever the location control last
		/// reported, or true by default.
		/// </summary>
		public DialogResult ShowDialog(bool isModifyOnly, bool allowModerated, TBGlobalInfo tbinfo, string[] supportedLanguages, string[] deflanguages)
		{
			this.isModifying = isModifyOnly;
			this.originalTBName = tbinfo.Name;
			this.tbinfo = tbinfo;
			this.EntryNumber = tbinfo.NumberOfEntries;
			if (isModifyOnly)
			{
				if (this.LocalMode || this.checkIfRenameIsAllowedOnServer(this.ServerUrl))
				{
					this.textName.Enabled = true;
				}
				else
				{
					this.textName.Enabled = false;
				}
				this.showEntryCounter();
				this.btnSelectPath.Enabled = false;
				this.textAuthorInfo.Enabled = false;
				this.chkModerated.Enabled = false;
				this.chkLateDisclosure.Enabled = false;
				this.textName.Text = tbinfo.Name;
				this.textDirectory.Text = tbinfo.Directory;
				this.Text = RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.Load.Text2");
				// Languages cannot be changed for an FtsIndex resource. Sublanguage cleanup also
				// needs more than two languages.
				this.chklstLanguages.Enabled = (tbinfo.Type != ResourceType.FtsIndex);
				this.linkCleanSublanguages.Enabled = (tbinfo.Type != ResourceType.FtsIndex && tbinfo.Languages.Count > 2);
			}
			else
			{
				this.cbReadOnly.Enabled = false;
				this.chklstLanguages.Enabled = true;
				this.chkModerated.Enabled = allowModerated;
				this.chkLateDisclosure.Enabled = allowModerated;
				this.Text = RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.Load.Text");
				this.linkCleanSublanguages.Visible = false;
			}
			// New-term defaults come from the registered entry whose Guid matches, with the last
			// match winning. If none matches, or the match has no entries, tbinfo's own list is
			// used.
			List<LanguageSettings> languageDefaultOptions = new List<LanguageSettings>();
			foreach (TBGlobalInfo tbGlobalInfo in TBFunctions.Registry.GetAllInfos())
			{
				if (tbGlobalInfo.Guid == tbinfo.Guid)
				{
					languageDefaultOptions = tbGlobalInfo.LanguageNewDefaultOptions;
				}
			}
			this.fillData(tbinfo, supportedLanguages, deflanguages, (languageDefaultOptions.Count == 0) ? tbinfo.LanguageNewDefaultOptions : languageDefaultOptions);
			if (this.isFormReadOnly)
			{
				this.setControlsToReadOnlyAndShowWarning();
			}
			return base.ShowDialog();
		}

		/// <summary>
		/// Recurses through every control and then re-enables only the notice panel and its parts,
		/// Cancel, Help and the location control, which sits inside a group box and is therefore
		/// disabled during the recursion.
		/// </summary>
		private void setControlsToReadOnlyAndShowWarning()
		{
			foreach (Control c in this.Controls)
			{
				this.disableOrSetToReadOnly(c);
			}
			Control[] array = new Control[]
			{
				this.pnlExclusiveUseInfo,
				this.BCancel,
				this.btnHelp,
				this.lblExclusiveInfo1,
				this.lblExclusiveInfo2,
				this.pbInfo,
				this.resourceLocationControl
			};
			foreach (Control control in array)
			{
				control.Enabled = true;
			}
			this.pnlExclusiveUseInfo.Visible = true;
		}

		/// <summary>
		/// Text boxes become read-only rather than disabled, so their text can still be selected.
		/// The language list loses selection, group boxes and panels are entered recursively, and
		/// any other control is disabled as a whole.
		/// </summary>
		private void disableOrSetToReadOnly(Control c)
		{
			TextBox textBox = c as TextBox;
			if (textBox != null)
			{
				textBox.ReadOnly = true;
				return;
			}
			CheckedListBox checkedListBox = c as CheckedListBox;
			if (checkedListBox != null)
			{
				checkedListBox.SelectionMode = SelectionMode.None;
				return;
			}
			if (c is GroupBox || c is Panel)
			{
				foreach (object obj in c.Controls)
				{
					Control c2 = (Control)obj;
					this.disableOrSetToReadOnly(c2);
				}
				return;
			}
			c.Enabled = false;
		}

		/// <summary>
		/// Shows the properties without allowing edits. isModifying is true so that local mode
		/// skips path setup. bOK is disabled after fillData, because the Validate calls made while
		/// filling could have enabled it.
		/// </summary>
		public DialogResult ShowDialogReadonly(TBGlobalInfo tbinfo, string[] supportedLanguages, string[] langs)
		{
			this.isModifying = true;
			this.tbinfo = tbinfo;
			this.EntryNumber = tbinfo.NumberOfEntries;
			this.textName.Enabled = false;
			this.btnSelectPath.Enabled = false;
			this.textAuthorInfo.Enabled = false;
			this.chkModerated.Enabled = false;
			this.chkLateDisclosure.Enabled = false;
			this.showEntryCounter();
			this.Text = RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.Load.Text2");
			this.chkModerated.Enabled = false;
			this.chkLateDisclosure.Enabled = false;
			this.Text = RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.Load.Text");
			this.fillData(tbinfo, supportedLanguages, langs, tbinfo.LanguageNewDefaultOptions);
			this.textAuthorInfo.Enabled = (this.textClientID.Enabled = (this.textDefaultDomain.Enabled = (this.textDefaultSubject.Enabled = (this.textDescription.Enabled = (this.textDirectory.Enabled = (this.textName.Enabled = (this.textProjectID.Enabled = false)))))));
			this.cbReadOnly.Enabled = (this.chklstLanguages.Enabled = false);
			this.bOK.Enabled = false;
			this.linkCleanSublanguages.Enabled = false;
			return base.ShowDialog();
		}

		public bool ReadOnly
		{
			get
			{
				return this.cbReadOnly.Checked;
			}
			set
			{
				this.cbReadOnly.Checked = value;
			}
		}

		/// <summary>
		/// Needs KeyPreview (set in InitializeComponent) so that F1 reaches the form while a child
		/// control has focus.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == Keys.F1)
			{
				this.ShowHelp();
				e.Handled = true;
				return;
			}
			base.OnKeyDown(e);
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			this.ShowHelp();
		}

		/// <summary>
		/// Opens the help page for editing or for creating, depending on isModifying.
		/// </summary>
		protected virtual void ShowHelp()
		{
			if (this.isModifying)
			{
				HelpHelper.ShowHelp("Term-base-properties.html");
				return;
			}
			HelpHelper.ShowHelp("New-term-base.html");
		}

		/// <summary>
		/// Late disclosure is enabled only while the moderation box is both enabled and checked.
		/// </summary>
		private void chkModerated_CheckedChanged(object sender, EventArgs e)
		{
			this.chkLateDisclosure.Enabled = (this.chkModerated.Enabled && this.chkModerated.Checked);
		}

		/// <summary>
		/// Passes the currently checked languages, mapped to codes through supportedLanguages by
		/// index, together with the current defaults. Only an OK result replaces langSett.
		/// </summary>
		private void llNewTermOptions_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			List<Language> list = new List<Language>();
			foreach (object obj in this.chklstLanguages.CheckedIndices)
			{
				int index = (int)obj;
				Language item = new Language(this.supportedLanguages[index]);
				list.Add(item);
			}
			using (NewTermDefaultsForm newTermDefaultsForm = new NewTermDefaultsForm(list, this.langSett))
			{
				if (newTermDefaultsForm.ShowDialog() == DialogResult.OK)
				{
					this.langSett = newTermDefaultsForm.NonDefaultLanguageSettings;
				}
			}
		}

		/// <summary>
		/// Groups the term base's languages by MajorLang. flag stays true only if no group has two
		/// or more members; e.g. three languages with two sharing a MajorLang give one group of
		/// two, so the cleanup form opens.
		/// </summary>
		private void linkCleanSublanguages_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			bool flag = true;
			Dictionary<string, List<Language>> dictionary = new Dictionary<string, List<Language>>();
			foreach (string text in this.tbinfo.Languages)
			{
				Language language = new Language(text);
				if (!dictionary.ContainsKey(language.MajorLang))
				{
					dictionary.Add(language.MajorLang, new List<Language>());
				}
				dictionary[language.MajorLang].Add(language);
				if (dictionary[language.MajorLang].Count >= 2)
				{
					flag = false;
				}
			}
			if (flag)
			{
				MessageBox.Show(RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.Cleanup.NothingToRemove"));
				return;
			}
			using (TBSublanguagesCleanupForm tbsublanguagesCleanupForm = new TBSublanguagesCleanupForm(dictionary))
			{
				if (tbsublanguagesCleanupForm.ShowDialog() == DialogResult.OK)
				{
					string @string = RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.Cleanup.ConfirmCaption");
					string text2 = string.Format(RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.Cleanup.ConfirmText"), tbsublanguagesCleanupForm.LangToDelete.DisplayName, tbsublanguagesCleanupForm.LangToMergeInto.DisplayName);
					if (MessageBox.Show(this, text2, @string, MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						// After the confirmed merge, the removed code leaves tbinfo.Languages and
						// its item is unchecked, which raises ItemCheck and revalidates. The link
						// stays enabled only while more than two languages remain.
						string langCode = tbsublanguagesCleanupForm.LangToDelete.LangCode;
						string langCode2 = tbsublanguagesCleanupForm.LangToMergeInto.LangCode;
						TBSublanguageCleanupJob tbsublanguageCleanupJob = new TBSublanguageCleanupJob(langCode, langCode2, this.tbinfo);
						tbsublanguageCleanupJob.CleanUp(this);
						this.tbinfo.Languages.Remove(langCode);
						int index = this.supportedLanguages.IndexOf(langCode);
						this.chklstLanguages.SetItemChecked(index, false);
						this.linkCleanSublanguages.Enabled = (this.tbinfo.Languages.Count > 2);
					}
				}
			}
		}

		/// <summary>
		/// In local mode the path row is visible where the counter sits, so the counter is moved
		/// down one row.
		/// </summary>
		private void showEntryCounter()
		{
			this.labelEntries.Visible = true;
			this.textEntryNumber.Visible = true;
			if (this.LocalMode)
			{
				this.moveEntryCounter(false);
			}
		}

		/// <summary>
		/// Moves the counter by one row spacing and grows the layout by one label height. With the
		/// designer values this is 44 − 20 = 24 pixels down (label at y 68) and 20 pixels added to
		/// the form and properties group, with groupMeta moving from y 143 to 163. Passing true
		/// reverses the move.
		/// </summary>
		private void moveEntryCounter(bool isMoveUp)
		{
			int num = (this.labelPath.Location.Y - this.label1.Location.Y) * (isMoveUp ? -1 : 1);
			this.labelEntries.Location = new Point(this.labelEntries.Location.X, this.labelEntries.Location.Y + num);
			this.textEntryNumber.Location = new Point(this.textEntryNumber.Location.X, this.textEntryNumber.Location.Y + num);
			int num2 = this.labelEntries.Height * (isMoveUp ? -1 : 1);
			base.Height += num2;
			this.groupBoxProperties.Height += num2;
			this.groupMeta.Location = new Point(this.groupMeta.Location.X, this.groupMeta.Location.Y + num2);
		}

		private Button bOK;

		private Button BCancel;

		private Label label1;

		private Label labelPath;

		private Label label3;

		private Label label4;

		private Button btnSelectPath;

		private TextBox textName;

		private TextBox textDefaultDomain;

		private TextBox textDefaultSubject;

		private Label label5;

		private Label label6;

		private TextBox textDescription;

		private TextBox textAuthorInfo;

		private TextBox textClientID;

		private Label label7;

		private Label label8;

		private TextBox textProjectID;

		private TextBox textDirectory;

		private CheckedListBox chklstLanguages;

		private OpenFolderDialog selectPathDialog;

		private Container components;

		/// <summary>
		/// Term base being created or edited. It is changed in place on OK, and the location
		/// handler keeps its type and URL in step with the chosen location.
		/// </summary>
		private TBGlobalInfo tbinfo;

		/// <summary>
		/// Sorted language codes; index i matches item i of chklstLanguages.
		/// </summary>
		private StringCollection supportedLanguages;

		private bool isModifying;

		private CheckBox cbReadOnly;

		private GroupBox groupBoxProperties;

		private GroupBox groupMeta;

		private Label lblLanguages;

		/// <summary>
		/// Pending change to the checked-language count, non-zero only inside
		/// chklstLanguages_ItemCheck.
		/// </summary>
		private int diff;

		private Button btnHelp;

		private CheckBox chkLateDisclosure;

		private CheckBox chkModerated;

		private GroupBox groupLocation;

		private ResourceLocationControl resourceLocationControl;

		/// <summary>
		/// Optional callback run on OK after tbinfo is updated; returning false keeps the dialog
		/// open.
		/// </summary>
		public TBCreateForm.CommitDelegate HandleCommit;

		/// <summary>
		/// Optional callback run after HandleCommit, given the updated info and the clone taken
		/// before the changes; returning false keeps the dialog open.
		/// </summary>
		public TBCreateForm.CommitDelegateForUpdate HandleUpdate;

		private LinkLabelEx llNewTermOptions;

		/// <summary>
		/// True while the location control's own change event is being handled, so the LocalMode
		/// setter leaves that control's selectability alone.
		/// </summary>
		private bool blockChangeLocationControlState;

		private LinkLabelEx linkCleanSublanguages;

		private Label labelEntries;

		private TextBox textEntryNumber;

		private Label lblExclusiveInfo1;

		private DPIAwarePictureBox pbInfo;

		private Panel pnlExclusiveUseInfo;

		/// <summary>
		/// New-term default settings for each language, replaced by fillData and by the defaults
		/// dialog, and written into tbinfo on OK.
		/// </summary>
		private List<LanguageSettings> langSett;

		private Label lblExclusiveInfo2;

		private bool isFormReadOnly;

		private bool showBefore;

		private bool allowKey;

		private bool localMode = true;

		/// <summary>
		/// Name at the time ShowDialog was called; CheckDirectory skips the folder checks while the
		/// name still equals it during editing.
		/// </summary>
		private string originalTBName = string.Empty;

		public delegate bool CommitDelegate(TBCreateForm dlg);

		public delegate bool CommitDelegateForUpdate(TBCreateForm dlg, TBGlobalInfo updateabelGlobalInto, TBGlobalInfo originalTbInfo);
	}
}
