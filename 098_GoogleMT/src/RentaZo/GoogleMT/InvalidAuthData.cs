/*
 * Shows a fixed-size error dialog saying the entered authentication info is invalid, with an error
 * icon, a title, a message and an OK button.
 */
using System;
using System.Windows.Forms;

namespace RentaZo.GoogleMT
{
    /// <summary>
    /// Summary description for InvalidAuthData.
    /// </summary>
    public class InvalidAuthData : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel panelBgr;
        private System.Windows.Forms.PictureBox errorPicture;
        private System.Windows.Forms.Label contentLbl;
        private System.Windows.Forms.Label titleLbl;
        private System.Windows.Forms.Button okBtn;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public InvalidAuthData()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Replaces the designer's English placeholder texts with strings from the localization
            // helper. Its LangCode is set to eng before any lookup.
            GoogleMTLocalizationHelper localizationHelper = new GoogleMTLocalizationHelper();
            localizationHelper.LangCode = "eng";
            titleLbl.Text = localizationHelper.GetString("GoogleMT.OptionsDialog.InvalidKey.Caption");
            contentLbl.Text = localizationHelper.GetString("GoogleMT.OptionsDialog.InvaliKey.Message");
            this.Text = localizationHelper.GetString("GoogleMT.OptionsDialog.InvalidKey.Title");
        }

        private void okBtn_Click(object sender, System.EventArgs e)
        {
            // When the form is shown with ShowDialog, setting DialogResult closes it and returns
            // OK to the caller.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here when disposing is true; the base form
            // disposes its own controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InvalidAuthData));
            this.panelBgr = new System.Windows.Forms.Panel();
            this.errorPicture = new System.Windows.Forms.PictureBox();
            this.contentLbl = new System.Windows.Forms.Label();
            this.titleLbl = new System.Windows.Forms.Label();
            this.okBtn = new System.Windows.Forms.Button();
            this.panelBgr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBgr
            // 
            this.panelBgr.BackColor = System.Drawing.Color.White;
            this.panelBgr.Controls.Add(this.errorPicture);
            this.panelBgr.Controls.Add(this.contentLbl);
            this.panelBgr.Controls.Add(this.titleLbl);
            this.panelBgr.Location = new System.Drawing.Point(0, 0);
            this.panelBgr.Name = "panelBgr";
            this.panelBgr.Size = new System.Drawing.Size(366, 118);
            this.panelBgr.TabIndex = 0;
            // 
            // errorPicture
            // 
            this.errorPicture.Image = ((System.Drawing.Image)(resources.GetObject("errorPicture.Image")));
            this.errorPicture.InitialImage = null;
            this.errorPicture.Location = new System.Drawing.Point(12, 12);
            this.errorPicture.Name = "errorPicture";
            this.errorPicture.Size = new System.Drawing.Size(32, 32);
            this.errorPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.errorPicture.TabIndex = 2;
            this.errorPicture.TabStop = false;
            // 
            // contentLbl
            // 
            this.contentLbl.Location = new System.Drawing.Point(65, 56);
            this.contentLbl.Name = "contentLbl";
            this.contentLbl.Size = new System.Drawing.Size(288, 47);
            this.contentLbl.TabIndex = 1;
            this.contentLbl.Text = "Your authentication info (for example, username, password, or API key) looks inval" +
    "id. Check if you entered them correctly, and try again.";
            // 
            // titleLbl
            // 
            this.titleLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(1)))), ((int)(((byte)(1)))), ((int)(((byte)(181)))));
            this.titleLbl.Location = new System.Drawing.Point(65, 19);
            this.titleLbl.Name = "titleLbl";
            this.titleLbl.Size = new System.Drawing.Size(288, 21);
            this.titleLbl.TabIndex = 0;
            this.titleLbl.Text = "Invalid authentication info";
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(278, 124);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 24);
            this.okBtn.TabIndex = 1;
            this.okBtn.Text = "&OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // InvalidAuthData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(365, 153);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.panelBgr);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(381, 192);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(381, 192);
            this.Name = "InvalidAuthData";
            this.ShowIcon = false;
            this.Text = "rentaZo";
            this.panelBgr.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorPicture)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
