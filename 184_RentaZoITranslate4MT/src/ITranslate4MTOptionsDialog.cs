/*
 * Settings dialog in which the user enters the API key, can check it against the service, and sets
 * the required-tags option. Checking the key calls Communicator.GetServiceInfo and keeps the
 * returned language and provider lists in fields; editing the key discards them. OK writes the
 * key, the lists and the option into ITranslate4Settings, saves them and tells the host that
 * plugin availability may have changed. Cancel asks for confirmation only after a change. The red
 * asterisk label shows while no languages have been retrieved for the current key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using Bridarix.Utils.GUI;
using Bridarix.Utils;
using RentaZo.Common.Localizer;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.ITranslate4MT
{
    public class ITranslate4MTOptionsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Stays false during construction, so change events fired while the stored values are
        /// loaded neither mark the dialog dirty nor drop query results.
        /// </summary>
        private bool valuesShown;
        /// <summary>
        /// Set by any user edit or key check; only then does Cancel ask for confirmation.
        /// </summary>
        private bool dirty;

        /// <summary>
        /// Lists from the last successful key check, or null if the key has not been checked since
        /// it was last edited; OK treats queriedSrcLangs != null as proof of a successful check.
        /// </summary>
        private List<string> queriedSrcLangs;
        private List<string> queriedTrgLangs;
        private List<StringPair> queriedProviderNames;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblLinkProd;
        private System.Windows.Forms.LinkLabel lnkRetrieveLangs;
        private System.Windows.Forms.TextBox txtKey;
        private System.Windows.Forms.GroupBox gbFormatting;
        private System.Windows.Forms.CheckBox cbInsertRequiredTags;
        private System.Windows.Forms.Button btnCancel;

        public ITranslate4MTOptionsDialog()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // In the designer, the settings singleton is not touched.
            if(DesignHelper.IsDesigning())
                return;

            txtKey.Text = ITranslate4Settings.Instance.APIKey;
            lblLinkProd.Visible = !ITranslate4Settings.Instance.LanguagesLoaded;
            // The check link and asterisk are enabled only for a key that is not blank after
            // trimming.
            lnkRetrieveLangs.Enabled = lblLinkProd.Enabled = txtKey.Text.Trim() != "";
            cbInsertRequiredTags.Checked = ITranslate4Settings.Instance.InsertRequiredTags;
            valuesShown = true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // If the trimmed key differs from the stored one and has not been checked, the user
            // must confirm saving it unchecked; a null stored key counts as "", and a typed " abc
            // " against a stored "abc" counts as unchanged.
            if(txtKey.Text.Trim() != (ITranslate4Settings.Instance.APIKey ?? "").Trim() &&
                queriedSrcLangs == null)
            {
                string captionStr = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Options.ConnectionNotTested.Caption");
                string msgStr     = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Options.ConnectionNotTested.Message");
                DialogResult result = MessageBox.Show(this, msgStr, captionStr, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if(result != DialogResult.OK)
                    return;
            }

            // Settings change only when the key changed or a check succeeded. An unchecked new key
            // clears the stored lists and LanguagesLoaded, so no pair is supported until a check
            // succeeds. A checked key replaces the lists with the queried ones. The key itself is
            // stored as typed, without trimming.
            if(txtKey.Text.Trim() != (ITranslate4Settings.Instance.APIKey ?? "").Trim() ||
                queriedSrcLangs != null)
            {
                ITranslate4Settings.Instance.APIKey = txtKey.Text;

                ITranslate4Settings.Instance.LanguagesLoaded = queriedSrcLangs != null;

                if(queriedSrcLangs == null)
                {
                    ITranslate4Settings.Instance.SrcLangCodes.Clear();
                    ITranslate4Settings.Instance.TrgLangCodes.Clear();
                    ITranslate4Settings.Instance.ProviderNames.Clear();
                }
                else
                {
                    ITranslate4Settings.Instance.SrcLangCodes  = queriedSrcLangs;
                    ITranslate4Settings.Instance.TrgLangCodes  = queriedTrgLangs;
                    ITranslate4Settings.Instance.ProviderNames = queriedProviderNames;
                }
            }

            // The tags option and Save run on every OK, even when the key block above was skipped.
            ITranslate4Settings.Instance.InsertRequiredTags = cbInsertRequiredTags.Checked;

            ITranslate4Settings.Instance.Save();
            // Relies on PluginDirector.Environment having been set before the dialog is shown.
            PluginDirector.environment.PluginAvailabilityChanged();
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if(!dirty)
            {
                Close();
                return;
            }

            string captionStr = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Options.ConfirmCancel.Caption");
            string msgStr     = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Options.ConfirmCancel.Message");
            DialogResult result = MessageBox.Show(this, msgStr, captionStr, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            // btnCancel's DialogResult is Cancel, which would close the modal dialog; resetting it
            // to None keeps the dialog open when the user declines.
            if(result == DialogResult.OK)
                Close();
            else
                this.DialogResult = System.Windows.Forms.DialogResult.None;
        }

        private void txtKey_TextChanged(object sender, EventArgs e)
        {
            if(!valuesShown)
                return;

            dirty = true;

            lnkRetrieveLangs.Enabled = lblLinkProd.Enabled = txtKey.Text.Trim() != "";
            lblLinkProd.Visible = true;
            // A new key invalidates any earlier check, so the lists are dropped and the asterisk
            // shows again.
            queriedSrcLangs = queriedTrgLangs = null;
            queriedProviderNames = null;
        }

        private void lnkRetrieveLangs_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Earlier results are dropped before the call, so after a failed check the fields are
            // null and OK treats the key as unchecked.
            dirty = true;
            queriedSrcLangs = queriedTrgLangs = null;
            queriedProviderNames = null;

            RespServiceInfo respServiceInfo;
            string errStr;
            int result = Communicator.GetServiceInfo(txtKey.Text, out respServiceInfo, out errStr);

            if(result != 0)
            {
                lblLinkProd.Visible = true;

                string captionStr = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Options.ConnTestFail.Caption");
                string msgStr     = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Options.ConnTestFail.Message");
                // The result code and the error text are the first and second format arguments,
                // for example 403 with the localized forbidden text, or -1 with an exception
                // message.
                msgStr = string.Format(msgStr, result, errStr);
                MessageBox.Show(this, msgStr, captionStr, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            queriedSrcLangs  = respServiceInfo.SrcLangCodes;
            queriedTrgLangs  = respServiceInfo.TrgLangCodes;
            queriedProviderNames = respServiceInfo.ProviderNames;
            lblLinkProd.Visible = false;

            string captionStr2 = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Options.ConnTestSucces.Caption");
            string msgStr2     = RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Options.ConnTestSucces.Message");
            MessageBox.Show(this, msgStr2, captionStr2, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void cbInsertRequiredTags_CheckedChanged(object sender, EventArgs e)
        {
            if(!valuesShown)
                return;

            dirty = true;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblLinkProd = new System.Windows.Forms.Label();
            this.lnkRetrieveLangs = new System.Windows.Forms.LinkLabel();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.gbFormatting = new System.Windows.Forms.GroupBox();
            this.cbInsertRequiredTags = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.gbFormatting.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(280, 140);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(84, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lblLinkProd);
            this.groupBox1.Controls.Add(this.lnkRetrieveLangs);
            this.groupBox1.Controls.Add(this.txtKey);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(444, 68);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Online lookup";
            // 
            // lblLinkProd
            // 
            this.lblLinkProd.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblLinkProd.ForeColor = System.Drawing.Color.Red;
            this.lblLinkProd.Location = new System.Drawing.Point(100, 44);
            this.lblLinkProd.Name = "lblLinkProd";
            this.lblLinkProd.Size = new System.Drawing.Size(16, 20);
            this.lblLinkProd.TabIndex = 2;
            this.lblLinkProd.Text = "*";
            // 
            // lnkRetrieveLangs
            // 
            this.lnkRetrieveLangs.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lnkRetrieveLangs.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lnkRetrieveLangs.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lnkRetrieveLangs.Location = new System.Drawing.Point(116, 44);
            this.lnkRetrieveLangs.Name = "lnkRetrieveLangs";
            this.lnkRetrieveLangs.Size = new System.Drawing.Size(320, 20);
            this.lnkRetrieveLangs.TabIndex = 3;
            this.lnkRetrieveLangs.TabStop = true;
            this.lnkRetrieveLangs.Text = "Ch&eck key and retrieve languages";
            this.lnkRetrieveLangs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRetrieveLangs_LinkClicked);
            // 
            // txtKey
            // 
            this.txtKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txtKey.Location = new System.Drawing.Point(116, 20);
            this.txtKey.Name = "txtKey";
            this.txtKey.Size = new System.Drawing.Size(320, 22);
            this.txtKey.TabIndex = 1;
            this.txtKey.TextChanged += new System.EventHandler(this.txtKey_TextChanged);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(8, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "API &key";
            // 
            // gbFormatting
            // 
            this.gbFormatting.Controls.Add(this.cbInsertRequiredTags);
            this.gbFormatting.Location = new System.Drawing.Point(8, 84);
            this.gbFormatting.Name = "gbFormatting";
            this.gbFormatting.Size = new System.Drawing.Size(444, 48);
            this.gbFormatting.TabIndex = 1;
            this.gbFormatting.TabStop = false;
            this.gbFormatting.Text = "Formatting and lookup";
            // 
            // cbInsertRequiredTags
            // 
            this.cbInsertRequiredTags.Location = new System.Drawing.Point(8, 20);
            this.cbInsertRequiredTags.Name = "cbInsertRequiredTags";
            this.cbInsertRequiredTags.Size = new System.Drawing.Size(432, 21);
            this.cbInsertRequiredTags.TabIndex = 0;
            this.cbInsertRequiredTags.Text = "Insert required &tags at the end of the translation";
            this.cbInsertRequiredTags.UseVisualStyleBackColor = true;
            this.cbInsertRequiredTags.CheckedChanged += new System.EventHandler(this.cbInsertRequiredTags_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(368, 140);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(84, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ITranslate4MTOptionsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 171);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.gbFormatting);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ITranslate4MTOptionsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "iTranslate4.eu plugin settings";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbFormatting.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
