/*
 * Shows a migration dialog for legacy resources. The user can pick a local resource folder, choose
 * whether to migrate corpora now, and set empty backup folders for translation memories, term
 * bases and corpora. The constructor stores which migrations are needed and their data sizes, and
 * fills default backup paths. OnLoad then hides the groups that don't apply and shrinks the form.
 * On OK, CheckSettings validates the folders, creating missing ones, and checks free space on each
 * target drive before the dialog closes with DialogResult.OK. Callers then read the chosen paths
 * from the public properties, which return null for anything not requested.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Common.ResFx;
using System.Management;
using System.Text.RegularExpressions;
using RentaZo.Controls.ResFx;
using RentaZo.Project.Migration;
using System.Globalization;

namespace RentaZo.Project
{
	public class AppMigrationForm : Form
	{
		/// <summary>
		/// The need flags are fixed at construction, except Need2MigrateCorpora. They decide which
		/// groups are shown, which folders are validated and which paths the properties return.
		/// </summary>
		private bool need2MigrateTM;
		private bool need2MigrateTB;
		/// <summary>
		/// This is public because btnOK_Click narrows it to false when the user unchecks corpus
		/// migration, so callers read the final decision here after the dialog closes.
		/// </summary>
		public bool Need2MigrateCorpora;
		private bool need2ConvertLightResources;
		/// <summary>
		/// The sizes are summed per drive and divided by the WMI FreeSpace value in
		/// CheckFreeDiskSize, so they must use the same unit as that value.
		/// </summary>
		private ulong tmsSize;
		private ulong tbsSize;
		private ulong corporaSize;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.GroupBox gbResourcePath;
		private System.Windows.Forms.Button btnBrowseResourcePath;
		private System.Windows.Forms.TextBox txtResourceFolder;
		private System.Windows.Forms.Label lblResourcePath;
		private System.Windows.Forms.GroupBox gbBackup;
		private System.Windows.Forms.Button btnBrowseTMFolder;
		private System.Windows.Forms.Label lblTMBackup;
		private System.Windows.Forms.TextBox txtTMBackupFolder;
		private System.Windows.Forms.Button btnBrowseTBFolder;
		private System.Windows.Forms.Label lblTBBackup;
		private System.Windows.Forms.TextBox txtTBBackupFolder;
		private System.Windows.Forms.Label lblBackupText;
		private System.Windows.Forms.CheckBox cbCreateBackups;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private RentaZo.Controls.GradientPanel gradientPanel1;
		private System.Windows.Forms.Button btnBrowseCorpusFolder;
		private System.Windows.Forms.Label lblCorpusBackup;
		private System.Windows.Forms.TextBox txtCorpusBackupFolder;
		private System.Windows.Forms.GroupBox gbCorpusMigration;
		private System.Windows.Forms.CheckBox cbDontAskAgain;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox cbCorpusMigration;

		/// <summary>
		/// Sets up localized texts, the need flags and sizes, and default backup folders. Layout
		/// changes wait until OnLoad.
		/// </summary>
		public AppMigrationForm(
			bool need2MigrateTM,
			bool need2MigrateTB,
			bool need2MigrateCorpora,
			bool need2ConvertLightResources,
			ulong tmsSize,
			ulong tbsSize,
			ulong corporaSize)
		{
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// This runs after SetAllTexts, so the formatted welcome text is the one left in
			// label1.
			label1.Text = string.Format(RentaZoResourceManager.Instance.GetString("AppMigrationForm.WelcomeMessage2"), AppDefines.AppName);

			this.need2MigrateTM = need2MigrateTM;
			this.need2MigrateTB = need2MigrateTB;
			this.Need2MigrateCorpora = need2MigrateCorpora;
			this.need2ConvertLightResources = need2ConvertLightResources;

			this.tmsSize = tmsSize;
			this.tbsSize = tbsSize;
			this.corporaSize = corporaSize;

			String safeTMBackupFolderName = null;
			String safeTBBackupFolderName = null;
			String safeCorpusBackupFolderName = null;

			String myDocsFolderName = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			// The defaults become <Personal>\<AppName> Backup\TM, \TB and \LiveDocs. None of these
			// folders is created here; VerifyFolders creates them on OK if they are missing.
			myDocsFolderName = Path.Combine(
				myDocsFolderName,
				AppDefines.AppName + " Backup");

			safeTMBackupFolderName = Path.Combine(
				myDocsFolderName,
				"TM");
			safeTBBackupFolderName = Path.Combine(
				myDocsFolderName,
				"TB");
			safeCorpusBackupFolderName = Path.Combine(
				myDocsFolderName,
				"LiveDocs");
			txtTMBackupFolder.Text = safeTMBackupFolderName;
			txtTBBackupFolder.Text = safeTBBackupFolderName;
			txtCorpusBackupFolder.Text = safeCorpusBackupFolderName;

			// cbDontAskAgain starts disabled in the designer because cbCorpusMigration starts
			// checked; only the stored value is shown here.
			cbDontAskAgain.Checked = Migrator.V6CorpusMigrationSuppressed;
		}

		/// <summary>
		/// Meant to run once, from OnLoad. Each block cuts the form by offsets measured on the
		/// current layout, so a second call would shrink it again. With the designer layout, hiding
		/// the corpus group cuts 288 - 156 = 132 pixels, whether or not the resource group was cut
		/// first.
		/// </summary>
		private void UpdateControlStates()
		{
			if (!need2ConvertLightResources)
			{
				// Each hidden group is cut by the distance from its top to the top of the next group.
				// With the designer layout, hiding the resource group removes 156 - 100 = 56
				// pixels. btnOK and btnCancel are anchored to the bottom, so they move up as the
				// form shrinks.
				int heightToCut = this.gbCorpusMigration.Top - this.gbResourcePath.Top;
				gbCorpusMigration.Top -= heightToCut;
				gbBackup.Top -= heightToCut;
				gbResourcePath.Visible = false;
				this.Height -= heightToCut;
			}

			if (!Need2MigrateCorpora)
			{
				int heightToCut = this.gbBackup.Top - this.gbCorpusMigration.Top;
				gbBackup.Top -= heightToCut;
				gbCorpusMigration.Visible = false;
				this.Height -= heightToCut;
			}

			if (!need2MigrateTM && !need2MigrateTB && !Need2MigrateCorpora)
			{
				// No group is moved here; gbBackup just disappears. Because btnOK is anchored to
				// the bottom, this distance stays 472 - 288 = 184 after the earlier cuts.
				int heightToCut = this.btnOK.Top - this.gbBackup.Top;
				gbBackup.Visible = false;
				this.Height -= heightToCut; 
			}

			UpdateBackupControlStates();
		}

		private void UpdateBackupControlStates()
		{
			// Backup paths can be edited only when that resource type is being migrated and
			// backups are requested. For corpora, the user must also have chosen to migrate them
			// now.
			txtTMBackupFolder.Enabled = btnBrowseTMFolder.Enabled = (need2MigrateTM && cbCreateBackups.Checked);
			txtTBBackupFolder.Enabled = btnBrowseTBFolder.Enabled = (need2MigrateTB && cbCreateBackups.Checked);
			txtCorpusBackupFolder.Enabled = btnBrowseCorpusFolder.Enabled = (Need2MigrateCorpora && cbCreateBackups.Checked && cbCorpusMigration.Checked);
		}

		protected override void OnLoad(EventArgs e)
		{
			// The default must be in place before validation; CheckSettings lets a non-empty
			// folder through only when the text equals this default exactly.
			txtResourceFolder.Text = ClientResourceManager.DefaultLocalResourcesRootFolder;

			UpdateControlStates();

			base.OnLoad (e);

			// The designer sets ShowInTaskbar to false, so Activate runs only if a caller changed
			// it before showing the form.
			if (this.ShowInTaskbar)
			{
				this.Activate();
			}
		}

		private void btnBrowseResourcePath_Click(object sender, System.EventArgs e)
		{
			// Opens at the typed folder if it exists, otherwise at the default resource root. The
			// text changes only when the user confirms.
			using (OpenFolderDialog dialog = new OpenFolderDialog())
			{
				if (Directory.Exists(txtResourceFolder.Text))
				{
					dialog.InitialFolder = txtResourceFolder.Text;
				}
				else
				{
					dialog.InitialFolder = ClientResourceManager.DefaultLocalResourcesRootFolder;
				}

				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					txtResourceFolder.Text = dialog.SelectedPath;
				}
			}
		}

		private void btnBrowseTMFolder_Click(object sender, System.EventArgs e)
		{
			// Same pattern as the resource browser, but it falls back to the Personal folder.
			using (OpenFolderDialog dialog = new OpenFolderDialog())
			{
				if (Directory.Exists(txtTMBackupFolder.Text))
				{
					dialog.InitialFolder = txtTMBackupFolder.Text;
				}
				else
				{
					dialog.InitialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}

				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					txtTMBackupFolder.Text = dialog.SelectedPath;
				}
			}
		}

		private void btnBrowseTBFolder_Click(object sender, System.EventArgs e)
		{
			// Same as the TM browser, for the term base backup folder.
			using (OpenFolderDialog dialog = new OpenFolderDialog())
			{
				if (Directory.Exists(txtTBBackupFolder.Text))
				{
					dialog.InitialFolder = txtTBBackupFolder.Text;
				}
				else
				{
					dialog.InitialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}

				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					txtTBBackupFolder.Text = dialog.SelectedPath;
				}
			}
		}

		private void btnBrowseCorpusFolder_Click(object sender, System.EventArgs e)
		{
			// Same as the TM browser, for the corpus backup folder.
			using (OpenFolderDialog dialog = new OpenFolderDialog())
			{
				if (Directory.Exists(txtCorpusBackupFolder.Text))
				{
					dialog.InitialFolder = txtCorpusBackupFolder.Text;
				}
				else
				{
					dialog.InitialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}

				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					txtCorpusBackupFolder.Text = dialog.SelectedPath;
				}
			}
		}

		private void cbCreateBackups_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateBackupControlStates();
		}

		/// <summary>
		/// After the user confirms, the result is DialogResult.No, not Cancel, so callers detect a
		/// declined migration by testing for No.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			string appTitle = RentaZoResourceManager.Instance.GetString("Project.Migration.Caption");
			string questionText = RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.Cancel");

			if (MessageBox.Show(this, questionText, appTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				DialogResult = DialogResult.No;
				Close();
			}
		}

		/// <summary>
		/// The resource folder and the suppression setting are stored only after every check in
		/// CheckSettings passes. A failed check leaves the dialog open with nothing saved.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (CheckSettings())
			{
				DialogResult = DialogResult.OK;

				if (this.ResourceFolderPath != null)
				{
					ClientResourceManager.SetInitialResourcesFolder(ResourceFolderPath);
				}

				// cbDontAskAgain is enabled only while corpus migration is unchecked, so the
				// suppression setting is written only when the user defers corpus migration.
				if (this.cbDontAskAgain.Enabled)
				{
					Migrator.V6CorpusMigrationSuppressed = this.cbDontAskAgain.Checked;
				}

				this.Need2MigrateCorpora = this.Need2MigrateCorpora && cbCorpusMigration.Checked;

				Close();
			}
		}

		/// <summary>
		/// Runs in order: the resource folder, then each backup folder, then free space per drive.
		/// It stops at the first failure after showing a message. Folders created by earlier steps
		/// remain even when a later step fails.
		/// </summary>
		private bool CheckSettings()
		{
			string appTitle = RentaZoResourceManager.Instance.GetString("Project.Migration.Caption");

			if (need2ConvertLightResources)
			{
				// The comparison ignores case with invariant rules, so "C:\Res" and "c:\res" are
				// the same folder.
				if (txtResourceFolder.Text.ToLower(CultureInfo.InvariantCulture).Equals(ResourceStorage.RemoteResourcesRootFolder.ToLower(CultureInfo.InvariantCulture)))
				{
					string resFolderInUseCaption = RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.ResourceFolderPathReserved");
					MessageBox.Show(this, resFolderInUseCaption, appTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

					return false;
				}

				if (!Directory.Exists(txtResourceFolder.Text))
				{
					if (IsValidFilePath(txtResourceFolder.Text))
					{
						Directory.CreateDirectory(txtResourceFolder.Text);
					}
					else
					{
						string badResFolderPathCaption = RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.ResourceFolderPathError");
						MessageBox.Show(this, badResFolderPathCaption, appTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

						return false;
					}
				}
				else
				{
					// An existing, non-empty folder is rejected unless its text equals the default
					// root exactly; this comparison is ordinal and case-sensitive.
					if (Directory.GetDirectories(txtResourceFolder.Text).Length > 0 ||
						Directory.GetFiles(txtResourceFolder.Text).Length > 0)
					{
						if (txtResourceFolder.Text != ClientResourceManager.DefaultLocalResourcesRootFolder)
						{
							string resourceFolderNotEmptyText = RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.ResourceFolderIsNotEmpty");
							MessageBox.Show(this, resourceFolderNotEmptyText, appTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

							return false;
						}
					}
				}
			}

			// Uses the checkbox without touching the public field, which btnOK_Click changes only
			// after every check passes.
			bool needToMigrateCorpora = this.Need2MigrateCorpora && cbCorpusMigration.Checked;

			if (cbCreateBackups.Checked)
			{
				if (need2MigrateTM)
				{
					if (!VerifyFolders(
						this,
						appTitle,
						txtTMBackupFolder.Text,
						RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.TMBackupFolderPathError"),
						RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.TMBackupFolderIsNotEmpty")))
					{
						return false;
					}
				}

				if (need2MigrateTB)
				{
					if (!VerifyFolders(
						this,
						appTitle,
						txtTBBackupFolder.Text,
						RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.TBBackupFolderPathError"),
						RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.TBBackupFolderIsNotEmpty")))
					{
						return false;
					}
				}

				if (needToMigrateCorpora)
				{
					if (!VerifyFolders(
						this,
						appTitle,
						txtCorpusBackupFolder.Text,
						RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.RDBackupFolderPathError"),
						RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.RDBackupFolderIsNotEmpty")))
					{
						return false;
					}
				}

				// "-" is not a letter, so it never names a real drive. Each drive value is
				// compared only under its own need flag.
				string tmDrive = "-"; // init to unvalid value
				string tbDrive = "-"; // init to unvalid value
				string corpusDrive = "-"; // init to unvalid value

				if (need2MigrateTM)
				{
					// For "C:\Backup\TM" the root is "C:\" and the drive is "C". For a UNC path
					// the first character is "\", so CheckFreeDiskSize skips the space check.
					tmDrive = Path.GetPathRoot(txtTMBackupFolder.Text).Substring(0, 1);
				}

				if (need2MigrateTB)
				{
					tbDrive = Path.GetPathRoot(txtTBBackupFolder.Text).Substring(0, 1);
				}

				if (needToMigrateCorpora)
				{
					corpusDrive = Path.GetPathRoot(txtCorpusBackupFolder.Text).Substring(0, 1);
				}

				ulong cumulatedSize = 0;

				// Each drive is checked against everything backed up to it. Example: TM 4 GB and
				// TB 1 GB on C, corpora 2 GB on D. The TM check asks C for 5 GB, the TB check asks
				// C for 5 GB again, and the corpus check asks D for 2 GB.
				if (need2MigrateTM)
				{
					cumulatedSize += tmsSize;
					if (need2MigrateTB && (tbDrive == tmDrive))
					{
						cumulatedSize += tbsSize;
					}
					if (needToMigrateCorpora && (corpusDrive == tmDrive))
					{
						cumulatedSize += corporaSize;
					}
					if (!CheckFreeDiskSize(tmDrive, cumulatedSize))
					{
						return false;
					}
				}

				cumulatedSize = 0;

				if (need2MigrateTB)
				{
					cumulatedSize += tbsSize;
					if (need2MigrateTM && (tbDrive == tmDrive))
					{
						cumulatedSize += tmsSize;
					}
					if (needToMigrateCorpora && (corpusDrive == tbDrive))
					{
						cumulatedSize += corporaSize;
					}
					if (!CheckFreeDiskSize(tbDrive, cumulatedSize))
					{
						return false;
					}
				}

				cumulatedSize = 0;

				if (needToMigrateCorpora)
				{
					cumulatedSize += corporaSize;
					if (need2MigrateTM && (corpusDrive == tmDrive))
					{
						cumulatedSize += tmsSize;
					}
					if (need2MigrateTB && (corpusDrive == tbDrive))
					{
						cumulatedSize += tbsSize;
					}

					if (!CheckFreeDiskSize(corpusDrive, cumulatedSize))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Also used outside this form. A missing folder is created if IsValidFilePath accepts it,
		/// and an existing one must have no files or subfolders. Exceptions from the directory
		/// calls are not caught here and reach the caller.
		/// </summary>
		public static bool VerifyFolders(
			Form owner, 
			string caption,
			string folderName,
			string badPathText,
			string notEmptyText)
		{
			if (!Directory.Exists(folderName))
			{
				if (IsValidFilePath(folderName))
				{
					Directory.CreateDirectory(folderName);
				}
				else
				{
					MessageBox.Show(owner, badPathText, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);

					return false;
				}
			}
			else
			{
				if (Directory.GetDirectories(folderName).Length > 0 ||
					Directory.GetFiles(folderName).Length > 0)
				{
					MessageBox.Show(owner, notEmptyText, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns true to go on. A drive that is not a letter, or a failing WMI query, skips the
		/// check entirely.
		/// </summary>
		private bool CheckFreeDiskSize(string drive, ulong dataSize)
		{
			if (drive.Length < 1 || !char.IsLetter(drive[0]))
			{
				return true;
			}

			ulong diskFreeSpace = 0;

			try
			{
				// Queries Win32_LogicalDisk by device ID, for example deviceid="C:".
				using (ManagementObject diskDrive = new ManagementObject(string.Format("win32_logicaldisk.deviceid=\"{0}:\"", drive)))
				{
					diskDrive.Get();
					diskFreeSpace = (ulong)diskDrive["FreeSpace"];
				}
			}
			catch
			{
				return true;
			}

			// The division is integer, so the warning needs dataSize of at least 11 times the free
			// space. Example: 12 GB needed with 1 GB free gives 12 > 10 and warns; 10.5 GB needed
			// gives 10 and does not warn. Answering Yes goes on anyway.
			if (diskFreeSpace == 0 || (dataSize / diskFreeSpace) > 10)
			{
				string appTitle = RentaZoResourceManager.Instance.GetString("Project.Migration.Caption");
				string shoortOfSpaceText = RentaZoResourceManager.Instance.GetString("Migration.AppMigrationForm.FreeDiskSpaceWarning");
				if (MessageBox.Show(this, shoortOfSpaceText, appTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// The path must start with a drive letter and colon or with a backslash, followed by a
		/// backslash and at least one more character, or by a lone backslash. "C:\Backup\TM" and
		/// "C:\" match; "C:Backup" and "Backup" do not. The regex is rebuilt on every call.
		/// </summary>
		public static bool IsValidFilePath(string path)
		{
			string pattern = @"^(([a-zA-Z]\:)|(\\))(\\{1}|((\\{1})[^\\]([^/:*?<>""|]*))+)$";
			var rg = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
			return rg.IsMatch(path);
		}

		/// <summary>
		/// Returns null when no resource conversion is needed, and btnOK_Click then skips
		/// SetInitialResourcesFolder.
		/// </summary>
		public string ResourceFolderPath
		{
			get
			{
				if (need2ConvertLightResources)
				{
					return txtResourceFolder.Text;
				}
				return null;
			}
		}

		public string TMBackupFolderPath
		{
			get
			{
				if (need2MigrateTM && cbCreateBackups.Checked)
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
				if (need2MigrateTB && cbCreateBackups.Checked)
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
				// After OK, Need2MigrateCorpora already includes the checkbox, so this returns
				// null when corpus migration was deferred.
				if (Need2MigrateCorpora && cbCreateBackups.Checked)
				{
					return txtCorpusBackupFolder.Text;
				}
				return null;
			}
		}

		/// <summary>
		/// Deferring corpus migration enables the don't-ask option. Choosing to migrate clears and
		/// disables it, so suppression cannot be saved alongside a migration.
		/// </summary>
		private void cbCorpusMigration_CheckedChanged(object sender, EventArgs e)
		{
			cbDontAskAgain.Enabled = !cbCorpusMigration.Checked;

			if (cbCorpusMigration.Checked)
			{
				cbDontAskAgain.Checked = false;
			}
			UpdateBackupControlStates();
		}

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// UpdateControlStates subtracts the tops of gbResourcePath (100), gbCorpusMigration (156),
		/// gbBackup (288) and btnOK (472). Moving these controls changes how far the form shrinks.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppMigrationForm));
			this.lblMessage = new System.Windows.Forms.Label();
			this.gbResourcePath = new System.Windows.Forms.GroupBox();
			this.btnBrowseResourcePath = new System.Windows.Forms.Button();
			this.txtResourceFolder = new System.Windows.Forms.TextBox();
			this.lblResourcePath = new System.Windows.Forms.Label();
			this.gbBackup = new System.Windows.Forms.GroupBox();
			this.btnBrowseCorpusFolder = new System.Windows.Forms.Button();
			this.lblCorpusBackup = new System.Windows.Forms.Label();
			this.txtCorpusBackupFolder = new System.Windows.Forms.TextBox();
			this.lblBackupText = new System.Windows.Forms.Label();
			this.cbCreateBackups = new System.Windows.Forms.CheckBox();
			this.btnBrowseTBFolder = new System.Windows.Forms.Button();
			this.lblTBBackup = new System.Windows.Forms.Label();
			this.txtTBBackupFolder = new System.Windows.Forms.TextBox();
			this.btnBrowseTMFolder = new System.Windows.Forms.Button();
			this.lblTMBackup = new System.Windows.Forms.Label();
			this.txtTMBackupFolder = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.gbCorpusMigration = new System.Windows.Forms.GroupBox();
			this.cbDontAskAgain = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbCorpusMigration = new System.Windows.Forms.CheckBox();
			this.gradientPanel1 = new RentaZo.Controls.GradientPanel();
			this.label1 = new System.Windows.Forms.Label();
			this.gbResourcePath.SuspendLayout();
			this.gbBackup.SuspendLayout();
			this.gbCorpusMigration.SuspendLayout();
			this.gradientPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(8, 40);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(556, 56);
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = resources.GetString("lblMessage.Text");
			// 
			// gbResourcePath
			// 
			this.gbResourcePath.Controls.Add(this.btnBrowseResourcePath);
			this.gbResourcePath.Controls.Add(this.txtResourceFolder);
			this.gbResourcePath.Controls.Add(this.lblResourcePath);
			this.gbResourcePath.Location = new System.Drawing.Point(8, 100);
			this.gbResourcePath.Name = "gbResourcePath";
			this.gbResourcePath.Size = new System.Drawing.Size(556, 48);
			this.gbResourcePath.TabIndex = 1;
			this.gbResourcePath.TabStop = false;
			this.gbResourcePath.Text = "Custom resource folder";
			// 
			// btnBrowseResourcePath
			// 
			this.btnBrowseResourcePath.Location = new System.Drawing.Point(512, 20);
			this.btnBrowseResourcePath.Name = "btnBrowseResourcePath";
			this.btnBrowseResourcePath.Size = new System.Drawing.Size(36, 20);
			this.btnBrowseResourcePath.TabIndex = 2;
			this.btnBrowseResourcePath.Text = "...";
			this.btnBrowseResourcePath.UseVisualStyleBackColor = true;
			this.btnBrowseResourcePath.Click += new System.EventHandler(this.btnBrowseResourcePath_Click);
			// 
			// txtResourceFolder
			// 
			this.txtResourceFolder.Location = new System.Drawing.Point(168, 20);
			this.txtResourceFolder.Name = "txtResourceFolder";
			this.txtResourceFolder.Size = new System.Drawing.Size(344, 20);
			this.txtResourceFolder.TabIndex = 1;
			// 
			// lblResourcePath
			// 
			this.lblResourcePath.Location = new System.Drawing.Point(8, 20);
			this.lblResourcePath.Name = "lblResourcePath";
			this.lblResourcePath.Size = new System.Drawing.Size(160, 20);
			this.lblResourcePath.TabIndex = 0;
			this.lblResourcePath.Text = "&Path";
			this.lblResourcePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gbBackup
			// 
			this.gbBackup.Controls.Add(this.btnBrowseCorpusFolder);
			this.gbBackup.Controls.Add(this.lblCorpusBackup);
			this.gbBackup.Controls.Add(this.txtCorpusBackupFolder);
			this.gbBackup.Controls.Add(this.lblBackupText);
			this.gbBackup.Controls.Add(this.cbCreateBackups);
			this.gbBackup.Controls.Add(this.btnBrowseTBFolder);
			this.gbBackup.Controls.Add(this.lblTBBackup);
			this.gbBackup.Controls.Add(this.txtTBBackupFolder);
			this.gbBackup.Controls.Add(this.btnBrowseTMFolder);
			this.gbBackup.Controls.Add(this.lblTMBackup);
			this.gbBackup.Controls.Add(this.txtTMBackupFolder);
			this.gbBackup.Location = new System.Drawing.Point(8, 288);
			this.gbBackup.Name = "gbBackup";
			this.gbBackup.Size = new System.Drawing.Size(556, 176);
			this.gbBackup.TabIndex = 3;
			this.gbBackup.TabStop = false;
			this.gbBackup.Text = "Backup";
			// 
			// btnBrowseCorpusFolder
			// 
			this.btnBrowseCorpusFolder.Location = new System.Drawing.Point(512, 148);
			this.btnBrowseCorpusFolder.Name = "btnBrowseCorpusFolder";
			this.btnBrowseCorpusFolder.Size = new System.Drawing.Size(36, 20);
			this.btnBrowseCorpusFolder.TabIndex = 10;
			this.btnBrowseCorpusFolder.Text = "...";
			this.btnBrowseCorpusFolder.UseVisualStyleBackColor = true;
			this.btnBrowseCorpusFolder.Click += new System.EventHandler(this.btnBrowseCorpusFolder_Click);
			// 
			// lblCorpusBackup
			// 
			this.lblCorpusBackup.Location = new System.Drawing.Point(8, 148);
			this.lblCorpusBackup.Name = "lblCorpusBackup";
			this.lblCorpusBackup.Size = new System.Drawing.Size(160, 20);
			this.lblCorpusBackup.TabIndex = 8;
			this.lblCorpusBackup.Text = "Co&rpora";
			this.lblCorpusBackup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtCorpusBackupFolder
			// 
			this.txtCorpusBackupFolder.Location = new System.Drawing.Point(168, 148);
			this.txtCorpusBackupFolder.Name = "txtCorpusBackupFolder";
			this.txtCorpusBackupFolder.Size = new System.Drawing.Size(344, 20);
			this.txtCorpusBackupFolder.TabIndex = 9;
			// 
			// lblBackupText
			// 
			this.lblBackupText.Location = new System.Drawing.Point(28, 40);
			this.lblBackupText.Name = "lblBackupText";
			this.lblBackupText.Size = new System.Drawing.Size(520, 60);
			this.lblBackupText.TabIndex = 1;
			this.lblBackupText.Text = resources.GetString("lblBackupText.Text");
			// 
			// cbCreateBackups
			// 
			this.cbCreateBackups.Checked = true;
			this.cbCreateBackups.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbCreateBackups.Location = new System.Drawing.Point(8, 20);
			this.cbCreateBackups.Name = "cbCreateBackups";
			this.cbCreateBackups.Size = new System.Drawing.Size(540, 20);
			this.cbCreateBackups.TabIndex = 0;
			this.cbCreateBackups.Text = "&Back up translation memories, term bases and corpora before migration";
			this.cbCreateBackups.UseVisualStyleBackColor = true;
			this.cbCreateBackups.CheckedChanged += new System.EventHandler(this.cbCreateBackups_CheckedChanged);
			// 
			// btnBrowseTBFolder
			// 
			this.btnBrowseTBFolder.Location = new System.Drawing.Point(512, 124);
			this.btnBrowseTBFolder.Name = "btnBrowseTBFolder";
			this.btnBrowseTBFolder.Size = new System.Drawing.Size(36, 20);
			this.btnBrowseTBFolder.TabIndex = 7;
			this.btnBrowseTBFolder.Text = "...";
			this.btnBrowseTBFolder.UseVisualStyleBackColor = true;
			this.btnBrowseTBFolder.Click += new System.EventHandler(this.btnBrowseTBFolder_Click);
			// 
			// lblTBBackup
			// 
			this.lblTBBackup.Location = new System.Drawing.Point(8, 124);
			this.lblTBBackup.Name = "lblTBBackup";
			this.lblTBBackup.Size = new System.Drawing.Size(160, 20);
			this.lblTBBackup.TabIndex = 5;
			this.lblTBBackup.Text = "T&erm bases";
			this.lblTBBackup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtTBBackupFolder
			// 
			this.txtTBBackupFolder.Location = new System.Drawing.Point(168, 124);
			this.txtTBBackupFolder.Name = "txtTBBackupFolder";
			this.txtTBBackupFolder.Size = new System.Drawing.Size(344, 20);
			this.txtTBBackupFolder.TabIndex = 6;
			// 
			// btnBrowseTMFolder
			// 
			this.btnBrowseTMFolder.Location = new System.Drawing.Point(512, 100);
			this.btnBrowseTMFolder.Name = "btnBrowseTMFolder";
			this.btnBrowseTMFolder.Size = new System.Drawing.Size(36, 20);
			this.btnBrowseTMFolder.TabIndex = 4;
			this.btnBrowseTMFolder.Text = "...";
			this.btnBrowseTMFolder.UseVisualStyleBackColor = true;
			this.btnBrowseTMFolder.Click += new System.EventHandler(this.btnBrowseTMFolder_Click);
			// 
			// lblTMBackup
			// 
			this.lblTMBackup.Location = new System.Drawing.Point(8, 100);
			this.lblTMBackup.Name = "lblTMBackup";
			this.lblTMBackup.Size = new System.Drawing.Size(160, 20);
			this.lblTMBackup.TabIndex = 2;
			this.lblTMBackup.Text = "&Translation memories";
			this.lblTMBackup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtTMBackupFolder
			// 
			this.txtTMBackupFolder.Location = new System.Drawing.Point(168, 100);
			this.txtTMBackupFolder.Name = "txtTMBackupFolder";
			this.txtTMBackupFolder.Size = new System.Drawing.Size(344, 20);
			this.txtTMBackupFolder.TabIndex = 3;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(384, 472);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(87, 24);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(476, 472);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(87, 24);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// gbCorpusMigration
			// 
			this.gbCorpusMigration.Controls.Add(this.cbDontAskAgain);
			this.gbCorpusMigration.Controls.Add(this.label2);
			this.gbCorpusMigration.Controls.Add(this.cbCorpusMigration);
			this.gbCorpusMigration.Location = new System.Drawing.Point(8, 156);
			this.gbCorpusMigration.Name = "gbCorpusMigration";
			this.gbCorpusMigration.Size = new System.Drawing.Size(556, 124);
			this.gbCorpusMigration.TabIndex = 2;
			this.gbCorpusMigration.TabStop = false;
			this.gbCorpusMigration.Text = "Corpus migration";
			// 
			// cbDontAskAgain
			// 
			this.cbDontAskAgain.Enabled = false;
			this.cbDontAskAgain.Location = new System.Drawing.Point(28, 100);
			this.cbDontAskAgain.Name = "cbDontAskAgain";
			this.cbDontAskAgain.Size = new System.Drawing.Size(520, 20);
			this.cbDontAskAgain.TabIndex = 2;
			this.cbDontAskAgain.Text = "Do not ask me again when I start rentaZo";
			this.cbDontAskAgain.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(540, 56);
			this.label2.TabIndex = 0;
			this.label2.Text = resources.GetString("label2.Text");
			// 
			// cbCorpusMigration
			// 
			this.cbCorpusMigration.Checked = true;
			this.cbCorpusMigration.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbCorpusMigration.Location = new System.Drawing.Point(8, 76);
			this.cbCorpusMigration.Name = "cbCorpusMigration";
			this.cbCorpusMigration.Size = new System.Drawing.Size(540, 20);
			this.cbCorpusMigration.TabIndex = 1;
			this.cbCorpusMigration.Text = "&Migrate corpora now";
			this.cbCorpusMigration.UseVisualStyleBackColor = true;
			this.cbCorpusMigration.CheckedChanged += new System.EventHandler(this.cbCorpusMigration_CheckedChanged);
			// 
			// gradientPanel1
			// 
			this.gradientPanel1.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
			this.gradientPanel1.BackStartColor = System.Drawing.Color.White;
			this.gradientPanel1.Controls.Add(this.label1);
			this.gradientPanel1.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Diagonal;
			this.gradientPanel1.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.gradientPanel1.Location = new System.Drawing.Point(8, 8);
			this.gradientPanel1.Name = "gradientPanel1";
			this.gradientPanel1.Size = new System.Drawing.Size(556, 28);
			this.gradientPanel1.TabIndex = 7;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(556, 28);
			this.label1.TabIndex = 0;
			this.label1.Text = "Welcome to rentaZo!";
			// 
			// AppMigrationForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(572, 507);
			this.Controls.Add(this.gbCorpusMigration);
			this.Controls.Add(this.gradientPanel1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.gbBackup);
			this.Controls.Add(this.gbResourcePath);
			this.Controls.Add(this.lblMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AppMigrationForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Migrate legacy resources";
			this.TopMost = true;
			this.gbResourcePath.ResumeLayout(false);
			this.gbResourcePath.PerformLayout();
			this.gbBackup.ResumeLayout(false);
			this.gbBackup.PerformLayout();
			this.gbCorpusMigration.ResumeLayout(false);
			this.gradientPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
