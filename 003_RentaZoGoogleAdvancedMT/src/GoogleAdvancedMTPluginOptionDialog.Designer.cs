namespace RentaZo.GoogleAdvancedMT
{
    partial class GoogleAdvancedMTPluginOptionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
          this.auth_grBox = new System.Windows.Forms.GroupBox();
          this.checkLogin_btn = new System.Windows.Forms.Button();
          this.addCertificateLink = new System.Windows.Forms.LinkLabel();
          this.regionCbx = new System.Windows.Forms.ComboBox();
          this.regioLbl = new System.Windows.Forms.Label();
          this.auth_faild_lbl = new System.Windows.Forms.Label();
          this.auth_success_lb = new System.Windows.Forms.Label();
          this.json_tb = new System.Windows.Forms.TextBox();
          this.browse_btn = new System.Windows.Forms.Button();
          this.aut_lbl = new System.Windows.Forms.Label();
          this.gloss_model_grBox = new System.Windows.Forms.GroupBox();
          this.glossaryCreationLink = new System.Windows.Forms.LinkLabel();
          this.noModels_lbl = new System.Windows.Forms.Label();
          this.noGlossary_lbl = new System.Windows.Forms.Label();
          this.glossary_description_lbl = new System.Windows.Forms.Label();
          this.glossary_cbx = new System.Windows.Forms.ComboBox();
          this.glossary_text = new System.Windows.Forms.Label();
          this.models_description_lbl = new System.Windows.Forms.Label();
          this.model_ccb = new RentaZo.GoogleAdvancedMT.CheckComboBox();
          this.models_text = new System.Windows.Forms.Label();
          this.formatting_grBox = new System.Windows.Forms.GroupBox();
          this.xml_btn = new System.Windows.Forms.RadioButton();
          this.html_btn = new System.Windows.Forms.RadioButton();
          this.fomatting_text_lbl = new System.Windows.Forms.Label();
          this.txtExclusionRegex = new System.Windows.Forms.TextBox();
          this.regex_text_lbl = new System.Windows.Forms.Label();
          this.insertTagAtTheEnd_chbx = new System.Windows.Forms.CheckBox();
          this.tagUsageCbx = new System.Windows.Forms.ComboBox();
          this.help_btn = new System.Windows.Forms.Button();
          this.cancel_btn = new System.Windows.Forms.Button();
          this.ok_btn = new System.Windows.Forms.Button();
          this.auth_grBox.SuspendLayout();
          this.gloss_model_grBox.SuspendLayout();
          this.formatting_grBox.SuspendLayout();
          this.SuspendLayout();
          // 
          // auth_grBox
          // 
          this.auth_grBox.Controls.Add(this.checkLogin_btn);
          this.auth_grBox.Controls.Add(this.addCertificateLink);
          this.auth_grBox.Controls.Add(this.regionCbx);
          this.auth_grBox.Controls.Add(this.regioLbl);
          this.auth_grBox.Controls.Add(this.auth_faild_lbl);
          this.auth_grBox.Controls.Add(this.auth_success_lb);
          this.auth_grBox.Controls.Add(this.json_tb);
          this.auth_grBox.Controls.Add(this.browse_btn);
          this.auth_grBox.Controls.Add(this.aut_lbl);
          this.auth_grBox.Font = new System.Drawing.Font("Segoe UI", 9F);
          this.auth_grBox.Location = new System.Drawing.Point(9, 15);
          this.auth_grBox.Name = "auth_grBox";
          this.auth_grBox.Size = new System.Drawing.Size(452, 150);
          this.auth_grBox.TabIndex = 0;
          this.auth_grBox.TabStop = false;
          this.auth_grBox.Text = "Authentication";
          // 
          // checkLogin_btn
          // 
          this.checkLogin_btn.Location = new System.Drawing.Point(8, 122);
          this.checkLogin_btn.Name = "checkLogin_btn";
          this.checkLogin_btn.Size = new System.Drawing.Size(88, 22);
          this.checkLogin_btn.TabIndex = 5;
          this.checkLogin_btn.Text = "Verify";
          this.checkLogin_btn.UseVisualStyleBackColor = true;
          this.checkLogin_btn.Click += new System.EventHandler(this.checkLogin_btn_Click);
          // 
          // addCertificateLink
          // 
          this.addCertificateLink.AutoSize = true;
          this.addCertificateLink.LinkArea = new System.Windows.Forms.LinkArea(0, 50);
          this.addCertificateLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
          this.addCertificateLink.Location = new System.Drawing.Point(123, 107);
          this.addCertificateLink.Name = "addCertificateLink";
          this.addCertificateLink.Size = new System.Drawing.Size(236, 21);
          this.addCertificateLink.TabIndex = 4;
          this.addCertificateLink.TabStop = true;
          this.addCertificateLink.Text = "Select your public certificate (PEM format).";
          this.addCertificateLink.UseCompatibleTextRendering = true;
          this.addCertificateLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.addCertificateLink_LinkClicked);
          // 
          // regionCbx
          // 
          this.regionCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.regionCbx.FormattingEnabled = true;
          this.regionCbx.Location = new System.Drawing.Point(122, 82);
          this.regionCbx.Name = "regionCbx";
          this.regionCbx.Size = new System.Drawing.Size(321, 23);
          this.regionCbx.TabIndex = 3;
          this.regionCbx.SelectedIndexChanged += new System.EventHandler(this.regionCbx_SelectedIndexChanged);
          // 
          // regioLbl
          // 
          this.regioLbl.Location = new System.Drawing.Point(8, 85);
          this.regioLbl.Name = "regioLbl";
          this.regioLbl.Size = new System.Drawing.Size(112, 33);
          this.regioLbl.TabIndex = 6;
          this.regioLbl.Text = "Regional endpoint";
          // 
          // auth_faild_lbl
          // 
          this.auth_faild_lbl.Font = new System.Drawing.Font("Segoe UI", 8F);
          this.auth_faild_lbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(63)))), ((int)(((byte)(63)))));
          this.auth_faild_lbl.Location = new System.Drawing.Point(122, 128);
          this.auth_faild_lbl.Name = "auth_faild_lbl";
          this.auth_faild_lbl.Size = new System.Drawing.Size(314, 13);
          this.auth_faild_lbl.TabIndex = 4;
          this.auth_faild_lbl.Text = "Authentication failed.";
          this.auth_faild_lbl.Visible = false;
          // 
          // auth_success_lb
          // 
          this.auth_success_lb.Font = new System.Drawing.Font("Segoe UI", 8F);
          this.auth_success_lb.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(6)))), ((int)(((byte)(153)))), ((int)(((byte)(90)))));
          this.auth_success_lb.Location = new System.Drawing.Point(122, 128);
          this.auth_success_lb.Name = "auth_success_lb";
          this.auth_success_lb.Size = new System.Drawing.Size(314, 13);
          this.auth_success_lb.TabIndex = 3;
          this.auth_success_lb.Text = "Authentication successful.";
          this.auth_success_lb.Visible = false;
          // 
          // json_tb
          // 
          this.json_tb.Font = new System.Drawing.Font("Segoe UI", 9.5F);
          this.json_tb.Location = new System.Drawing.Point(122, 54);
          this.json_tb.Name = "json_tb";
          this.json_tb.Size = new System.Drawing.Size(321, 24);
          this.json_tb.TabIndex = 2;
          // 
          // browse_btn
          // 
          this.browse_btn.Location = new System.Drawing.Point(8, 56);
          this.browse_btn.Name = "browse_btn";
          this.browse_btn.Size = new System.Drawing.Size(88, 22);
          this.browse_btn.TabIndex = 1;
          this.browse_btn.Text = "Browse...";
          this.browse_btn.UseVisualStyleBackColor = true;
          this.browse_btn.Click += new System.EventHandler(this.browse_btn_Click);
          // 
          // aut_lbl
          // 
          this.aut_lbl.Font = new System.Drawing.Font("Segoe UI", 8.5F);
          this.aut_lbl.Location = new System.Drawing.Point(5, 21);
          this.aut_lbl.Name = "aut_lbl";
          this.aut_lbl.Size = new System.Drawing.Size(435, 30);
          this.aut_lbl.TabIndex = 0;
          this.aut_lbl.Text = "Select the service account\'s .json file you downloaded from Google Cloud Platform" +
    ".";
          // 
          // gloss_model_grBox
          // 
          this.gloss_model_grBox.Controls.Add(this.glossaryCreationLink);
          this.gloss_model_grBox.Controls.Add(this.noModels_lbl);
          this.gloss_model_grBox.Controls.Add(this.noGlossary_lbl);
          this.gloss_model_grBox.Controls.Add(this.glossary_description_lbl);
          this.gloss_model_grBox.Controls.Add(this.glossary_cbx);
          this.gloss_model_grBox.Controls.Add(this.glossary_text);
          this.gloss_model_grBox.Controls.Add(this.models_description_lbl);
          this.gloss_model_grBox.Controls.Add(this.model_ccb);
          this.gloss_model_grBox.Controls.Add(this.models_text);
          this.gloss_model_grBox.Font = new System.Drawing.Font("Segoe UI", 9F);
          this.gloss_model_grBox.Location = new System.Drawing.Point(9, 171);
          this.gloss_model_grBox.Name = "gloss_model_grBox";
          this.gloss_model_grBox.Size = new System.Drawing.Size(452, 202);
          this.gloss_model_grBox.TabIndex = 1;
          this.gloss_model_grBox.TabStop = false;
          this.gloss_model_grBox.Text = "AutoML custom models and glossary";
          // 
          // glossaryCreationLink
          // 
          this.glossaryCreationLink.AutoSize = true;
          this.glossaryCreationLink.Font = new System.Drawing.Font("Segoe UI", 9F);
          this.glossaryCreationLink.LinkArea = new System.Windows.Forms.LinkArea(45, 56);
          this.glossaryCreationLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
          this.glossaryCreationLink.Location = new System.Drawing.Point(7, 175);
          this.glossaryCreationLink.Name = "glossaryCreationLink";
          this.glossaryCreationLink.Size = new System.Drawing.Size(284, 21);
          this.glossaryCreationLink.TabIndex = 9;
          this.glossaryCreationLink.TabStop = true;
          this.glossaryCreationLink.Text = "If you can’t find your glossary in the list, create one.";
          this.glossaryCreationLink.UseCompatibleTextRendering = true;
          this.glossaryCreationLink.Visible = false;
          this.glossaryCreationLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.glossaryCreationLink_LinkClicked);
          // 
          // noModels_lbl
          // 
          this.noModels_lbl.Location = new System.Drawing.Point(5, 36);
          this.noModels_lbl.Name = "noModels_lbl";
          this.noModels_lbl.Size = new System.Drawing.Size(438, 25);
          this.noModels_lbl.TabIndex = 7;
          this.noModels_lbl.Text = "No quavaFen model available";
          // 
          // noGlossary_lbl
          // 
          this.noGlossary_lbl.Location = new System.Drawing.Point(5, 128);
          this.noGlossary_lbl.Name = "noGlossary_lbl";
          this.noGlossary_lbl.Size = new System.Drawing.Size(438, 23);
          this.noGlossary_lbl.TabIndex = 7;
          this.noGlossary_lbl.Text = "No glossary available";
          // 
          // glossary_description_lbl
          // 
          this.glossary_description_lbl.Location = new System.Drawing.Point(8, 152);
          this.glossary_description_lbl.Name = "glossary_description_lbl";
          this.glossary_description_lbl.Size = new System.Drawing.Size(438, 23);
          this.glossary_description_lbl.TabIndex = 8;
          this.glossary_description_lbl.Text = "Choose a glossary from the list if needed.";
          this.glossary_description_lbl.Visible = false;
          // 
          // glossary_cbx
          // 
          this.glossary_cbx.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
          this.glossary_cbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.glossary_cbx.FormattingEnabled = true;
          this.glossary_cbx.Location = new System.Drawing.Point(8, 128);
          this.glossary_cbx.Name = "glossary_cbx";
          this.glossary_cbx.Size = new System.Drawing.Size(435, 24);
          this.glossary_cbx.TabIndex = 4;
          this.glossary_cbx.Visible = false;
          this.glossary_cbx.SelectedIndexChanged += new System.EventHandler(this.glossary_cbx_SelectedIndexChanged);
          this.glossary_cbx.DropDownClosed += new System.EventHandler(this.glossary_cbx_DropDownClosed);
          // 
          // glossary_text
          // 
          this.glossary_text.Location = new System.Drawing.Point(5, 111);
          this.glossary_text.Name = "glossary_text";
          this.glossary_text.Size = new System.Drawing.Size(438, 16);
          this.glossary_text.TabIndex = 3;
          this.glossary_text.Text = "Glossary:";
          // 
          // models_description_lbl
          // 
          this.models_description_lbl.Location = new System.Drawing.Point(5, 61);
          this.models_description_lbl.Name = "models_description_lbl";
          this.models_description_lbl.Size = new System.Drawing.Size(441, 45);
          this.models_description_lbl.TabIndex = 6;
          this.models_description_lbl.Text = "Google will use the general model.";
          // 
          // model_ccb
          // 
          this.model_ccb.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
          this.model_ccb.DropDownHeight = 1;
          this.model_ccb.FormattingEnabled = true;
          this.model_ccb.IntegralHeight = false;
          this.model_ccb.Location = new System.Drawing.Point(8, 36);
          this.model_ccb.Name = "model_ccb";
          this.model_ccb.Size = new System.Drawing.Size(435, 24);
          this.model_ccb.TabIndex = 1;
          this.model_ccb.Text = "- No custom model selected -";
          this.model_ccb.Visible = false;
          // 
          // models_text
          // 
          this.models_text.Location = new System.Drawing.Point(5, 21);
          this.models_text.Name = "models_text";
          this.models_text.Size = new System.Drawing.Size(438, 16);
          this.models_text.TabIndex = 0;
          this.models_text.Text = "Custom models:";
          // 
          // formatting_grBox
          // 
          this.formatting_grBox.Controls.Add(this.xml_btn);
          this.formatting_grBox.Controls.Add(this.html_btn);
          this.formatting_grBox.Controls.Add(this.fomatting_text_lbl);
          this.formatting_grBox.Controls.Add(this.txtExclusionRegex);
          this.formatting_grBox.Controls.Add(this.regex_text_lbl);
          this.formatting_grBox.Controls.Add(this.insertTagAtTheEnd_chbx);
          this.formatting_grBox.Controls.Add(this.tagUsageCbx);
          this.formatting_grBox.Font = new System.Drawing.Font("Segoe UI", 9F);
          this.formatting_grBox.Location = new System.Drawing.Point(9, 374);
          this.formatting_grBox.Name = "formatting_grBox";
          this.formatting_grBox.Size = new System.Drawing.Size(452, 237);
          this.formatting_grBox.TabIndex = 2;
          this.formatting_grBox.TabStop = false;
          this.formatting_grBox.Text = "Formatting and lookup";
          // 
          // xml_btn
          // 
          this.xml_btn.AutoSize = true;
          this.xml_btn.Location = new System.Drawing.Point(8, 209);
          this.xml_btn.Name = "xml_btn";
          this.xml_btn.Size = new System.Drawing.Size(49, 19);
          this.xml_btn.TabIndex = 13;
          this.xml_btn.TabStop = true;
          this.xml_btn.Text = "XML";
          this.xml_btn.UseVisualStyleBackColor = true;
          this.xml_btn.CheckedChanged += new System.EventHandler(this.xml_btn_CheckedChanged);
          // 
          // html_btn
          // 
          this.html_btn.AutoSize = true;
          this.html_btn.Location = new System.Drawing.Point(8, 187);
          this.html_btn.Name = "html_btn";
          this.html_btn.Size = new System.Drawing.Size(57, 19);
          this.html_btn.TabIndex = 12;
          this.html_btn.TabStop = true;
          this.html_btn.Text = "HTML";
          this.html_btn.UseVisualStyleBackColor = true;
          this.html_btn.CheckedChanged += new System.EventHandler(this.html_btn_CheckedChanged);
          // 
          // fomatting_text_lbl
          // 
          this.fomatting_text_lbl.Location = new System.Drawing.Point(5, 168);
          this.fomatting_text_lbl.Name = "fomatting_text_lbl";
          this.fomatting_text_lbl.Size = new System.Drawing.Size(432, 16);
          this.fomatting_text_lbl.TabIndex = 4;
          this.fomatting_text_lbl.Text = "Request format:";
          // 
          // txtExclusionRegex
          // 
          this.txtExclusionRegex.Location = new System.Drawing.Point(8, 104);
          this.txtExclusionRegex.Name = "txtExclusionRegex";
          this.txtExclusionRegex.Size = new System.Drawing.Size(435, 23);
          this.txtExclusionRegex.TabIndex = 11;
          this.txtExclusionRegex.TextChanged += new System.EventHandler(this.txtExclusionRegex_TextChanged);
          // 
          // regex_text_lbl
          // 
          this.regex_text_lbl.Location = new System.Drawing.Point(5, 85);
          this.regex_text_lbl.Name = "regex_text_lbl";
          this.regex_text_lbl.Size = new System.Drawing.Size(435, 16);
          this.regex_text_lbl.TabIndex = 2;
          this.regex_text_lbl.Text = "Do not translate segments that match the following regex:";
          // 
          // insertTagAtTheEnd_chbx
          // 
          this.insertTagAtTheEnd_chbx.Location = new System.Drawing.Point(8, 49);
          this.insertTagAtTheEnd_chbx.Name = "insertTagAtTheEnd_chbx";
          this.insertTagAtTheEnd_chbx.Size = new System.Drawing.Size(435, 24);
          this.insertTagAtTheEnd_chbx.TabIndex = 10;
          this.insertTagAtTheEnd_chbx.Text = "Insert required tags at the end of translation";
          this.insertTagAtTheEnd_chbx.UseVisualStyleBackColor = true;
          this.insertTagAtTheEnd_chbx.CheckedChanged += new System.EventHandler(this.insertTagAtTheEnd_chbx_CheckedChanged);
          // 
          // tagUsageCbx
          // 
          this.tagUsageCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
          this.tagUsageCbx.FormattingEnabled = true;
          this.tagUsageCbx.Location = new System.Drawing.Point(8, 21);
          this.tagUsageCbx.Name = "tagUsageCbx";
          this.tagUsageCbx.Size = new System.Drawing.Size(435, 23);
          this.tagUsageCbx.TabIndex = 0;
          this.tagUsageCbx.SelectedIndexChanged += new System.EventHandler(this.tagUsageCbx_SelectedIndexChanged);
          // 
          // help_btn
          // 
          this.help_btn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.help_btn.Location = new System.Drawing.Point(386, 615);
          this.help_btn.Name = "help_btn";
          this.help_btn.Size = new System.Drawing.Size(75, 24);
          this.help_btn.TabIndex = 16;
          this.help_btn.Text = "&Help";
          this.help_btn.UseVisualStyleBackColor = true;
          this.help_btn.Click += new System.EventHandler(this.help_btn_Click);
          // 
          // cancel_btn
          // 
          this.cancel_btn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.cancel_btn.Location = new System.Drawing.Point(301, 615);
          this.cancel_btn.Name = "cancel_btn";
          this.cancel_btn.Size = new System.Drawing.Size(75, 23);
          this.cancel_btn.TabIndex = 14;
          this.cancel_btn.Text = "&Cancel";
          this.cancel_btn.UseVisualStyleBackColor = true;
          this.cancel_btn.Click += new System.EventHandler(this.cancel_btn_Click);
          // 
          // ok_btn
          // 
          this.ok_btn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this.ok_btn.Location = new System.Drawing.Point(220, 615);
          this.ok_btn.Name = "ok_btn";
          this.ok_btn.Size = new System.Drawing.Size(75, 23);
          this.ok_btn.TabIndex = 14;
          this.ok_btn.Text = "&OK";
          this.ok_btn.UseVisualStyleBackColor = true;
          this.ok_btn.Click += new System.EventHandler(this.ok_btn_Click);
          // 
          // GoogleAdvancedMTPluginOptionDialog
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.ClientSize = new System.Drawing.Size(470, 641);
          this.Controls.Add(this.ok_btn);
          this.Controls.Add(this.cancel_btn);
          this.Controls.Add(this.help_btn);
          this.Controls.Add(this.formatting_grBox);
          this.Controls.Add(this.gloss_model_grBox);
          this.Controls.Add(this.auth_grBox);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
          this.Name = "GoogleAdvancedMTPluginOptionDialog";
          this.ShowIcon = false;
          this.Text = "Google Cloud Translation Advanced plugin settings";
          this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GoogleAdvancedMTPluginOptionDialog_FormClosing);
          this.auth_grBox.ResumeLayout(false);
          this.auth_grBox.PerformLayout();
          this.gloss_model_grBox.ResumeLayout(false);
          this.gloss_model_grBox.PerformLayout();
          this.formatting_grBox.ResumeLayout(false);
          this.formatting_grBox.PerformLayout();
          this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox auth_grBox;
        private System.Windows.Forms.Label auth_faild_lbl;
        private System.Windows.Forms.Label auth_success_lb;
        private System.Windows.Forms.TextBox json_tb;
        private System.Windows.Forms.Button browse_btn;
        private System.Windows.Forms.Label aut_lbl;
        private System.Windows.Forms.GroupBox gloss_model_grBox;
        private System.Windows.Forms.Label noModels_lbl;
        private System.Windows.Forms.Label noGlossary_lbl;
        private System.Windows.Forms.Label glossary_description_lbl;
        private System.Windows.Forms.ComboBox glossary_cbx;
        private System.Windows.Forms.Label glossary_text;
        private System.Windows.Forms.Label models_description_lbl;
        private RentaZo.GoogleAdvancedMT.CheckComboBox model_ccb;
        private System.Windows.Forms.Label models_text;
        private System.Windows.Forms.GroupBox formatting_grBox;
        private System.Windows.Forms.RadioButton xml_btn;
        private System.Windows.Forms.RadioButton html_btn;
        private System.Windows.Forms.Label fomatting_text_lbl;
        private System.Windows.Forms.TextBox txtExclusionRegex;
        private System.Windows.Forms.Label regex_text_lbl;
        private System.Windows.Forms.CheckBox insertTagAtTheEnd_chbx;
        private System.Windows.Forms.ComboBox tagUsageCbx;
        private System.Windows.Forms.Button help_btn;
        private System.Windows.Forms.Button cancel_btn;
        private System.Windows.Forms.Button ok_btn;
        private System.Windows.Forms.LinkLabel glossaryCreationLink;
        private System.Windows.Forms.ComboBox regionCbx;
        private System.Windows.Forms.Label regioLbl;
        private System.Windows.Forms.LinkLabel addCertificateLink;
        private System.Windows.Forms.Button checkLogin_btn;
    }
}
