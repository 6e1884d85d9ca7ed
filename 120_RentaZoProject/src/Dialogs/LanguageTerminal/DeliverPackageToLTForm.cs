/*
 * Collects where to save a return package and which items to upload to Language Terminal. The four
 * Deliver flags are forwarded to an embedded DeliverToLTControl, and the path lives in a text box.
 * The constructor seeds the path, the browse button can rewrite it through a save dialog, and
 * OnClosing refuses an OK close until isPathValid accepts it.
 */
using System;
using Bridarix.Utils.GUI;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    public class DeliverPackageToLTForm : Form
    {
        private string packageExtension;

        private IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private DeliverToLTControl deliverToLTControl1;
        private GroupBox gbReturnPackage;
        private Button btnBrowseReturnPackagePath;
        private TextBox txtReturnPackagePath;
        private Label lblSaveReturnPackage;
        private GroupBox gbLanguageTerminal;

	    /// <summary>
	    /// The Personal documents folder, used as the save dialog's fallback start folder;
	    /// isPathValid rejects every path when this is blank.
	    /// </summary>
	    private string defaultReturnPackagePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// A valid default path is shown and supplies packageExtension; otherwise the box starts
        /// empty and packageExtension stays null. The else branch assigns only the parameter, not
        /// the field of the same name.
        /// </summary>
        public DeliverPackageToLTForm(string defaultReturnPackagePath = null)
        {
            InitializeComponent();
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            if (this.isPathValid(defaultReturnPackagePath))
            {
                this.packageExtension = Path.GetExtension(defaultReturnPackagePath);
            }
            else
            {
                defaultReturnPackagePath = string.Empty;
            }

            this.txtReturnPackagePath.Text = defaultReturnPackagePath;
        }

        /// <summary>
        /// The four Deliver properties read and write the embedded control's checkboxes directly,
        /// so values set before ShowDialog are what the user sees.
        /// </summary>
        public bool DeliverBilinguals
        {
            get
            {
                return deliverToLTControl1.DeliverBilinguals;
            }
            set
            {
                deliverToLTControl1.DeliverBilinguals = value;
            }
        }

        public bool DeliverExportedTranslations
        {
            get
            {
                return deliverToLTControl1.DeliverExportedTranslations;
            }
            set
            {
                deliverToLTControl1.DeliverExportedTranslations = value;
            }
        }

        public bool DeliverReturnPackage
        {
            get
            {
                return deliverToLTControl1.DeliverReturnPackage;
            }
            set
            {
                deliverToLTControl1.DeliverReturnPackage = value;
            }
        }

        public bool DeliverSourceDocuments
        {
            get
            {
                return deliverToLTControl1.DeliverSourceDocuments;
            }
            set
            {
                deliverToLTControl1.DeliverSourceDocuments = value;
            }
        }

        public string ReturnPackagePath
        {
            get
            {
                return txtReturnPackagePath.Text;
            }
            set
            {
                txtReturnPackagePath.Text = value;
            }
        }

        /// <summary>
        /// Only an OK close is validated, so Cancel or Escape always closes. On a bad path the
        /// error box appears, the close is cancelled so the user can correct it, and base.OnClosing
        /// is skipped.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult == DialogResult.OK && !isPathValid(txtReturnPackagePath.Text))
            {
                MessageBox.Show(this,        
                                RentaZoResourceManager.Instance.GetString("DeliverToLT.InvalidReturnPackagePath.Text"),
                                RentaZoResourceManager.Instance.GetString("DeliverToLT.InvalidReturnPackagePath.Caption"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);

                e.Cancel = true;
            }
            else
            {
                base.OnClosing(e);
            }
        }

        private void btnBrowseReturnPackagePath_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
				// The dialog starts in the current path's folder when that path is valid, else in
				// the Personal folder; the text box changes only if the user confirms.
				saveDialog.InitialDirectory = isPathValid(txtReturnPackagePath.Text) 
                    ? Path.GetDirectoryName(txtReturnPackagePath.Text) 
	                : defaultReturnPackagePath;
                // With extension ".ext" the filter becomes "<label>|*.ext"; with a null extension
                // the pattern is just "*".
                saveDialog.Filter = string.Format("{0}|*{1}", RentaZoResourceManager.Instance.GetString("DeliverToLT.ReturnPackage"), packageExtension);
                saveDialog.FilterIndex = 1;
                saveDialog.DefaultExt = packageExtension;
                saveDialog.FileName = Path.GetFileName(txtReturnPackagePath.Text);

                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    txtReturnPackagePath.Text = saveDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Accepts an absolute local path whose folder exists; the file need not. "C:\out\pkg.ext"
        /// passes if C:\out exists, "C:\out\" fails for lacking a file name, a well-formed absolute
        /// URI fails, and null fails at the file-name check.
        /// </summary>
        private bool isPathValid(string path)
        {
			if (String.IsNullOrWhiteSpace(defaultReturnPackagePath))
				return false;

            if ((Uri.IsWellFormedUriString(path, UriKind.Absolute)))
                return false;

            if (path != null && path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return false;

            if (string.IsNullOrWhiteSpace(Path.GetFileName(path)))
                return false;

            if (!Directory.Exists(Path.GetDirectoryName(path)))
                return false;

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Enter triggers OK through AcceptButton, which still passes OnClosing; setting
		/// IsDeliverReturnPackageOptionVisible to true matches the control's default, so its height
		/// is unchanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.gbReturnPackage = new System.Windows.Forms.GroupBox();
			this.btnBrowseReturnPackagePath = new System.Windows.Forms.Button();
			this.txtReturnPackagePath = new System.Windows.Forms.TextBox();
			this.lblSaveReturnPackage = new System.Windows.Forms.Label();
			this.gbLanguageTerminal = new System.Windows.Forms.GroupBox();
			this.deliverToLTControl1 = new DeliverToLTControl();
			this.gbReturnPackage.SuspendLayout();
			this.gbLanguageTerminal.SuspendLayout();
			this.SuspendLayout();
			// btnCancel
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(396, 283);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// btnOK
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(304, 283);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// gbReturnPackage
			this.gbReturnPackage.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbReturnPackage.Controls.Add(this.btnBrowseReturnPackagePath);
			this.gbReturnPackage.Controls.Add(this.txtReturnPackagePath);
			this.gbReturnPackage.Controls.Add(this.lblSaveReturnPackage);
			this.gbReturnPackage.Location = new System.Drawing.Point(12, 12);
			this.gbReturnPackage.Name = "gbReturnPackage";
			this.gbReturnPackage.Size = new System.Drawing.Size(472, 74);
			this.gbReturnPackage.TabIndex = 0;
			this.gbReturnPackage.TabStop = false;
			this.gbReturnPackage.Text = "Return package";
			// btnBrowseReturnPackagePath
			this.btnBrowseReturnPackagePath.Location = new System.Drawing.Point(425, 37);
			this.btnBrowseReturnPackagePath.Name = "btnBrowseReturnPackagePath";
			this.btnBrowseReturnPackagePath.Size = new System.Drawing.Size(39, 23);
			this.btnBrowseReturnPackagePath.TabIndex = 2;
			this.btnBrowseReturnPackagePath.Text = "...";
			this.btnBrowseReturnPackagePath.UseVisualStyleBackColor = true;
			this.btnBrowseReturnPackagePath.Click += new System.EventHandler(this.btnBrowseReturnPackagePath_Click);
			// txtReturnPackagePath
			this.txtReturnPackagePath.Location = new System.Drawing.Point(10, 40);
			this.txtReturnPackagePath.Name = "txtReturnPackagePath";
			this.txtReturnPackagePath.Size = new System.Drawing.Size(409, 20);
			this.txtReturnPackagePath.TabIndex = 1;
			// lblSaveReturnPackage
			this.lblSaveReturnPackage.AutoSize = true;
			this.lblSaveReturnPackage.Location = new System.Drawing.Point(7, 20);
			this.lblSaveReturnPackage.Name = "lblSaveReturnPackage";
			this.lblSaveReturnPackage.Size = new System.Drawing.Size(124, 13);
			this.lblSaveReturnPackage.TabIndex = 0;
			this.lblSaveReturnPackage.Text = "Save return package as:";
			// gbLanguageTerminal
			this.gbLanguageTerminal.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbLanguageTerminal.Controls.Add(this.deliverToLTControl1);
			this.gbLanguageTerminal.Location = new System.Drawing.Point(12, 92);
			this.gbLanguageTerminal.Name = "gbLanguageTerminal";
			this.gbLanguageTerminal.Size = new System.Drawing.Size(472, 181);
			this.gbLanguageTerminal.TabIndex = 1;
			this.gbLanguageTerminal.TabStop = false;
			this.gbLanguageTerminal.Text = "Language Terminal";
			// deliverToLTControl1
			this.deliverToLTControl1.IsDeliverReturnPackageOptionVisible = true;
			this.deliverToLTControl1.Location = new System.Drawing.Point(6, 19);
			this.deliverToLTControl1.Name = "deliverToLTControl1";
			this.deliverToLTControl1.Size = new System.Drawing.Size(460, 152);
			this.deliverToLTControl1.TabIndex = 0;
			// DeliverPackageToLTForm
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(494, 316);
			this.Controls.Add(this.gbLanguageTerminal);
			this.Controls.Add(this.gbReturnPackage);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeliverHandoffToLTForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Create return package and upload to Language Terminal";
			this.gbReturnPackage.ResumeLayout(false);
			this.gbReturnPackage.PerformLayout();
			this.gbLanguageTerminal.ResumeLayout(false);
			this.ResumeLayout(false);

        }
    }
}
