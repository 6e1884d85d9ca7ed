/*
 * Collects the TMX dump file name and the stop-after-dump choice for the repair controller. The
 * Continue button is enabled only while the text box is non-empty, and the browse button fills the
 * box from a save dialog. CanContinue checks the path by creating and then deleting the file, and
 * only then stores the name and checkbox state on the controller. On any failure it logs details,
 * shows a warning and returns false, so the page stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Bridarix.Utils.GUI;

using RentaZo.Controls;

using RentaZo.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
    [Bridarix.Utils.GUI.RentaZoLocalized]
    public class TMRepairInitData : System.Windows.Forms.UserControl, TMRepairForm.ITMRepairControl
	{
		private TMRepairController repairController;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnContinue;

		public TMRepairInitData()
		{
			InitializeComponent();

			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );

			// adjust tmx dump file picker
			string strTMXFiles = RentaZoResourceManager.Instance.GetString( "TMRepair.TMXFiles" );
			// Pairs the localized description with the *.tmx pattern. For example, a resource text
			// of "TMX files" gives "TMX files (*.tmx)|*.tmx".
			tmxFilePicker.Filter = strTMXFiles + " (*.tmx)|*.tmx"; //#5727
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        #region Component Designer generated code
        private System.Windows.Forms.TextBox txtTMXDumpFile;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblTMXDumpFile;
        private System.Windows.Forms.SaveFileDialog tmxFilePicker;
        private System.Windows.Forms.CheckBox chkStopAfterRepair;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        { 
            this.txtTMXDumpFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblTMXDumpFile = new System.Windows.Forms.Label();
            this.tmxFilePicker = new System.Windows.Forms.SaveFileDialog();
            this.chkStopAfterRepair = new System.Windows.Forms.CheckBox();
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
            // chkStopAfterRepair
            // 
            this.chkStopAfterRepair.Location = new System.Drawing.Point(8, 52);
            this.chkStopAfterRepair.Name = "chkStopAfterRepair";
            this.chkStopAfterRepair.Size = new System.Drawing.Size(464, 20);
            this.chkStopAfterRepair.TabIndex = 4;
            this.chkStopAfterRepair.Text = "&Stop when dump file is ready";
            this.chkStopAfterRepair.UseVisualStyleBackColor = true;
            // 
            // TMRepairInitData
            // 
            this.Controls.Add(this.chkStopAfterRepair);
            this.Controls.Add(this.lblTMXDumpFile);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtTMXDumpFile);
            this.Name = "TMRepairInitData";
            this.Size = new System.Drawing.Size(480, 89);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region ITMRepairControl Members

		public string PageMessage
		{
			get { return RentaZoResourceManager.Instance.GetString( "TMRepair.InitDataMessage" ); }
		}

		public string PageCaption
		{
			get { return RentaZoResourceManager.Instance.GetString( "TMRepair.InitDataCaption" ); }
		}

		public void SetEnv( TMRepairController repairController, Button btnCancel, Button btnContinue )
		{
			// Save environment.
			this.repairController = repairController;
			this.btnCancel = btnCancel;
			// Continue starts disabled and is enabled by txtTMXDumpFile_TextChanged. SetEnv must
			// run before any text change, because that handler reads btnContinue.
			this.btnContinue = btnContinue;

			// Adjust control states.
			btnContinue.Enabled = false;
		}

		public bool CanContinue()
		{
			FileStream fileStream = null;
			// File.Create creates or truncates the file at this path, and File.Delete then removes
			// it. A path that cannot be written, such as one with a missing directory or an
			// invalid name, throws and lands in the catch block.
			try
			{
				// try to create file
				fileStream = File.Create( txtTMXDumpFile.Text );
				fileStream.Close();
				// Clearing the reference tells the catch block that nothing is left to close if
				// File.Delete throws.
				fileStream = null;
				File.Delete( txtTMXDumpFile.Text );

				// dump preferences
				repairController.TmxDumpFileName = txtTMXDumpFile.Text;
				// Both controller settings are written only after the path check passes, so a
				// rejected path leaves any earlier values on the controller in place.
				repairController.StopAfterDump = chkStopAfterRepair.Checked;

				// OK to continue.
				return true;
			}
			catch (Exception ex)
			{
                Bridarix.Utils.Log.WriteVerbose( "TMRepair - exception: " + ex.Message );
                Bridarix.Utils.Log.WriteVerbose( "TMRepair - stacktrace: "+ex.StackTrace);
                Bridarix.Utils.Log.WriteVerbose( "TMRepair - txtTMXDumpFile.Text: "+txtTMXDumpFile.Text);
                Bridarix.Utils.Log.WriteVerbose( "TMRepair - repairController is null: "+(repairController==null).ToString());

				// Closes the stream when File.Create succeeded but a later step threw before the
				// stream was released.
				if (fileStream != null)
					fileStream.Close();
				string strFailed = RentaZoResourceManager.Instance.GetString( "TMRepair.InitDataFileCreateFailed" );
				MessageBox.Show( this, strFailed, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return false;
			}
        }
        #endregion

        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
			if ( tmxFilePicker.ShowDialog( this.ParentForm ) == DialogResult.OK )
				txtTMXDumpFile.Text = tmxFilePicker.FileName;
        }

        private void txtTMXDumpFile_TextChanged(object sender, System.EventArgs e)
        {
			// Only emptiness is checked here; whether the path is usable is decided later in
			// CanContinue.
			btnContinue.Enabled = txtTMXDumpFile.TextLength != 0;
        }
    }
}
