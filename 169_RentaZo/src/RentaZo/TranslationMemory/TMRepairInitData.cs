/*
 * Provides the first wizard page, which collects the path of a TMX dump file typed in or chosen in
 * a save dialog filtered to .tmx. SetEnv disables Continue, and the Continue button stays enabled
 * only while the path box is non-empty. CanContinue tests the path by creating and at once
 * deleting the file there. On success it stores the path on the controller; otherwise it shows a
 * warning and keeps the wizard on this page.
 */
namespace RentaZo.TranslationMemory
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Resources;

	using MQCO = RentaZo.Common.Localizer.ControlLocalizer;
	using RentaZo.Common;
	using RentaZo.TranslationMemory.Common;

	[RentaZoLocalizedAttribute]
	public class TMRepairInitData : System.Windows.Forms.UserControl, 
		TMRepairForm.ITMRepairControl
	{
		private TMRepairController repairController;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnContinue;
		private System.Windows.Forms.TextBox txtTMXDumpFile;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Label lblTMXDumpFile;
		private SaveFileDialog tmxFilePicker;
		private System.ComponentModel.Container components;

		public TMRepairInitData()
		{
			InitializeComponent ();

			MQCO.Instance.SetAllTexts (Assembly.GetExecutingAssembly (), this);

			string tmxFileFilter;

			tmxFileFilter = RentaZoResourceManager.Instance.GetString("TMRepair.TMXFiles");
			// A dialog filter has the form "description|pattern", so the localized description is
			// followed by " (*.tmx)|*.tmx".
			tmxFilePicker.Filter = tmxFileFilter + " (*.tmx)|*.tmx";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.txtTMXDumpFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.lblTMXDumpFile = new System.Windows.Forms.Label();
			this.tmxFilePicker = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// txtTMXDumpFile
			// 
			this.txtTMXDumpFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtTMXDumpFile.Location = new System.Drawing.Point(8, 24);
			this.txtTMXDumpFile.Name = "txtTMXDumpFile";
			this.txtTMXDumpFile.Size = new System.Drawing.Size(432, 20);
			this.txtTMXDumpFile.TabIndex = 2;
			this.txtTMXDumpFile.Text = "";
			this.txtTMXDumpFile.TextChanged += new System.EventHandler(this.txtTMXDumpFile_TextChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.Location = new System.Drawing.Point(440, 24);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(36, 20);
			this.btnBrowse.TabIndex = 3;
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// lblTMXDumpFile
			// 
			this.lblTMXDumpFile.Location = new System.Drawing.Point(8, 4);
			this.lblTMXDumpFile.Name = "lblTMXDumpFile";
			this.lblTMXDumpFile.Size = new System.Drawing.Size(264, 20);
			this.lblTMXDumpFile.TabIndex = 1;
			this.lblTMXDumpFile.Text = "TMX dump file &name";
			this.lblTMXDumpFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tmxFilePicker
			// 
			this.tmxFilePicker.DefaultExt = "tmx";
			this.tmxFilePicker.RestoreDirectory = true;
			// 
			// TMRepairInitData
			// 
			this.Controls.Add(this.lblTMXDumpFile);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtTMXDumpFile);
			this.Name = "TMRepairInitData";
			this.Size = new System.Drawing.Size(480, 56);
			this.ResumeLayout(false);

		}
		#endregion

		#region ITMRepairControl Members

		public string PageMessage
		{
			get
			{
				return RentaZoResourceManager.Instance.GetString ("TMRepair.InitDataMessage");
			}
		}

		public string PageCaption
		{
			get
			{
				return RentaZoResourceManager.Instance.GetString ("TMRepair.InitDataCaption");
			}
		}

		/// <summary>
		/// The button fields are set only here, so the TextChanged handler relies on SetEnv having
		/// run first.
		/// </summary>
		public void SetEnv (TMRepairController repairController, Button btnCancel, Button btnContinue)
		{
			this.repairController = repairController;
			this.btnCancel = btnCancel;
			this.btnContinue = btnContinue;
			btnContinue.Enabled = false;
		}

		/// <summary>
		/// Creating and then deleting the file checks that the name is valid and the location
		/// writable. Any file already at that path is overwritten by File.Create and then deleted.
		/// </summary>
		public bool CanContinue ()
		{
			FileStream fs = null;
			
			try {
				fs = File.Create (txtTMXDumpFile.Text);
				fs.Close ();
				// Clearing fs after Close keeps the catch block from closing it again if
				// File.Delete throws.
				fs = null;
				File.Delete (txtTMXDumpFile.Text);
				repairController.TmxDumpFileName = txtTMXDumpFile.Text;
				return true;
			}
			catch (Exception) {
				if (fs != null) {
					fs.Close ();
				}
			}

			string errText;

			errText = RentaZoResourceManager.Instance.GetString ("TMRepair.InitDataFileCreateFailed");
			MessageBox.Show (this, errText, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		#endregion

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			// Only an OK result changes the text, which in turn fires TextChanged and updates
			// Continue.
			if (tmxFilePicker.ShowDialog (this.ParentForm) == DialogResult.OK)
				txtTMXDumpFile.Text = tmxFilePicker.FileName;
		}

		private void txtTMXDumpFile_TextChanged(object sender, EventArgs e)
		{
			btnContinue.Enabled = (txtTMXDumpFile.TextLength != 0);
		}
	}
}
