/*
 * Modal dialog that reads a certificate file as UTF-8 text and exposes the accepted text through
 * the public Certificate field for the caller to read after it closes. Browsing only stores the
 * text in fileContent. Import copies it into Certificate, Remove clears both, and OK or Cancel set
 * DialogResult. modifyCertificateStatusText shows one of two label-and-icon pairs, which the
 * layout places at the same spot, so only visibility decides which is seen. After a successful
 * browse, OK and Remove are disabled until Import is pressed.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Bridarix.Utils;

namespace RentaZo.GoogleAdvancedMT
{
    public class GoogleAdvancedMTUploadCertificateForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the incoming certificate text and whatever text the user last accepted; null or
        /// empty means none.
        /// </summary>
        public string Certificate;
        /// <summary>
        /// Text of the last file read by Browse, waiting for Import; it never reaches Certificate
        /// without Import.
        /// </summary>
        private string fileContent;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label select_lbl;
        private System.Windows.Forms.Button browse_btn;
        private System.Windows.Forms.TextBox certificate_tb;
        private System.Windows.Forms.Button import_btn;
        private System.Windows.Forms.Button remove_btn;
        private System.Windows.Forms.Button ok_btn;
        private System.Windows.Forms.PictureBox noCertificate_pb;
        private System.Windows.Forms.Label noCertificate_lbl;
        private System.Windows.Forms.Label isCertificate_lbl;
        private System.Windows.Forms.PictureBox isCertificate_pb;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox certificate_groupbox;
        private System.Windows.Forms.Button cancel_btn;

        /// <summary>
        /// InitializeComponent must run first, because the localization and state code below use
        /// the controls it creates. Import starts disabled, and Remove is enabled only when a
        /// certificate was passed in.
        /// </summary>
        public GoogleAdvancedMTUploadCertificateForm(string certificate)
        {
            this.Certificate = certificate;
            this.InitializeComponent();

            // Replaces the designer's English texts with localized resource strings, including the
            // form title.
            this.localizeContent();
            certificate_tb.ReadOnly = true;
            modifyCertificateStatusText();

            import_btn.Enabled = false;
            if (string.IsNullOrEmpty(this.Certificate))
            {
                this.remove_btn.Enabled = false;
                return;
            }

            this.remove_btn.Enabled = true;
        }

        private void localizeContent()
        {
            this.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("advancedTitle");
            this.select_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("select_lbl");
            this.browse_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("browse_btn");
            certificate_tb.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("certificate_tb");
            this.import_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("import_btn");
            this.remove_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("remove_btn");
            this.cancel_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("cancel_btn");
            isCertificate_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("isCertificate_lbl");
            noCertificate_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("noCertificate_lbl");
            this.ok_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("ok_btn");
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it, and the caller then reads Certificate.
        /// </summary>
        private void ok_btn_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Drops both the accepted text and any pending file text, then switches the status to the
        /// no-certificate pair.
        /// </summary>
        private void remove_btn_Click(object sender, EventArgs e)
        {
            this.Certificate = null;
            this.fileContent = null;
            modifyCertificateStatusText();
        }

        /// <summary>
        /// Commits the pending file text, puts the path box back to the grey placeholder and
        /// re-enables OK and Remove. If fileContent is null, Certificate becomes null.
        /// </summary>
        private void import_btn_Click(object sender, EventArgs e)
        {
            this.Certificate = fileContent;
            modifyCertificateStatusText();
            import_btn.Enabled = false;
            this.remove_btn.Enabled = true;
            this.ok_btn.Enabled = true;
            certificate_tb.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("certificate_tb");
            certificate_tb.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            ok_btn.Focus();
        }

        private void cancel_btn_Click(object sender, EventArgs e)
        {
            // Cancel does not restore Certificate, so a caller that accepts only OK should ignore
            // Certificate on Cancel.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Responsible for showing the required text under the groupbox <see cref="certificate_groupbox"/>. 
        /// </summary>
        private void modifyCertificateStatusText()
        {
            // Null and empty text both count as no certificate.
            if (string.IsNullOrEmpty(Certificate))
            {
                noCertificate_lbl.Visible = true;
                noCertificate_pb.Visible = true;
                isCertificate_lbl.Visible = isCertificate_pb.Visible = false;
                return;
            }

            noCertificate_lbl.Visible = noCertificate_pb.Visible = false;
            isCertificate_lbl.Visible = isCertificate_pb.Visible = true;
        }

        /// <summary>
        /// Allows user to select a PEM certificate from their local machine
        /// to upload for Advanced mode.
        /// </summary>
        private void fileSelect_btn_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openfiledialog = new OpenFileDialog())
            {
                openfiledialog.RestoreDirectory = true;
                // A single filter entry that covers four extensions. The content itself is not
                // checked to be PEM.
                openfiledialog.Filter = "PEM certificate | *.cer; *.crt; *.pem; *.key";
                if (openfiledialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var fileName = openfiledialog.FileName;
                    // The stream from the dialog is closed at once, and the contents are read
                    // again by path below.
                    System.IO.Stream fileStream = openfiledialog.OpenFile();
                    fileStream.Dispose();
                    // The path shows in black while it is pending; Import or a read failure resets
                    // it to the grey placeholder.
                    this.certificate_tb.ForeColor = Color.Black;
                    this.certificate_tb.Text = fileName;

                    try
                    {
                        byte[] bytesRepresentingFile = System.IO.File.ReadAllBytes(fileName);
                        fileContent = Encoding.UTF8.GetString(bytesRepresentingFile);
                        // A pending file forces a choice: Import becomes the only way forward, and
                        // OK and Remove stay off until it is pressed.
                        import_btn.Enabled = true;
                        remove_btn.Enabled = false;
                        ok_btn.Enabled = false;
                    }
                    catch (Exception ex)
                    {
                        // A read failure throws away the pending text and returns to the state
                        // before Browse. Remove follows whether a certificate is already accepted,
                        // and OK is re-enabled before the error message appears.
                        fileContent = null;
                        import_btn.Enabled = false;
                        remove_btn.Enabled = !string.IsNullOrEmpty(this.Certificate);
                        ok_btn.Enabled = true;
                        certificate_tb.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("certificate_tb");
                        certificate_tb.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
                        modifyCertificateStatusText();
                        MessageBox.Show(this, ex.Message);
                    }
                }
            }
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
        /// Designer layout. Browse is wired to fileSelect_btn_Click, and both label-and-icon pairs
        /// sit at (41,100) and (15,101). The form has a fixed size of 534×245.
        /// </summary>
        private void InitializeComponent()
        {
            this.select_lbl = new System.Windows.Forms.Label();
            this.browse_btn = new System.Windows.Forms.Button();
            this.certificate_tb = new System.Windows.Forms.TextBox();
            this.import_btn = new System.Windows.Forms.Button();
            this.remove_btn = new System.Windows.Forms.Button();
            this.ok_btn = new System.Windows.Forms.Button();
            this.noCertificate_lbl = new System.Windows.Forms.Label();
            this.isCertificate_lbl = new System.Windows.Forms.Label();
            this.isCertificate_pb = new System.Windows.Forms.PictureBox();
            this.noCertificate_pb = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.certificate_groupbox = new System.Windows.Forms.GroupBox();
            this.cancel_btn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.isCertificate_pb)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.noCertificate_pb)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.certificate_groupbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // select_lbl
            // 
            this.select_lbl.AutoSize = true;
            this.select_lbl.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.select_lbl.Location = new System.Drawing.Point(11, 10);
            this.select_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.select_lbl.Name = "select_lbl";
            this.select_lbl.Size = new System.Drawing.Size(289, 20);
            this.select_lbl.TabIndex = 0;
            this.select_lbl.Text = "Select your public certificate (PEM format)";
            // 
            // browse_btn
            // 
            this.browse_btn.Location = new System.Drawing.Point(11, 38);
            this.browse_btn.Margin = new System.Windows.Forms.Padding(4);
            this.browse_btn.Name = "browse_btn";
            this.browse_btn.Size = new System.Drawing.Size(100, 27);
            this.browse_btn.TabIndex = 1;
            this.browse_btn.Text = "Browse...";
            this.browse_btn.UseVisualStyleBackColor = true;
            this.browse_btn.Click += new System.EventHandler(this.fileSelect_btn_Click);
            // 
            // certificate_tb
            // 
            this.certificate_tb.BackColor = System.Drawing.SystemColors.Control;
            this.certificate_tb.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.certificate_tb.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.certificate_tb.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.certificate_tb.Location = new System.Drawing.Point(4, 9);
            this.certificate_tb.Margin = new System.Windows.Forms.Padding(4);
            this.certificate_tb.MinimumSize = new System.Drawing.Size(347, 18);
            this.certificate_tb.Name = "certificate_tb";
            this.certificate_tb.Size = new System.Drawing.Size(347, 22);
            this.certificate_tb.TabIndex = 2;
            // 
            // import_btn
            // 
            this.import_btn.Location = new System.Drawing.Point(243, 71);
            this.import_btn.Margin = new System.Windows.Forms.Padding(4);
            this.import_btn.Name = "import_btn";
            this.import_btn.Size = new System.Drawing.Size(104, 25);
            this.import_btn.TabIndex = 3;
            this.import_btn.Text = "&Import";
            this.import_btn.UseVisualStyleBackColor = true;
            this.import_btn.Click += new System.EventHandler(this.import_btn_Click);
            // 
            // remove_btn
            // 
            this.remove_btn.Location = new System.Drawing.Point(355, 71);
            this.remove_btn.Margin = new System.Windows.Forms.Padding(4, 4, 11, 4);
            this.remove_btn.Name = "remove_btn";
            this.remove_btn.Size = new System.Drawing.Size(104, 25);
            this.remove_btn.TabIndex = 4;
            this.remove_btn.Text = "&Remove";
            this.remove_btn.UseVisualStyleBackColor = true;
            this.remove_btn.Click += new System.EventHandler(this.remove_btn_Click);
            // 
            // ok_btn
            // 
            this.ok_btn.Location = new System.Drawing.Point(293, 159);
            this.ok_btn.Margin = new System.Windows.Forms.Padding(4);
            this.ok_btn.Name = "ok_btn";
            this.ok_btn.Size = new System.Drawing.Size(100, 30);
            this.ok_btn.TabIndex = 5;
            this.ok_btn.Text = "&OK";
            this.ok_btn.UseVisualStyleBackColor = true;
            this.ok_btn.Click += new System.EventHandler(this.ok_btn_Click);
            // 
            // noCertificate_lbl
            // 
            this.noCertificate_lbl.AutoSize = true;
            this.noCertificate_lbl.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.noCertificate_lbl.Location = new System.Drawing.Point(41, 100);
            this.noCertificate_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.noCertificate_lbl.Name = "noCertificate_lbl";
            this.noCertificate_lbl.Size = new System.Drawing.Size(170, 21);
            this.noCertificate_lbl.TabIndex = 8;
            this.noCertificate_lbl.Text = "Certificate is not in use.";
            // 
            // isCertificate_lbl
            // 
            this.isCertificate_lbl.AutoSize = true;
            this.isCertificate_lbl.Font = new System.Drawing.Font("Segoe UI", 9.5F);
            this.isCertificate_lbl.Location = new System.Drawing.Point(41, 100);
            this.isCertificate_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.isCertificate_lbl.Name = "isCertificate_lbl";
            this.isCertificate_lbl.Size = new System.Drawing.Size(143, 21);
            this.isCertificate_lbl.TabIndex = 9;
            this.isCertificate_lbl.Text = "Certificate is in use.";
            // 
            // isCertificate_pb
            // 
            this.isCertificate_pb.BackColor = System.Drawing.Color.Transparent;
            this.isCertificate_pb.Image = global::RentaZo.GoogleAdvancedMT.Properties.Resources.greenTick;
            this.isCertificate_pb.Location = new System.Drawing.Point(15, 101);
            this.isCertificate_pb.Margin = new System.Windows.Forms.Padding(4);
            this.isCertificate_pb.Name = "isCertificate_pb";
            this.isCertificate_pb.Size = new System.Drawing.Size(21, 20);
            this.isCertificate_pb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.isCertificate_pb.TabIndex = 10;
            this.isCertificate_pb.TabStop = false;
            // 
            // noCertificate_pb
            // 
            this.noCertificate_pb.BackColor = System.Drawing.Color.Transparent;
            this.noCertificate_pb.Image = global::RentaZo.GoogleAdvancedMT.Properties.Resources.info;
            this.noCertificate_pb.Location = new System.Drawing.Point(15, 101);
            this.noCertificate_pb.Margin = new System.Windows.Forms.Padding(4);
            this.noCertificate_pb.Name = "noCertificate_pb";
            this.noCertificate_pb.Size = new System.Drawing.Size(21, 20);
            this.noCertificate_pb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.noCertificate_pb.TabIndex = 6;
            this.noCertificate_pb.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.certificate_groupbox);
            this.groupBox1.Controls.Add(this.select_lbl);
            this.groupBox1.Controls.Add(this.isCertificate_lbl);
            this.groupBox1.Controls.Add(this.isCertificate_pb);
            this.groupBox1.Controls.Add(this.browse_btn);
            this.groupBox1.Controls.Add(this.noCertificate_lbl);
            this.groupBox1.Controls.Add(this.import_btn);
            this.groupBox1.Controls.Add(this.noCertificate_pb);
            this.groupBox1.Controls.Add(this.remove_btn);
            this.groupBox1.Location = new System.Drawing.Point(15, 15);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(488, 134);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            // 
            // certificate_groupbox
            // 
            this.certificate_groupbox.Controls.Add(this.certificate_tb);
            this.certificate_groupbox.Location = new System.Drawing.Point(120, 31);
            this.certificate_groupbox.Margin = new System.Windows.Forms.Padding(4);
            this.certificate_groupbox.Name = "certificate_groupbox";
            this.certificate_groupbox.Padding = new System.Windows.Forms.Padding(4);
            this.certificate_groupbox.Size = new System.Drawing.Size(357, 34);
            this.certificate_groupbox.TabIndex = 11;
            this.certificate_groupbox.TabStop = false;
            // 
            // cancel_btn
            // 
            this.cancel_btn.Location = new System.Drawing.Point(402, 159);
            this.cancel_btn.Margin = new System.Windows.Forms.Padding(4);
            this.cancel_btn.Name = "cancel_btn";
            this.cancel_btn.Size = new System.Drawing.Size(100, 30);
            this.cancel_btn.TabIndex = 7;
            this.cancel_btn.Text = "&Cancel";
            this.cancel_btn.UseVisualStyleBackColor = true;
            this.cancel_btn.Click += new System.EventHandler(this.cancel_btn_Click);
            // 
            // GoogleAdvancedMTUploadCertificateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(516, 198);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cancel_btn);
            this.Controls.Add(this.ok_btn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(534, 245);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(534, 245);
            this.Name = "GoogleAdvancedMTUploadCertificateForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced authentication";
            ((System.ComponentModel.ISupportInitialize)(this.isCertificate_pb)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.noCertificate_pb)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.certificate_groupbox.ResumeLayout(false);
            this.certificate_groupbox.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
