using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	public class EntryMergeForm : Form
	{
		private DuplicatedTBEntryWrapper duplicatedEntry;

		private RentaZo.Termbase.Common.TBEntry previewEntry;

		private IContainer components;

		private EditTBEntryControl editTBEntryControl1;

		private GroupBox gbMergeOptions;

		private Panel panel3;

		private RadioButton rbConcatenate;

		private RadioButton rbKeepMetadata;

		private Label lblTextMetadata;

		private Panel panel2;

		private RadioButton rbUseCurrentUser;

		private RadioButton rbKeepLastUser;

		private Label lblLastModifyingUser;

		private Button btnHelp;

		private Button btnCancel;

		private Button btnOK;

		private CheckBox cbRememberSettings;

		private HorizontalLine horizontalLine1;

		public RentaZo.Termbase.Common.TBEntry MergedEntry => this.editTBEntryControl1.Entry;

		public bool RememberLastSettings { get; set; }

		public bool KeepLastUser { get; set; }

		public bool KeepMetadata { get; set; }

		private EntryMergeForm()
		{
			this.InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		internal static EntryMergeForm CreateEntryMergeForm(RentaZo.Termbase.Common.TBEntry entryPreview, DuplicatedTBEntryWrapper entryWrapper, RentaZo.Common.LanguagePair languagePair, bool keepLastModifyingInfo, bool keepMetadata)
		{
			EntryMergeForm entryMergeForm = new EntryMergeForm();
			entryMergeForm.duplicatedEntry = entryWrapper;
			if (entryMergeForm.editTBEntryControl1 == null)
			{
				entryMergeForm.editTBEntryControl1 = new EditTBEntryControl();
			}
			entryMergeForm.editTBEntryControl1.Entry = entryPreview;
			entryMergeForm.editTBEntryControl1.SourceLanguage = languagePair.Source.LangCode;
			entryMergeForm.editTBEntryControl1.TargetLanguage = languagePair.Target.LangCode;
			entryMergeForm.editTBEntryControl1.Edit = true;
			entryMergeForm.editTBEntryControl1.ResizeMode = ResizeModes.FullResize;
			entryMergeForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			entryMergeForm.rbKeepLastUser.Checked = keepLastModifyingInfo;
			entryMergeForm.rbKeepMetadata.Checked = keepMetadata;
			entryMergeForm.rbUseCurrentUser.Checked = !entryMergeForm.rbKeepLastUser.Checked;
			entryMergeForm.rbConcatenate.Checked = !entryMergeForm.rbKeepMetadata.Checked;
			entryMergeForm.previewEntry = entryPreview.Clone();
			return entryMergeForm;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			base.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("tb_direct_edit.html");
		}

		private void rbKeepMetadata_CheckedChanged(object sender, EventArgs e)
		{
			this.KeepMetadata = this.rbKeepMetadata.Checked;
			if (this.KeepMetadata)
			{
				this.MergedEntry.Domain = ((this.duplicatedEntry.Group.MasterEntry == null) ? this.duplicatedEntry.Entry.Domain : this.duplicatedEntry.Group.MasterEntry.Entry.Domain);
				this.MergedEntry.Subject = ((this.duplicatedEntry.Group.MasterEntry == null) ? this.duplicatedEntry.Entry.Subject : this.duplicatedEntry.Group.MasterEntry.Entry.Subject);
				this.MergedEntry.ClientID = ((this.duplicatedEntry.Group.MasterEntry == null) ? this.duplicatedEntry.Entry.ClientID : this.duplicatedEntry.Group.MasterEntry.Entry.ClientID);
				this.MergedEntry.ProjectID = ((this.duplicatedEntry.Group.MasterEntry == null) ? this.duplicatedEntry.Entry.ProjectID : this.duplicatedEntry.Group.MasterEntry.Entry.ProjectID);
				this.MergedEntry.Note = ((this.duplicatedEntry.Group.MasterEntry == null) ? this.duplicatedEntry.Entry.Note : this.duplicatedEntry.Group.MasterEntry.Entry.Note);
				this.editTBEntryControl1.Entry = this.MergedEntry;
			}
			else
			{
				this.MergedEntry.Domain = this.previewEntry.Domain;
				this.MergedEntry.Subject = this.previewEntry.Subject;
				this.MergedEntry.ClientID = this.previewEntry.ClientID;
				this.MergedEntry.ProjectID = this.previewEntry.ProjectID;
				this.MergedEntry.Note = this.previewEntry.Note;
				this.editTBEntryControl1.Entry = this.MergedEntry;
			}
		}

		private void rbKeepLastUser_CheckedChanged(object sender, EventArgs e)
		{
			this.KeepLastUser = this.rbKeepLastUser.Checked;
			if (this.KeepLastUser)
			{
				this.MergedEntry.Modifier = ((this.duplicatedEntry.Group.MasterEntry == null) ? this.duplicatedEntry.Entry.Modifier : this.duplicatedEntry.Group.MasterEntry.Entry.Modifier);
				this.MergedEntry.LastModified = ((this.duplicatedEntry.Group.MasterEntry == null) ? this.duplicatedEntry.Entry.LastModified : this.duplicatedEntry.Group.MasterEntry.Entry.LastModified);
				this.editTBEntryControl1.Entry = this.MergedEntry;
			}
			else
			{
				this.MergedEntry.Modifier = this.previewEntry.Modifier;
				this.MergedEntry.LastModified = this.previewEntry.LastModified;
				this.editTBEntryControl1.Entry = this.MergedEntry;
			}
		}

		private void cbRememberSettings_CheckedChanged(object sender, EventArgs e)
		{
			this.RememberLastSettings = this.cbRememberSettings.Checked;
		}

		private void EntryMergeForm_Resize(object sender, EventArgs e)
		{
			this.gbMergeOptions.Left = (base.Width - this.gbMergeOptions.Width) / 2;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				IContainer container = this.components;
				if (container != null)
				{
					container.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.editTBEntryControl1 = new EditTBEntryControl();
			this.gbMergeOptions = new System.Windows.Forms.GroupBox();
			this.cbRememberSettings = new System.Windows.Forms.CheckBox();
			this.horizontalLine1 = new HorizontalLine();
			this.panel3 = new System.Windows.Forms.Panel();
			this.rbConcatenate = new System.Windows.Forms.RadioButton();
			this.rbKeepMetadata = new System.Windows.Forms.RadioButton();
			this.lblTextMetadata = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.rbUseCurrentUser = new System.Windows.Forms.RadioButton();
			this.rbKeepLastUser = new System.Windows.Forms.RadioButton();
			this.lblLastModifyingUser = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.gbMergeOptions.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			base.SuspendLayout();
			this.editTBEntryControl1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.editTBEntryControl1.DisplayImages = false;
			this.editTBEntryControl1.EntryChanged = false;
			this.editTBEntryControl1.LangSetts = null;
			this.editTBEntryControl1.Location = new System.Drawing.Point(2, 3);
			this.editTBEntryControl1.Name = "editTBEntryControl1";
			this.editTBEntryControl1.ResizeMode = ResizeModes.NoResize;
			this.editTBEntryControl1.Size = new System.Drawing.Size(594, 399);
			this.editTBEntryControl1.TabIndex = 0;
			this.editTBEntryControl1.ViewSize = EditTBEntryControl.ViewSizeType.Large;
			this.gbMergeOptions.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.gbMergeOptions.Controls.Add(this.cbRememberSettings);
			this.gbMergeOptions.Controls.Add(this.horizontalLine1);
			this.gbMergeOptions.Controls.Add(this.panel3);
			this.gbMergeOptions.Controls.Add(this.panel2);
			this.gbMergeOptions.Location = new System.Drawing.Point(5, 405);
			this.gbMergeOptions.Name = "gbMergeOptions";
			this.gbMergeOptions.Size = new System.Drawing.Size(583, 138);
			this.gbMergeOptions.TabIndex = 1;
			this.gbMergeOptions.TabStop = false;
			this.gbMergeOptions.Text = "Merge options";
			this.cbRememberSettings.Location = new System.Drawing.Point(19, 108);
			this.cbRememberSettings.Name = "cbRememberSettings";
			this.cbRememberSettings.Size = new System.Drawing.Size(564, 24);
			this.cbRememberSettings.TabIndex = 25;
			this.cbRememberSettings.Text = "Remember these settings for the next merge";
			this.cbRememberSettings.UseVisualStyleBackColor = true;
			this.cbRememberSettings.CheckedChanged += new System.EventHandler(cbRememberSettings_CheckedChanged);
			this.horizontalLine1.Location = new System.Drawing.Point(6, 106);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(570, 10);
			this.horizontalLine1.TabIndex = 26;
			this.panel3.Controls.Add(this.rbConcatenate);
			this.panel3.Controls.Add(this.rbKeepMetadata);
			this.panel3.Controls.Add(this.lblTextMetadata);
			this.panel3.Location = new System.Drawing.Point(16, 61);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(560, 40);
			this.panel3.TabIndex = 24;
			this.rbConcatenate.Location = new System.Drawing.Point(232, 20);
			this.rbConcatenate.Name = "rbConcatenate";
			this.rbConcatenate.Size = new System.Drawing.Size(266, 20);
			this.rbConcatenate.TabIndex = 21;
			this.rbConcatenate.TabStop = true;
			this.rbConcatenate.Text = "Concatenate using commas";
			this.rbConcatenate.UseVisualStyleBackColor = true;
			this.rbKeepMetadata.Location = new System.Drawing.Point(12, 20);
			this.rbKeepMetadata.Name = "rbKeepMetadata";
			this.rbKeepMetadata.Size = new System.Drawing.Size(216, 20);
			this.rbKeepMetadata.TabIndex = 20;
			this.rbKeepMetadata.Text = "Keep from main entry";
			this.rbKeepMetadata.UseVisualStyleBackColor = true;
			this.rbKeepMetadata.CheckedChanged += new System.EventHandler(rbKeepMetadata_CheckedChanged);
			this.lblTextMetadata.Location = new System.Drawing.Point(0, 4);
			this.lblTextMetadata.Name = "lblTextMetadata";
			this.lblTextMetadata.Size = new System.Drawing.Size(506, 16);
			this.lblTextMetadata.TabIndex = 19;
			this.lblTextMetadata.Text = "Text metadata values for merged entries:";
			this.panel2.Controls.Add(this.rbUseCurrentUser);
			this.panel2.Controls.Add(this.rbKeepLastUser);
			this.panel2.Controls.Add(this.lblLastModifyingUser);
			this.panel2.Location = new System.Drawing.Point(16, 21);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(560, 40);
			this.panel2.TabIndex = 23;
			this.rbUseCurrentUser.Location = new System.Drawing.Point(232, 20);
			this.rbUseCurrentUser.Name = "rbUseCurrentUser";
			this.rbUseCurrentUser.Size = new System.Drawing.Size(266, 20);
			this.rbUseCurrentUser.TabIndex = 18;
			this.rbUseCurrentUser.TabStop = true;
			this.rbUseCurrentUser.Text = "Use current user/date";
			this.rbUseCurrentUser.UseVisualStyleBackColor = true;
			this.rbKeepLastUser.Location = new System.Drawing.Point(12, 20);
			this.rbKeepLastUser.Name = "rbKeepLastUser";
			this.rbKeepLastUser.Size = new System.Drawing.Size(216, 20);
			this.rbKeepLastUser.TabIndex = 17;
			this.rbKeepLastUser.Text = "Keep from main entry";
			this.rbKeepLastUser.UseVisualStyleBackColor = true;
			this.rbKeepLastUser.CheckedChanged += new System.EventHandler(rbKeepLastUser_CheckedChanged);
			this.lblLastModifyingUser.Location = new System.Drawing.Point(0, 4);
			this.lblLastModifyingUser.Name = "lblLastModifyingUser";
			this.lblLastModifyingUser.Size = new System.Drawing.Size(506, 16);
			this.lblLastModifyingUser.TabIndex = 16;
			this.lblLastModifyingUser.Text = "Last modifying user/date for merged entries:";
			this.btnHelp.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnHelp.Location = new System.Drawing.Point(514, 549);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(76, 23);
			this.btnHelp.TabIndex = 14;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(btnHelp_Click);
			this.btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(436, 549);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(76, 23);
			this.btnCancel.TabIndex = 13;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(btnCancel_Click);
			this.btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(356, 549);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(76, 23);
			this.btnOK.TabIndex = 12;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(btnOK_Click);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(593, 576);
			base.Controls.Add(this.btnHelp);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.gbMergeOptions);
			base.Controls.Add(this.editTBEntryControl1);
			base.MaximizeBox = false;
			base.MaximumSize = new System.Drawing.Size(900, 700);
			base.MinimizeBox = false;
			base.MinimumSize = new System.Drawing.Size(609, 614);
			base.Name = "EntryMergeForm";
			base.ShowIcon = false;
			this.Text = "Merging term base entires";
			this.gbMergeOptions.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
