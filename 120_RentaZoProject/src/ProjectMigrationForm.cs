/*
 * Dialog that collects the settings for migrating a legacy project: the name of the migrated
 * project under the user's projects folder, whether to migrate corpora and TMs/TBs, and an
 * optional backup folder for each. The caller passes in which resources need migration, and the
 * constructor enables and checks only the matching checkboxes. UpdateBackupControlStates keeps the
 * backup text boxes and browse buttons in step whenever a checkbox changes. OK is enabled only
 * while the combined project path matches a file-path pattern; clicking it validates the backup
 * folders, then narrows the Need2Migrate flags to the user's choices and closes with
 * DialogResult.OK. The caller then reads the path, name and backup-folder properties.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project;

public class ProjectMigrationForm : Form
{
	/// <summary>
	/// Starts from the constructor argument and, on OK, takes the corpus checkbox state; the caller
	/// reads it after the dialog closes.
	/// </summary>
	public bool Need2MigrateCorpora;

	/// <summary>
	/// On OK this stays true only if TMs needed migration and the TM/TB checkbox is checked;
	/// Need2MigrateTB follows the same rule.
	/// </summary>
	public bool Need2MigrateTM;

	public bool Need2MigrateTB;

	/// <summary>
	/// Root folder under which the migrated project is created; ConvertedProjectPath joins the
	/// typed name to it.
	/// </summary>
	private string projectBaseDirectory = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ProjectsPath;

	private IContainer components;

	private Label label1;

	private Label lblMessage;

	private GroupBox gbProjectPath;

	private TextBox txtConvertedProjectName;

	private Label lblResourcePath;

	private GradientPanel gradientPanel1;

	private Button btnCancel;

	private Button btnOK;

	private CheckBox cbCorpusMigration;

	private GroupBox gbResourceMigration;

	private CheckBox cbTMTBMigration;

	private Label label3;

	private GroupBox gbBackup;

	private Button btnBrowseCorpusFolder;

	private Label lblCorpusBackup;

	private TextBox txtCorpusBackupFolder;

	private Label lblBackupText;

	private CheckBox cbCreateBackups;

	private Button btnBrowseTBFolder;

	private Label lblTBBackup;

	private TextBox txtTBBackupFolder;

	private Button btnBrowseTMFolder;

	private Label lblTMBackup;

	private TextBox txtTMBackupFolder;

	public string ConvertedProjectPath => Path.Combine(projectBaseDirectory, txtConvertedProjectName.Text);

	public string ConvertedProjectName => txtConvertedProjectName.Text;

	/// <summary>
	/// Returns null unless TMs need migration, TM/TB migration is chosen and backups are on, so
	/// null means no TM backup is wanted; the TB and corpus properties below follow the same rule
	/// for their own resource.
	/// </summary>
	public string TMBackupFolderPath
	{
		get
		{
			if (Need2MigrateTM && cbTMTBMigration.Checked && cbCreateBackups.Checked)
			{
				return txtTMBackupFolder.Text;
			}
			return null;
		}
	}

	public string TBBackupFolderPath
	{
		get
		{
			if (Need2MigrateTB && cbTMTBMigration.Checked && cbCreateBackups.Checked)
			{
				return txtTBBackupFolder.Text;
			}
			return null;
		}
	}

	public string CorpusBackupFolderPath
	{
		get
		{
			if (Need2MigrateCorpora && cbCorpusMigration.Checked && cbCreateBackups.Checked)
			{
				return txtCorpusBackupFolder.Text;
			}
			return null;
		}
	}

	public ProjectMigrationForm(string originalProjectName, bool TMmigrationNeeded, bool TBmigrationNeeded, bool coprusMigrationNeeded)
	{
		InitializeComponent();
		ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		// The default name is the original project name prefixed with the product's marketing
		// version in square brackets.
		string text = $"[{ActivationHandler.GetMarketingNameofProductVersion()}] ";
		txtConvertedProjectName.Text = text + originalProjectName;
		Need2MigrateCorpora = coprusMigrationNeeded;
		Need2MigrateTM = TMmigrationNeeded;
		Need2MigrateTB = TBmigrationNeeded;
		// Each checkbox is checked only when it is enabled, so a resource that needs no migration
		// starts unchecked and cannot be selected.
		cbCorpusMigration.Enabled = Need2MigrateCorpora;
		cbCorpusMigration.Checked = cbCorpusMigration.Enabled;
		cbTMTBMigration.Enabled = Need2MigrateTM || Need2MigrateTB;
		cbTMTBMigration.Checked = cbTMTBMigration.Enabled;
		cbCreateBackups.Enabled = Need2MigrateTM || Need2MigrateTB || Need2MigrateCorpora;
		cbCreateBackups.Checked = cbCreateBackups.Enabled;
		// The designer leaves the checkboxes checked, so a Checked value that stays true raises no
		// CheckedChanged; this call applies the backup control states in that case as well.
		UpdateBackupControlStates();
	}

	private void btnBrowseResourcePath_Click(object sender, EventArgs e)
	{
		using OpenFolderDialog openFolderDialog = new OpenFolderDialog();
		if (Directory.Exists(txtConvertedProjectName.Text))
		{
			openFolderDialog.InitialFolder = txtConvertedProjectName.Text;
		}
		else
		{
			openFolderDialog.InitialFolder = ClientResourceManager.DefaultLocalResourcesRootFolder;
		}
		if (openFolderDialog.ShowDialog(this) == DialogResult.OK)
		{
			txtConvertedProjectName.Text = openFolderDialog.SelectedPath;
		}
	}

	private bool CheckFreeDiskSize(string drive, ulong dataSize)
	{
		if (drive.Length < 2 || !char.IsLetter(drive[0]))
		{
			return true;
		}
		ulong num;
		try
		{
			ManagementObject managementObject = new ManagementObject($"win32_logicaldisk.deviceid=\"{drive}:\"");
			managementObject.Get();
			num = (ulong)managementObject["FreeSpace"];
		}
		catch
		{
			return true;
		}
		if (dataSize / num > 10)
		{
			string caption = RentaZoResourceManager.Instance.GetString("Project.Migration.Caption");
			string text = RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.FreeDiskSpaceWarning");
			if (MessageBox.Show(this, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Accepts a drive letter plus colon, or a leading backslash, followed either by one backslash
	/// or by backslash-led segments that avoid / : * ? &lt; &gt; " |; for example C:\Projects\X
	/// matches but Projects\X has no root and fails.
	/// </summary>
	public bool IsValidFilePath(string path)
	{
		string pattern = "^(([a-zA-Z]\\:)|(\\\\))(\\\\{1}|((\\\\{1})[^\\\\]([^/:*?<>\"|]*))+)$";
		Regex regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
		return regex.IsMatch(path);
	}

	private void txtConvertedProjectLocation_TextChanged(object sender, EventArgs e)
	{
		// Runs on every edit of the name box; OK starts disabled in the designer and is enabled
		// only here.
		btnOK.Enabled = IsValidFilePath(ConvertedProjectPath);
	}

	private void cbCreateBackups_CheckedChanged(object sender, EventArgs e)
	{
		UpdateBackupControlStates();
	}

	/// <summary>
	/// Opens the folder picker at the typed folder if it exists, otherwise at the user's Personal
	/// folder; a cancelled picker leaves the text unchanged. The TB and corpus browse handlers
	/// below work the same way.
	/// </summary>
	private void btnBrowseTMFolder_Click(object sender, EventArgs e)
	{
		using OpenFolderDialog openFolderDialog = new OpenFolderDialog();
		if (Directory.Exists(txtTMBackupFolder.Text))
		{
			openFolderDialog.InitialFolder = txtTMBackupFolder.Text;
		}
		else
		{
			openFolderDialog.InitialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}
		if (openFolderDialog.ShowDialog(this) == DialogResult.OK)
		{
			txtTMBackupFolder.Text = openFolderDialog.SelectedPath;
		}
	}

	private void btnBrowseTBFolder_Click(object sender, EventArgs e)
	{
		using OpenFolderDialog openFolderDialog = new OpenFolderDialog();
		if (Directory.Exists(txtTBBackupFolder.Text))
		{
			openFolderDialog.InitialFolder = txtTBBackupFolder.Text;
		}
		else
		{
			openFolderDialog.InitialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}
		if (openFolderDialog.ShowDialog(this) == DialogResult.OK)
		{
			txtTBBackupFolder.Text = openFolderDialog.SelectedPath;
		}
	}

	private void btnBrowseCorpusFolder_Click(object sender, EventArgs e)
	{
		using OpenFolderDialog openFolderDialog = new OpenFolderDialog();
		if (Directory.Exists(txtCorpusBackupFolder.Text))
		{
			openFolderDialog.InitialFolder = txtCorpusBackupFolder.Text;
		}
		else
		{
			openFolderDialog.InitialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}
		if (openFolderDialog.ShowDialog(this) == DialogResult.OK)
		{
			txtCorpusBackupFolder.Text = openFolderDialog.SelectedPath;
		}
	}

	private void UpdateBackupControlStates()
	{
		// A backup text box and its browse button are enabled only when their resource is chosen
		// for migration and backups are on.
		txtTMBackupFolder.Enabled = (btnBrowseTMFolder.Enabled = cbTMTBMigration.Checked && cbCreateBackups.Checked);
		txtTBBackupFolder.Enabled = (btnBrowseTBFolder.Enabled = cbTMTBMigration.Checked && cbCreateBackups.Checked);
		txtCorpusBackupFolder.Enabled = (btnBrowseCorpusFolder.Enabled = cbCorpusMigration.Checked && cbCreateBackups.Checked);
		// The backup checkbox is enabled only while some migration is chosen, but its checked
		// state is left as it is, so CheckSettings and the backup-folder properties also test the
		// migration checkboxes.
		cbCreateBackups.Enabled = cbTMTBMigration.Checked || cbCorpusMigration.Checked;
	}

	private void btnOK_Click(object sender, EventArgs e)
	{
		// If validation fails nothing changes, and the dialog stays open for correction.
		if (CheckSettings())
		{
			base.DialogResult = DialogResult.OK;
			// The corpus flag comes straight from the checkbox, which the constructor left
			// unchecked and disabled when corpora needed no migration.
			Need2MigrateCorpora = cbCorpusMigration.Checked;
			Need2MigrateTM = Need2MigrateTM && cbTMTBMigration.Checked;
			Need2MigrateTB = Need2MigrateTB && cbTMTBMigration.Checked;
			Close();
		}
	}

	/// <summary>
	/// Checks a backup folder only when backups are on and that resource is being migrated, in TM,
	/// TB, corpus order, and stops at the first failure; VerifyFolders gets separate messages for
	/// an invalid path and for a folder that is not empty.
	/// </summary>
	private bool CheckSettings()
	{
		string caption = RentaZoResourceManager.Instance.GetString("Project.Migration.Caption");
		bool flag = Need2MigrateCorpora && cbCorpusMigration.Checked;
		bool flag2 = Need2MigrateTM && cbTMTBMigration.Checked;
		bool flag3 = Need2MigrateTB && cbTMTBMigration.Checked;
		if (cbCreateBackups.Checked)
		{
			if (flag2 && !AppMigrationForm.VerifyFolders(this, caption, txtTMBackupFolder.Text, RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.TMBackupFolderPathError"), RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.TMBackupFolderIsNotEmpty")))
			{
				return false;
			}
			if (flag3 && !AppMigrationForm.VerifyFolders(this, caption, txtTBBackupFolder.Text, RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.TBBackupFolderPathError"), RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.TBBackupFolderIsNotEmpty")))
			{
				return false;
			}
			if (flag && !AppMigrationForm.VerifyFolders(this, caption, txtCorpusBackupFolder.Text, RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.RDBackupFolderPathError"), RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.RDBackupFolderIsNotEmpty")))
			{
				return false;
			}
		}
		return true;
	}

	private void cbTMTBMigration_CheckedChanged(object sender, EventArgs e)
	{
		UpdateBackupControlStates();
	}

	private void cbCorpusMigration_CheckedChanged(object sender, EventArgs e)
	{
		UpdateBackupControlStates();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer layout: all three checkboxes start checked, OK starts disabled, Enter and Escape
	/// map to OK and Cancel, and the form stays on top; the constructor then adjusts the checkbox
	/// states.
	/// </summary>
	private void InitializeComponent()
	{
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ProjectMigrationForm));
		label1 = new System.Windows.Forms.Label();
		lblMessage = new System.Windows.Forms.Label();
		gbProjectPath = new System.Windows.Forms.GroupBox();
		txtConvertedProjectName = new System.Windows.Forms.TextBox();
		lblResourcePath = new System.Windows.Forms.Label();
		gradientPanel1 = new RentaZo.Controls.GradientPanel();
		btnCancel = new System.Windows.Forms.Button();
		btnOK = new System.Windows.Forms.Button();
		cbCorpusMigration = new System.Windows.Forms.CheckBox();
		gbResourceMigration = new System.Windows.Forms.GroupBox();
		cbTMTBMigration = new System.Windows.Forms.CheckBox();
		label3 = new System.Windows.Forms.Label();
		gbBackup = new System.Windows.Forms.GroupBox();
		btnBrowseCorpusFolder = new System.Windows.Forms.Button();
		lblCorpusBackup = new System.Windows.Forms.Label();
		txtCorpusBackupFolder = new System.Windows.Forms.TextBox();
		lblBackupText = new System.Windows.Forms.Label();
		cbCreateBackups = new System.Windows.Forms.CheckBox();
		btnBrowseTBFolder = new System.Windows.Forms.Button();
		lblTBBackup = new System.Windows.Forms.Label();
		txtTBBackupFolder = new System.Windows.Forms.TextBox();
		btnBrowseTMFolder = new System.Windows.Forms.Button();
		lblTMBackup = new System.Windows.Forms.Label();
		txtTMBackupFolder = new System.Windows.Forms.TextBox();
		gbProjectPath.SuspendLayout();
		gradientPanel1.SuspendLayout();
		gbResourceMigration.SuspendLayout();
		gbBackup.SuspendLayout();
		SuspendLayout();
		label1.BackColor = System.Drawing.Color.Transparent;
		label1.Dock = System.Windows.Forms.DockStyle.Fill;
		label1.Font = new System.Drawing.Font("Verdana", 14.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
		label1.Location = new System.Drawing.Point(0, 0);
		label1.Name = "label1";
		label1.Size = new System.Drawing.Size(556, 28);
		label1.TabIndex = 0;
		label1.Text = "Migrate legacy project";
		lblMessage.Location = new System.Drawing.Point(8, 40);
		lblMessage.Name = "lblMessage";
		lblMessage.Size = new System.Drawing.Size(556, 56);
		lblMessage.TabIndex = 0;
		lblMessage.Text = componentResourceManager.GetString("lblMessage.Text");
		gbProjectPath.Controls.Add(txtConvertedProjectName);
		gbProjectPath.Controls.Add(lblResourcePath);
		gbProjectPath.Location = new System.Drawing.Point(8, 100);
		gbProjectPath.Name = "gbProjectPath";
		gbProjectPath.Size = new System.Drawing.Size(556, 48);
		gbProjectPath.TabIndex = 1;
		gbProjectPath.TabStop = false;
		gbProjectPath.Text = "Migrated project";
		txtConvertedProjectName.Location = new System.Drawing.Point(168, 20);
		txtConvertedProjectName.Name = "txtConvertedProjectName";
		txtConvertedProjectName.Size = new System.Drawing.Size(380, 20);
		txtConvertedProjectName.TabIndex = 1;
		txtConvertedProjectName.TextChanged += new System.EventHandler(txtConvertedProjectLocation_TextChanged);
		lblResourcePath.Location = new System.Drawing.Point(8, 20);
		lblResourcePath.Name = "lblResourcePath";
		lblResourcePath.Size = new System.Drawing.Size(160, 20);
		lblResourcePath.TabIndex = 0;
		lblResourcePath.Text = "&Name";
		lblResourcePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		gradientPanel1.BackEndColor = System.Drawing.Color.FromArgb(175, 180, 210);
		gradientPanel1.BackStartColor = System.Drawing.Color.White;
		gradientPanel1.Controls.Add(label1);
		gradientPanel1.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Linear;
		gradientPanel1.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
		gradientPanel1.Location = new System.Drawing.Point(8, 8);
		gradientPanel1.Name = "gradientPanel1";
		gradientPanel1.Size = new System.Drawing.Size(556, 28);
		gradientPanel1.TabIndex = 7;
		btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		btnCancel.ImeMode = System.Windows.Forms.ImeMode.On;
		btnCancel.Location = new System.Drawing.Point(452, 464);
		btnCancel.Name = "btnCancel";
		btnCancel.Size = new System.Drawing.Size(112, 23);
		btnCancel.TabIndex = 5;
		btnCancel.Text = "&Cancel";
		btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		btnOK.Enabled = false;
		btnOK.ImeMode = System.Windows.Forms.ImeMode.On;
		btnOK.Location = new System.Drawing.Point(336, 464);
		btnOK.Name = "btnOK";
		btnOK.Size = new System.Drawing.Size(112, 23);
		btnOK.TabIndex = 4;
		btnOK.Text = "&OK";
		btnOK.Click += new System.EventHandler(btnOK_Click);
		cbCorpusMigration.Checked = true;
		cbCorpusMigration.CheckState = System.Windows.Forms.CheckState.Checked;
		cbCorpusMigration.Location = new System.Drawing.Point(8, 88);
		cbCorpusMigration.Name = "cbCorpusMigration";
		cbCorpusMigration.Size = new System.Drawing.Size(544, 20);
		cbCorpusMigration.TabIndex = 2;
		cbCorpusMigration.Text = "&Migrate the project's LiveDocs corpora";
		cbCorpusMigration.UseVisualStyleBackColor = true;
		cbCorpusMigration.CheckedChanged += new System.EventHandler(cbCorpusMigration_CheckedChanged);
		gbResourceMigration.Controls.Add(cbCorpusMigration);
		gbResourceMigration.Controls.Add(cbTMTBMigration);
		gbResourceMigration.Controls.Add(label3);
		gbResourceMigration.Location = new System.Drawing.Point(8, 156);
		gbResourceMigration.Name = "gbResourceMigration";
		gbResourceMigration.Size = new System.Drawing.Size(556, 116);
		gbResourceMigration.TabIndex = 2;
		gbResourceMigration.TabStop = false;
		gbResourceMigration.Text = "Legacy resources";
		cbTMTBMigration.Checked = true;
		cbTMTBMigration.CheckState = System.Windows.Forms.CheckState.Checked;
		cbTMTBMigration.Location = new System.Drawing.Point(8, 64);
		cbTMTBMigration.Name = "cbTMTBMigration";
		cbTMTBMigration.Size = new System.Drawing.Size(544, 20);
		cbTMTBMigration.TabIndex = 1;
		cbTMTBMigration.Text = "Migra&te the project's TMs and TBs";
		cbTMTBMigration.UseVisualStyleBackColor = true;
		cbTMTBMigration.CheckedChanged += new System.EventHandler(cbTMTBMigration_CheckedChanged);
		label3.Location = new System.Drawing.Point(8, 16);
		label3.Name = "label3";
		label3.Size = new System.Drawing.Size(544, 44);
		label3.TabIndex = 0;
		label3.Text = componentResourceManager.GetString("label3.Text");
		gbBackup.Controls.Add(btnBrowseCorpusFolder);
		gbBackup.Controls.Add(lblCorpusBackup);
		gbBackup.Controls.Add(txtCorpusBackupFolder);
		gbBackup.Controls.Add(lblBackupText);
		gbBackup.Controls.Add(cbCreateBackups);
		gbBackup.Controls.Add(btnBrowseTBFolder);
		gbBackup.Controls.Add(lblTBBackup);
		gbBackup.Controls.Add(txtTBBackupFolder);
		gbBackup.Controls.Add(btnBrowseTMFolder);
		gbBackup.Controls.Add(lblTMBackup);
		gbBackup.Controls.Add(txtTMBackupFolder);
		gbBackup.Location = new System.Drawing.Point(8, 280);
		gbBackup.Name = "gbBackup";
		gbBackup.Size = new System.Drawing.Size(556, 176);
		gbBackup.TabIndex = 3;
		gbBackup.TabStop = false;
		gbBackup.Text = "Backup";
		btnBrowseCorpusFolder.Location = new System.Drawing.Point(512, 148);
		btnBrowseCorpusFolder.Name = "btnBrowseCorpusFolder";
		btnBrowseCorpusFolder.Size = new System.Drawing.Size(36, 20);
		btnBrowseCorpusFolder.TabIndex = 10;
		btnBrowseCorpusFolder.Text = "...";
		btnBrowseCorpusFolder.UseVisualStyleBackColor = true;
		btnBrowseCorpusFolder.Click += new System.EventHandler(btnBrowseCorpusFolder_Click);
		lblCorpusBackup.Location = new System.Drawing.Point(8, 148);
		lblCorpusBackup.Name = "lblCorpusBackup";
		lblCorpusBackup.Size = new System.Drawing.Size(160, 20);
		lblCorpusBackup.TabIndex = 8;
		lblCorpusBackup.Text = "Co&rpora";
		lblCorpusBackup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		txtCorpusBackupFolder.Location = new System.Drawing.Point(168, 148);
		txtCorpusBackupFolder.Name = "txtCorpusBackupFolder";
		txtCorpusBackupFolder.Size = new System.Drawing.Size(344, 20);
		txtCorpusBackupFolder.TabIndex = 9;
		lblBackupText.Location = new System.Drawing.Point(28, 40);
		lblBackupText.Name = "lblBackupText";
		lblBackupText.Size = new System.Drawing.Size(520, 60);
		lblBackupText.TabIndex = 1;
		lblBackupText.Text = componentResourceManager.GetString("lblBackupText.Text");
		cbCreateBackups.Checked = true;
		cbCreateBackups.CheckState = System.Windows.Forms.CheckState.Checked;
		cbCreateBackups.Location = new System.Drawing.Point(8, 20);
		cbCreateBackups.Name = "cbCreateBackups";
		cbCreateBackups.Size = new System.Drawing.Size(540, 20);
		cbCreateBackups.TabIndex = 0;
		cbCreateBackups.Text = "&Back up translation memories, term bases and corpora before migration";
		cbCreateBackups.UseVisualStyleBackColor = true;
		cbCreateBackups.CheckedChanged += new System.EventHandler(cbCreateBackups_CheckedChanged);
		btnBrowseTBFolder.Location = new System.Drawing.Point(512, 124);
		btnBrowseTBFolder.Name = "btnBrowseTBFolder";
		btnBrowseTBFolder.Size = new System.Drawing.Size(36, 20);
		btnBrowseTBFolder.TabIndex = 7;
		btnBrowseTBFolder.Text = "...";
		btnBrowseTBFolder.UseVisualStyleBackColor = true;
		btnBrowseTBFolder.Click += new System.EventHandler(btnBrowseTBFolder_Click);
		lblTBBackup.Location = new System.Drawing.Point(8, 124);
		lblTBBackup.Name = "lblTBBackup";
		lblTBBackup.Size = new System.Drawing.Size(160, 20);
		lblTBBackup.TabIndex = 5;
		lblTBBackup.Text = "T&erm bases";
		lblTBBackup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		txtTBBackupFolder.Location = new System.Drawing.Point(168, 124);
		txtTBBackupFolder.Name = "txtTBBackupFolder";
		txtTBBackupFolder.Size = new System.Drawing.Size(344, 20);
		txtTBBackupFolder.TabIndex = 6;
		btnBrowseTMFolder.Location = new System.Drawing.Point(512, 100);
		btnBrowseTMFolder.Name = "btnBrowseTMFolder";
		btnBrowseTMFolder.Size = new System.Drawing.Size(36, 20);
		btnBrowseTMFolder.TabIndex = 4;
		btnBrowseTMFolder.Text = "...";
		btnBrowseTMFolder.UseVisualStyleBackColor = true;
		btnBrowseTMFolder.Click += new System.EventHandler(btnBrowseTMFolder_Click);
		lblTMBackup.Location = new System.Drawing.Point(8, 100);
		lblTMBackup.Name = "lblTMBackup";
		lblTMBackup.Size = new System.Drawing.Size(160, 20);
		lblTMBackup.TabIndex = 2;
		lblTMBackup.Text = "&Translation memories";
		lblTMBackup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		txtTMBackupFolder.Location = new System.Drawing.Point(168, 100);
		txtTMBackupFolder.Name = "txtTMBackupFolder";
		txtTMBackupFolder.Size = new System.Drawing.Size(344, 20);
		txtTMBackupFolder.TabIndex = 3;
		AcceptButton = btnOK;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		CancelButton = btnCancel;
		base.ClientSize = new System.Drawing.Size(572, 495);
		base.Controls.Add(gbBackup);
		base.Controls.Add(gbResourceMigration);
		base.Controls.Add(gradientPanel1);
		base.Controls.Add(btnCancel);
		base.Controls.Add(btnOK);
		base.Controls.Add(gbProjectPath);
		base.Controls.Add(lblMessage);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "ProjectMigrationForm";
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		Text = "Migrate legacy project";
		base.TopMost = true;
		gbProjectPath.ResumeLayout(false);
		gbProjectPath.PerformLayout();
		gradientPanel1.ResumeLayout(false);
		gbResourceMigration.ResumeLayout(false);
		gbBackup.ResumeLayout(false);
		gbBackup.PerformLayout();
		ResumeLayout(false);
	}
}
