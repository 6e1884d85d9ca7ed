/*
 * Lets a user view and edit the server's resource audit log settings, and run one-off export and
 * delete jobs against that log. onInit fetches the settings through the remoting proxy and copies
 * each one into a control. Edits to any settings control call setChanged, and onChanged turns on
 * the Save button. Save calls the base Apply, and onApply rebuilds a settings object from the
 * controls and sends it back. The export and delete buttons convert their picker values to UTC and
 * run client jobs behind a progress form owned by the parent form.
 */
using RentaZo.Common;
using Bridarix.Utils.GUI;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.ServerR;
using RentaZo.Networking.Common.ServerConfig.ResourceAuditLog;
using RentaZo.Networking.Common.Model;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Utils.Gui;

namespace RentaZo.Networking.Client.ResourceAuditLog
{
	/// <summary>
	/// Holds no state of its own beyond its controls; the server URL comes from the base page.
	/// </summary>
	public class ResourceAuditLogConfigPage : SAConfigPageBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckBox cbAuditLogEnabled;
		private System.Windows.Forms.CheckBox cbEntryDeletion;
		private System.Windows.Forms.CheckBox cbExport;
		private System.Windows.Forms.CheckBox cbImport;
		private System.Windows.Forms.CheckBox cbCreation;
		private System.Windows.Forms.CheckBox cbDeletion;
		private System.Windows.Forms.CheckBox cbRenaming;
		private System.Windows.Forms.CheckBox cbModificationPerm;
		private System.Windows.Forms.GroupBox gbSettings;
		private System.Windows.Forms.GroupBox gbExport;
		private System.Windows.Forms.DateTimePicker dtpEmailTime;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.Label lblEmailTime;
		private System.Windows.Forms.CheckBox cbDeleteRecords;
		private System.Windows.Forms.CheckBox cbEmailNotification;
		private System.Windows.Forms.GroupBox gbDelete;
		private System.Windows.Forms.Label lblExportToCSV;
		private System.Windows.Forms.NumericUpDown numDeleteRecords;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnExport;
		private System.Windows.Forms.DateTimePicker dtpDeleteRecordsBefore;
		private System.Windows.Forms.Label lblDeleteRecoredsBefore;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.DateTimePicker dtpExportFrom;
		private System.Windows.Forms.DateTimePicker dtpExportUntil;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.DateTimePicker dtpDeleteTime;
		private System.Windows.Forms.Label lblDeleteTime;
		private System.Windows.Forms.Label lblDeleteDay;
		private System.Windows.Forms.CheckBox cbModificationProp;

		#region Server Configuration

		/// <summary>
		/// Proxy for communication with the server configuration manager server object.
		/// </summary>
		private IServerConfigResourceAuditLogManager ServerConfigManager
		{
			// Each read calls the factory again with the current ServerURL, so onInit and onApply
			// each get their proxy at call time instead of reusing a stored one.
			get { return RemotingObjectFactory.GetServerResourceAuditLogManager(ServerURL); }
		}

		#endregion

		public ResourceAuditLogConfigPage()
		{
			// The controls must exist before the localizer replaces their texts in the next
			// statement.
			InitializeComponent();

			((ControlLocalizerBase)ControlLocalizer.Instance).SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Besides marking the page changed, this turns the dependent options on or off to match
		/// the master checkbox.
		/// </summary>
		private void cbAuditLogEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			enableConfigSettings(cbAuditLogEnabled.Checked);
			setChanged();
		}

		/// <summary>
		/// Covers the event checkboxes, the e-mail options and the automatic purge inputs; the
		/// master checkbox, Save, and the export and delete groups keep their state.
		/// </summary>
		private void enableConfigSettings(bool enabled)
		{
			cbEntryDeletion.Enabled = enabled;
			cbExport.Enabled = enabled;
			cbImport.Enabled = enabled;
			cbModificationPerm.Enabled = enabled;
			cbCreation.Enabled = enabled;
			cbDeletion.Enabled = enabled;
			cbRenaming.Enabled = enabled;
			cbModificationProp.Enabled = enabled;

			cbEmailNotification.Enabled = enabled;
			lblEmailTime.Enabled = enabled;
			dtpEmailTime.Enabled = enabled;
			txtEmail.Enabled = enabled;
			lblEmail.Enabled = enabled;

			cbDeleteRecords.Enabled = enabled;
			numDeleteRecords.Enabled = enabled;
			dtpDeleteTime.Enabled = enabled;
		}

		protected override bool onInit()
		{
			ResourceAuditLogSettings settings = ServerConfigManager.GetResourceAuditLogSettings();

			//set format from culture of current user
			string datePattern = global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
			// Pickers show dates in the user's culture, for example "M/d/yyyy h:mm tt" under
			// en-US.
			string timePattern = global::System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
			string dateTimeFormat = string.Format("{0} {1}", datePattern, timePattern);

			dtpDeleteRecordsBefore.CustomFormat = dateTimeFormat;
			dtpExportFrom.CustomFormat = dateTimeFormat;
			dtpExportUntil.CustomFormat = dateTimeFormat;
			// Time-only pickers get just the time pattern, replacing the "HH:mm" set in the
			// designer.
			dtpEmailTime.CustomFormat = timePattern;
			dtpDeleteTime.CustomFormat = timePattern;

			//60 days ago
			dtpDeleteRecordsBefore.Value = (DateTime.Now - TimeSpan.FromDays(60)).Date;
			//30 days ago
			dtpExportFrom.Value = (DateTime.Now - TimeSpan.FromDays(30)).Date;

			//set config options
			cbDeleteRecords.Checked = settings.AutomaticPurgeEnabled;
			// The control accepts only 1 to 31, so a stored day outside that range throws
			// ArgumentOutOfRangeException here.
			numDeleteRecords.Value = settings.AutomaticPurgeScheduledDay;
			// The stored TimeSpan is added to today's midnight so the picker can show it; 02:30
			// becomes today at 02:30, and onApply reads back only the time part.
			dtpDeleteTime.Value = DateTime.Now.Date + settings.AutomaticPurgeScheduledAtTime;

			cbEmailNotification.Checked = settings.EmailLogOfLastDayEnabled;
			dtpEmailTime.Value = DateTime.Now.Date + settings.EmailLogOfLastDayAtTime;
			txtEmail.Text = settings.EmailLogOfLastDayEmailRecipients;

			// Setting checked states raises their change handlers only when the state actually
			// differs from the current one.
			cbAuditLogEnabled.Checked = settings.AuditLogEnabled;
			cbEntryDeletion.Checked = settings.LogEvent_TMEntryDelete;
			cbCreation.Checked = settings.LogEvent_TMCreate;
			cbDeletion.Checked = settings.LogEvent_TMDelete;
			cbExport.Checked = settings.LogEvent_TMExport;
			cbImport.Checked = settings.LogEvent_TMImport;
			cbRenaming.Checked = settings.LogEvent_TMRename;
			cbModificationPerm.Checked = settings.LogEvent_TMModifyPermissions;
			cbModificationProp.Checked = settings.LogEvent_TMModifyProperties;

			// Needed because the box starts unchecked; when the stored value is also false, no
			// CheckedChanged fires and the dependent controls would stay enabled.
			enableConfigSettings(settings.AuditLogEnabled);

			return true;
		}

		/// <summary>
		/// btnSave starts disabled in the designer and is enabled only from here.
		/// </summary>
		protected override void onChanged()
		{
			btnSave.Enabled = true;
		}

		/// <summary>
		/// Builds a new settings object rather than editing the loaded one, so every field sent
		/// comes from the controls.
		/// </summary>
		protected override bool onApply()
		{
			ResourceAuditLogSettings configSettings = new ResourceAuditLogSettings();

			configSettings.AutomaticPurgeEnabled = cbDeleteRecords.Checked;
			// The control's 1 to 31 range makes this decimal-to-int conversion lossless.
			configSettings.AutomaticPurgeScheduledDay = Convert.ToInt32(numDeleteRecords.Value);
			configSettings.AutomaticPurgeScheduledAtTime = dtpDeleteTime.Value.TimeOfDay;

			configSettings.EmailLogOfLastDayEnabled = cbEmailNotification.Checked;
			configSettings.EmailLogOfLastDayAtTime = dtpEmailTime.Value.TimeOfDay;
			configSettings.EmailLogOfLastDayEmailRecipients = txtEmail.Text;

			configSettings.AuditLogEnabled = cbAuditLogEnabled.Checked;
			configSettings.LogEvent_TMEntryDelete = cbEntryDeletion.Checked;
			configSettings.LogEvent_TMCreate = cbCreation.Checked;
			configSettings.LogEvent_TMDelete = cbDeletion.Checked;
			configSettings.LogEvent_TMExport = cbExport.Checked;
			configSettings.LogEvent_TMImport = cbImport.Checked;
			configSettings.LogEvent_TMRename = cbRenaming.Checked;
			configSettings.LogEvent_TMModifyPermissions = cbModificationPerm.Checked;
			configSettings.LogEvent_TMModifyProperties = cbModificationProp.Checked;

			ServerConfigManager.SetResourceAuditLogSettings(configSettings);

			return true;
		}

		/// <summary>
		/// Shared by every settings control except the master checkbox, which has its own handler.
		/// </summary>
		private void settingsChanged(object sender, System.EventArgs e)
		{
			setChanged();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			Apply();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// The picker holds local time; converting sends the server a UTC cut-off, for example
			// local midnight 60 days ago.
			DateTime deleteFrom = dtpDeleteRecordsBefore.Value.ToUniversalTime();

			ResourceAuditLogDeleteRequest request = new ResourceAuditLogDeleteRequest()
			{
				DeleteRecordsBeforeDate = deleteFrom
			};

			ClientJobExecuter.ExecuteWithProgressForm(new DeleteResourceAuditLogClientJob(ServerURL, request), this.ParentForm, false, false);
		}

		/// <summary>
		/// Cancelling the dialog returns before any request is built.
		/// </summary>
		private void btnExport_Click(object sender, System.EventArgs e)
		{
			using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
			{
				saveFileDialog.AddExtension = true;
				saveFileDialog.DefaultExt = "csv";
				// A file filter needs a "description|pattern" pair, so the localized description
				// is joined to the pattern here.
				saveFileDialog.Filter = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.ResourceAuditLog.Export.FileFilter") + "|*.csv";
				saveFileDialog.OverwritePrompt = true;

				if (saveFileDialog.ShowDialog(this.ParentForm) != System.Windows.Forms.DialogResult.OK)
					return;

				DateTime exportFrom = dtpExportFrom.Value.ToUniversalTime();
				// onInit never sets this picker, so it keeps the time at which the control was
				// created.
				DateTime exportUntil = dtpExportUntil.Value.ToUniversalTime();

				ResourceAuditLogExportRequest request = new ResourceAuditLogExportRequest()
				{
					StartDate = exportFrom,
					EndDate = exportUntil
				};

				ClientJobExecuter.ExecuteWithProgressForm(new ExportResourceAuditLogClientJob(ServerURL, saveFileDialog.FileName, request), this.ParentForm, false, false);
			}
		}

		/// <summary>
		/// Disposes the designer container along with the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Stacks the Configuration, Export and Delete groups and wires the change handlers; the
		/// export and delete pickers use Custom format with no pattern until onInit supplies one.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbAuditLogEnabled = new System.Windows.Forms.CheckBox();
			this.cbEntryDeletion = new System.Windows.Forms.CheckBox();
			this.cbExport = new System.Windows.Forms.CheckBox();
			this.cbImport = new System.Windows.Forms.CheckBox();
			this.cbCreation = new System.Windows.Forms.CheckBox();
			this.cbDeletion = new System.Windows.Forms.CheckBox();
			this.cbRenaming = new System.Windows.Forms.CheckBox();
			this.cbModificationPerm = new System.Windows.Forms.CheckBox();
			this.gbSettings = new System.Windows.Forms.GroupBox();
			this.cbModificationProp = new System.Windows.Forms.CheckBox();
			this.dtpDeleteTime = new System.Windows.Forms.DateTimePicker();
			this.lblDeleteTime = new System.Windows.Forms.Label();
			this.lblDeleteDay = new System.Windows.Forms.Label();
			this.numDeleteRecords = new System.Windows.Forms.NumericUpDown();
			this.cbDeleteRecords = new System.Windows.Forms.CheckBox();
			this.btnSave = new System.Windows.Forms.Button();
			this.dtpEmailTime = new System.Windows.Forms.DateTimePicker();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblEmail = new System.Windows.Forms.Label();
			this.lblEmailTime = new System.Windows.Forms.Label();
			this.cbEmailNotification = new System.Windows.Forms.CheckBox();
			this.gbExport = new System.Windows.Forms.GroupBox();
			this.lblExportToCSV = new System.Windows.Forms.Label();
			this.btnExport = new System.Windows.Forms.Button();
			this.dtpExportUntil = new System.Windows.Forms.DateTimePicker();
			this.dtpExportFrom = new System.Windows.Forms.DateTimePicker();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.gbDelete = new System.Windows.Forms.GroupBox();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.lblDeleteRecoredsBefore = new System.Windows.Forms.Label();
			this.dtpDeleteRecordsBefore = new System.Windows.Forms.DateTimePicker();
			this.btnDelete = new System.Windows.Forms.Button();
			this.gbSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numDeleteRecords)).BeginInit();
			this.gbExport.SuspendLayout();
			this.gbDelete.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbAuditLogEnabled
			// 
			this.cbAuditLogEnabled.AutoSize = true;
			this.cbAuditLogEnabled.Location = new System.Drawing.Point(8, 20);
			this.cbAuditLogEnabled.Name = "cbAuditLogEnabled";
			this.cbAuditLogEnabled.Size = new System.Drawing.Size(213, 17);
			this.cbAuditLogEnabled.TabIndex = 0;
			this.cbAuditLogEnabled.Text = "Create &audit log for translation memories";
			this.cbAuditLogEnabled.UseVisualStyleBackColor = true;
			this.cbAuditLogEnabled.CheckedChanged += new System.EventHandler(this.cbAuditLogEnabled_CheckedChanged);
			// 
			// cbEntryDeletion
			// 
			this.cbEntryDeletion.AutoSize = true;
			this.cbEntryDeletion.Location = new System.Drawing.Point(20, 44);
			this.cbEntryDeletion.Name = "cbEntryDeletion";
			this.cbEntryDeletion.Size = new System.Drawing.Size(108, 17);
			this.cbEntryDeletion.TabIndex = 1;
			this.cbEntryDeletion.Text = "&TM entry deletion";
			this.cbEntryDeletion.UseVisualStyleBackColor = true;
			this.cbEntryDeletion.CheckedChanged += new System.EventHandler(this.settingsChanged);
			// 
			// cbExport
			// 
			this.cbExport.AutoSize = true;
			this.cbExport.Location = new System.Drawing.Point(20, 66);
			this.cbExport.Name = "cbExport";
			this.cbExport.Size = new System.Drawing.Size(56, 17);
			this.cbExport.TabIndex = 3;
			this.cbExport.Text = "E&xport";
			this.cbExport.UseVisualStyleBackColor = true;
			this.cbExport.CheckedChanged += new System.EventHandler(this.settingsChanged);
			// 
			// cbImport
			// 
			this.cbImport.AutoSize = true;
			this.cbImport.Location = new System.Drawing.Point(20, 88);
			this.cbImport.Name = "cbImport";
			this.cbImport.Size = new System.Drawing.Size(55, 17);
			this.cbImport.TabIndex = 5;
			this.cbImport.Text = "&Import";
			this.cbImport.UseVisualStyleBackColor = true;
			this.cbImport.CheckedChanged += new System.EventHandler(this.settingsChanged);
			// 
			// cbCreation
			// 
			this.cbCreation.AutoSize = true;
			this.cbCreation.Location = new System.Drawing.Point(265, 44);
			this.cbCreation.Name = "cbCreation";
			this.cbCreation.Size = new System.Drawing.Size(65, 17);
			this.cbCreation.TabIndex = 2;
			this.cbCreation.Text = "&Creation";
			this.cbCreation.UseVisualStyleBackColor = true;
			this.cbCreation.CheckedChanged += new System.EventHandler(this.settingsChanged);
			// 
			// cbDeletion
			// 
			this.cbDeletion.AutoSize = true;
			this.cbDeletion.Location = new System.Drawing.Point(265, 66);
			this.cbDeletion.Name = "cbDeletion";
			this.cbDeletion.Size = new System.Drawing.Size(65, 17);
			this.cbDeletion.TabIndex = 4;
			this.cbDeletion.Text = "&Deletion";
			this.cbDeletion.UseVisualStyleBackColor = true;
			this.cbDeletion.CheckedChanged += new System.EventHandler(this.settingsChanged);
			// 
			// cbRenaming
			// 
			this.cbRenaming.AutoSize = true;
			this.cbRenaming.Location = new System.Drawing.Point(265, 88);
			this.cbRenaming.Name = "cbRenaming";
			this.cbRenaming.Size = new System.Drawing.Size(74, 17);
			this.cbRenaming.TabIndex = 6;
			this.cbRenaming.Text = "&Renaming";
			this.cbRenaming.UseVisualStyleBackColor = true;
			this.cbRenaming.CheckedChanged += new System.EventHandler(this.settingsChanged);
			// 
			// cbModificationPerm
			// 
			this.cbModificationPerm.AutoSize = true;
			this.cbModificationPerm.Location = new System.Drawing.Point(20, 112);
			this.cbModificationPerm.Name = "cbModificationPerm";
			this.cbModificationPerm.Size = new System.Drawing.Size(171, 17);
			this.cbModificationPerm.TabIndex = 7;
			this.cbModificationPerm.Text = "Modification of TM &permissions";
			this.cbModificationPerm.UseVisualStyleBackColor = true;
			this.cbModificationPerm.CheckedChanged += new System.EventHandler(this.settingsChanged);
			// 
			// gbSettings
			// 
			this.gbSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbSettings.Controls.Add(this.cbModificationProp);
			this.gbSettings.Controls.Add(this.dtpDeleteTime);
			this.gbSettings.Controls.Add(this.lblDeleteTime);
			this.gbSettings.Controls.Add(this.lblDeleteDay);
			this.gbSettings.Controls.Add(this.numDeleteRecords);
			this.gbSettings.Controls.Add(this.cbDeleteRecords);
			this.gbSettings.Controls.Add(this.btnSave);
			this.gbSettings.Controls.Add(this.cbAuditLogEnabled);
			this.gbSettings.Controls.Add(this.dtpEmailTime);
			this.gbSettings.Controls.Add(this.cbEntryDeletion);
			this.gbSettings.Controls.Add(this.txtEmail);
			this.gbSettings.Controls.Add(this.cbExport);
			this.gbSettings.Controls.Add(this.lblEmail);
			this.gbSettings.Controls.Add(this.cbImport);
			this.gbSettings.Controls.Add(this.lblEmailTime);
			this.gbSettings.Controls.Add(this.cbCreation);
			this.gbSettings.Controls.Add(this.cbDeletion);
			this.gbSettings.Controls.Add(this.cbEmailNotification);
			this.gbSettings.Controls.Add(this.cbRenaming);
			this.gbSettings.Controls.Add(this.cbModificationPerm);
			this.gbSettings.Location = new System.Drawing.Point(0, 0);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(552, 287);
			this.gbSettings.TabIndex = 0;
			this.gbSettings.TabStop = false;
			this.gbSettings.Text = "Configuration";
			// 
			// cbModificationProp
			// 
			this.cbModificationProp.AutoSize = true;
			this.cbModificationProp.Location = new System.Drawing.Point(264, 112);
			this.cbModificationProp.Name = "cbModificationProp";
			this.cbModificationProp.Size = new System.Drawing.Size(163, 17);
			this.cbModificationProp.TabIndex = 8;
			this.cbModificationProp.Text = "Modification of TM pr&operties";
			this.cbModificationProp.UseVisualStyleBackColor = true;
			this.cbModificationProp.CheckedChanged += new System.EventHandler(this.settingsChanged);
			// 
			// dtpDeleteTime
			// 
			this.dtpDeleteTime.CustomFormat = "HH:mm";
			this.dtpDeleteTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpDeleteTime.Location = new System.Drawing.Point(160, 258);
			this.dtpDeleteTime.Name = "dtpDeleteTime";
			this.dtpDeleteTime.ShowUpDown = true;
			this.dtpDeleteTime.Size = new System.Drawing.Size(72, 20);
			this.dtpDeleteTime.TabIndex = 18;
			this.dtpDeleteTime.ValueChanged += new System.EventHandler(this.settingsChanged);
			// 
			// lblDeleteTime
			// 
			this.lblDeleteTime.Location = new System.Drawing.Point(20, 261);
			this.lblDeleteTime.Name = "lblDeleteTime";
			this.lblDeleteTime.Size = new System.Drawing.Size(140, 17);
			this.lblDeleteTime.TabIndex = 17;
			this.lblDeleteTime.Text = "S&cheduled time";
			// 
			// lblDeleteDay
			// 
			this.lblDeleteDay.Location = new System.Drawing.Point(20, 236);
			this.lblDeleteDay.Name = "lblDeleteDay";
			this.lblDeleteDay.Size = new System.Drawing.Size(140, 17);
			this.lblDeleteDay.TabIndex = 15;
			this.lblDeleteDay.Text = "&Day of the month";
			// 
			// numDeleteRecords
			// 
			this.numDeleteRecords.Location = new System.Drawing.Point(160, 233);
			this.numDeleteRecords.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
			this.numDeleteRecords.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numDeleteRecords.Name = "numDeleteRecords";
			this.numDeleteRecords.Size = new System.Drawing.Size(36, 20);
			this.numDeleteRecords.TabIndex = 16;
			this.numDeleteRecords.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numDeleteRecords.ValueChanged += new System.EventHandler(this.settingsChanged);
			// 
			// cbDeleteRecords
			// 
			this.cbDeleteRecords.AutoSize = true;
			this.cbDeleteRecords.Location = new System.Drawing.Point(8, 212);
			this.cbDeleteRecords.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
			this.cbDeleteRecords.Name = "cbDeleteRecords";
			this.cbDeleteRecords.Size = new System.Drawing.Size(246, 17);
			this.cbDeleteRecords.TabIndex = 14;
			this.cbDeleteRecords.Text = "Delete &records older than 60 days every month";
			this.cbDeleteRecords.UseVisualStyleBackColor = true;
			this.cbDeleteRecords.CheckedChanged += new System.EventHandler(this.settingsChanged);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.Enabled = false;
			this.btnSave.Location = new System.Drawing.Point(452, 259);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(91, 23);
			this.btnSave.TabIndex = 19;
			this.btnSave.Text = "&Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// dtpEmailTime
			// 
			this.dtpEmailTime.CustomFormat = "HH:mm";
			this.dtpEmailTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpEmailTime.Location = new System.Drawing.Point(160, 160);
			this.dtpEmailTime.Name = "dtpEmailTime";
			this.dtpEmailTime.ShowUpDown = true;
			this.dtpEmailTime.Size = new System.Drawing.Size(72, 20);
			this.dtpEmailTime.TabIndex = 11;
			this.dtpEmailTime.ValueChanged += new System.EventHandler(this.settingsChanged);
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(160, 183);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(196, 20);
			this.txtEmail.TabIndex = 13;
			this.txtEmail.TextChanged += new System.EventHandler(this.settingsChanged);
			// 
			// lblEmail
			// 
			this.lblEmail.Location = new System.Drawing.Point(20, 187);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(140, 17);
			this.lblEmail.TabIndex = 12;
			this.lblEmail.Text = "E-m&ail";
			// 
			// lblEmailTime
			// 
			this.lblEmailTime.Location = new System.Drawing.Point(20, 162);
			this.lblEmailTime.Name = "lblEmailTime";
			this.lblEmailTime.Size = new System.Drawing.Size(140, 17);
			this.lblEmailTime.TabIndex = 10;
			this.lblEmailTime.Text = "&Time";
			// 
			// cbEmailNotification
			// 
			this.cbEmailNotification.AutoSize = true;
			this.cbEmailNotification.Location = new System.Drawing.Point(8, 140);
			this.cbEmailNotification.Name = "cbEmailNotification";
			this.cbEmailNotification.Size = new System.Drawing.Size(257, 17);
			this.cbEmailNotification.TabIndex = 9;
			this.cbEmailNotification.Text = "E-&mail the audit log of the previous day every day";
			this.cbEmailNotification.UseVisualStyleBackColor = true;
			this.cbEmailNotification.CheckedChanged += new System.EventHandler(this.settingsChanged);
			// 
			// gbExport
			// 
			this.gbExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbExport.Controls.Add(this.lblExportToCSV);
			this.gbExport.Controls.Add(this.btnExport);
			this.gbExport.Controls.Add(this.dtpExportUntil);
			this.gbExport.Controls.Add(this.dtpExportFrom);
			this.gbExport.Controls.Add(this.label3);
			this.gbExport.Controls.Add(this.label4);
			this.gbExport.Location = new System.Drawing.Point(0, 292);
			this.gbExport.Name = "gbExport";
			this.gbExport.Size = new System.Drawing.Size(552, 92);
			this.gbExport.TabIndex = 1;
			this.gbExport.TabStop = false;
			this.gbExport.Text = "Export";
			// 
			// lblExportToCSV
			// 
			this.lblExportToCSV.AutoSize = true;
			this.lblExportToCSV.Location = new System.Drawing.Point(8, 20);
			this.lblExportToCSV.Name = "lblExportToCSV";
			this.lblExportToCSV.Size = new System.Drawing.Size(124, 13);
			this.lblExportToCSV.TabIndex = 0;
			this.lblExportToCSV.Text = "Export audit log into CSV";
			// 
			// btnExport
			// 
			this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExport.Location = new System.Drawing.Point(452, 64);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(91, 23);
			this.btnExport.TabIndex = 5;
			this.btnExport.Text = "&Export";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// dtpExportUntil
			// 
			this.dtpExportUntil.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpExportUntil.Location = new System.Drawing.Point(159, 64);
			this.dtpExportUntil.Name = "dtpExportUntil";
			this.dtpExportUntil.Size = new System.Drawing.Size(145, 20);
			this.dtpExportUntil.TabIndex = 4;
			// 
			// dtpExportFrom
			// 
			this.dtpExportFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpExportFrom.Location = new System.Drawing.Point(159, 39);
			this.dtpExportFrom.Name = "dtpExportFrom";
			this.dtpExportFrom.Size = new System.Drawing.Size(145, 20);
			this.dtpExportFrom.TabIndex = 2;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(20, 41);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(140, 13);
			this.label3.TabIndex = 1;
			this.label3.Text = "&From";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(20, 68);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(140, 13);
			this.label4.TabIndex = 3;
			this.label4.Text = "&Until";
			// 
			// gbDelete
			// 
			this.gbDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbDelete.Controls.Add(this.flowLayoutPanel1);
			this.gbDelete.Controls.Add(this.btnDelete);
			this.gbDelete.Location = new System.Drawing.Point(0, 388);
			this.gbDelete.Name = "gbDelete";
			this.gbDelete.Size = new System.Drawing.Size(552, 52);
			this.gbDelete.TabIndex = 2;
			this.gbDelete.TabStop = false;
			this.gbDelete.Text = "Delete";
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.lblDeleteRecoredsBefore);
			this.flowLayoutPanel1.Controls.Add(this.dtpDeleteRecordsBefore);
			this.flowLayoutPanel1.Location = new System.Drawing.Point(5, 20);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(444, 28);
			this.flowLayoutPanel1.TabIndex = 0;
			// 
			// lblDeleteRecoredsBefore
			// 
			this.lblDeleteRecoredsBefore.AutoSize = true;
			this.lblDeleteRecoredsBefore.Location = new System.Drawing.Point(3, 6);
			this.lblDeleteRecoredsBefore.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
			this.lblDeleteRecoredsBefore.Name = "lblDeleteRecoredsBefore";
			this.lblDeleteRecoredsBefore.Size = new System.Drawing.Size(148, 13);
			this.lblDeleteRecoredsBefore.TabIndex = 0;
			this.lblDeleteRecoredsBefore.Text = "Delete records created &before";
			// 
			// dtpDeleteRecordsBefore
			// 
			this.dtpDeleteRecordsBefore.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpDeleteRecordsBefore.Location = new System.Drawing.Point(157, 3);
			this.dtpDeleteRecordsBefore.Name = "dtpDeleteRecordsBefore";
			this.dtpDeleteRecordsBefore.Size = new System.Drawing.Size(143, 20);
			this.dtpDeleteRecordsBefore.TabIndex = 1;
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDelete.Location = new System.Drawing.Point(452, 22);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(91, 23);
			this.btnDelete.TabIndex = 1;
			this.btnDelete.Text = "De&lete";
			this.btnDelete.UseVisualStyleBackColor = true;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// ResourceAuditLogConfigPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.gbDelete);
			this.Controls.Add(this.gbExport);
			this.Controls.Add(this.gbSettings);
			this.Name = "ResourceAuditLogConfigPage";
			this.Size = new System.Drawing.Size(554, 447);
			this.gbSettings.ResumeLayout(false);
			this.gbSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numDeleteRecords)).EndInit();
			this.gbExport.ResumeLayout(false);
			this.gbExport.PerformLayout();
			this.gbDelete.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

	}
}
