namespace RentaZo.DocConverters.Yaml.UI
{
    partial class YamlConfigControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labInputEncoding = new System.Windows.Forms.Label();
            this.gbInputEncoding = new System.Windows.Forms.GroupBox();
            this.labInputPreview = new System.Windows.Forms.Label();
            this.tbInputEncoding = new System.Windows.Forms.TextBox();
            this.lbInputEncoding = new System.Windows.Forms.ListBox();
            this.cbInputEncoding = new System.Windows.Forms.CheckBox();
            this.gbOutputEncoding = new System.Windows.Forms.GroupBox();
            this.cbOutputBom = new System.Windows.Forms.CheckBox();
            this.cobOutputEncoding = new System.Windows.Forms.ComboBox();
            this.cbOutputEncoding = new System.Windows.Forms.CheckBox();
            this.labOutputEncoding = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpEncoding = new System.Windows.Forms.TabPage();
            this.tpGeneral = new System.Windows.Forms.TabPage();
            this.gbImportSettings = new System.Windows.Forms.GroupBox();
            this.rbSeparateSegment = new System.Windows.Forms.RadioButton();
            this.rbSameSegmentWithMmqTag = new System.Windows.Forms.RadioButton();
            this.labMultilineScalarBlock = new System.Windows.Forms.Label();
            this.gbInputEncoding.SuspendLayout();
            this.gbOutputEncoding.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpEncoding.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.gbImportSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // labInputEncoding
            // 
            this.labInputEncoding.Location = new System.Drawing.Point(8, 44);
            this.labInputEncoding.Name = "labInputEncoding";
            this.labInputEncoding.Size = new System.Drawing.Size(160, 16);
            this.labInputEncoding.TabIndex = 1;
            this.labInputEncoding.Text = "Select &input encoding";
            // 
            // gbInputEncoding
            // 
            this.gbInputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbInputEncoding.BackColor = System.Drawing.SystemColors.Control;
            this.gbInputEncoding.Controls.Add(this.labInputPreview);
            this.gbInputEncoding.Controls.Add(this.tbInputEncoding);
            this.gbInputEncoding.Controls.Add(this.lbInputEncoding);
            this.gbInputEncoding.Controls.Add(this.cbInputEncoding);
            this.gbInputEncoding.Controls.Add(this.labInputEncoding);
            this.gbInputEncoding.Location = new System.Drawing.Point(4, 4);
            this.gbInputEncoding.Name = "gbInputEncoding";
            this.gbInputEncoding.Size = new System.Drawing.Size(476, 385);
            this.gbInputEncoding.TabIndex = 0;
            this.gbInputEncoding.TabStop = false;
            this.gbInputEncoding.Text = "Input encoding";
            // 
            // labInputPreview
            // 
            this.labInputPreview.Location = new System.Drawing.Point(176, 44);
            this.labInputPreview.Name = "labInputPreview";
            this.labInputPreview.Size = new System.Drawing.Size(292, 13);
            this.labInputPreview.TabIndex = 3;
            this.labInputPreview.Text = "&Preview";
            // 
            // tbInputEncoding
            // 
            this.tbInputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbInputEncoding.BackColor = System.Drawing.SystemColors.Window;
            this.tbInputEncoding.Location = new System.Drawing.Point(176, 64);
            this.tbInputEncoding.Multiline = true;
            this.tbInputEncoding.Name = "tbInputEncoding";
            this.tbInputEncoding.ReadOnly = true;
            this.tbInputEncoding.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbInputEncoding.Size = new System.Drawing.Size(292, 316);
            this.tbInputEncoding.TabIndex = 4;
            // 
            // lbInputEncoding
            // 
            this.lbInputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lbInputEncoding.FormattingEnabled = true;
            this.lbInputEncoding.Location = new System.Drawing.Point(8, 64);
            this.lbInputEncoding.Name = "lbInputEncoding";
            this.lbInputEncoding.Size = new System.Drawing.Size(162, 316);
            this.lbInputEncoding.TabIndex = 2;
            this.lbInputEncoding.SelectedValueChanged += new System.EventHandler(this.lbInputEncoding_SelectedValueChanged);
            // 
            // cbInputEncoding
            // 
            this.cbInputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbInputEncoding.Checked = true;
            this.cbInputEncoding.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbInputEncoding.Location = new System.Drawing.Point(8, 24);
            this.cbInputEncoding.Name = "cbInputEncoding";
            this.cbInputEncoding.Size = new System.Drawing.Size(460, 17);
            this.cbInputEncoding.TabIndex = 0;
            this.cbInputEncoding.Text = "&Automatically detect input encoding if possible";
            this.cbInputEncoding.UseVisualStyleBackColor = true;
            this.cbInputEncoding.CheckedChanged += new System.EventHandler(this.cbInputEncoding_CheckedChanged);
            // 
            // gbOutputEncoding
            // 
            this.gbOutputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOutputEncoding.Controls.Add(this.cbOutputBom);
            this.gbOutputEncoding.Controls.Add(this.cobOutputEncoding);
            this.gbOutputEncoding.Controls.Add(this.cbOutputEncoding);
            this.gbOutputEncoding.Controls.Add(this.labOutputEncoding);
            this.gbOutputEncoding.Location = new System.Drawing.Point(4, 395);
            this.gbOutputEncoding.Name = "gbOutputEncoding";
            this.gbOutputEncoding.Size = new System.Drawing.Size(476, 105);
            this.gbOutputEncoding.TabIndex = 1;
            this.gbOutputEncoding.TabStop = false;
            this.gbOutputEncoding.Text = "Output encoding";
            // 
            // cbOutputBom
            // 
            this.cbOutputBom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOutputBom.Checked = true;
            this.cbOutputBom.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOutputBom.Location = new System.Drawing.Point(8, 76);
            this.cbOutputBom.Name = "cbOutputBom";
            this.cbOutputBom.Size = new System.Drawing.Size(460, 17);
            this.cbOutputBom.TabIndex = 3;
            this.cbOutputBom.Text = "&Write BOM to Unicode-encoded files on export";
            this.cbOutputBom.UseVisualStyleBackColor = true;
            this.cbOutputBom.CheckedChanged += new System.EventHandler(this.cbOutputBom_CheckedChanged);
            // 
            // cobOutputEncoding
            // 
            this.cobOutputEncoding.AllowDrop = true;
            this.cobOutputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cobOutputEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobOutputEncoding.FormattingEnabled = true;
            this.cobOutputEncoding.Location = new System.Drawing.Point(176, 48);
            this.cobOutputEncoding.Name = "cobOutputEncoding";
            this.cobOutputEncoding.Size = new System.Drawing.Size(292, 21);
            this.cobOutputEncoding.TabIndex = 2;
            this.cobOutputEncoding.SelectedValueChanged += new System.EventHandler(this.cobOutputEncoding_SelectedValueChanged);
            // 
            // cbOutputEncoding
            // 
            this.cbOutputEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOutputEncoding.Checked = true;
            this.cbOutputEncoding.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOutputEncoding.Location = new System.Drawing.Point(8, 24);
            this.cbOutputEncoding.Name = "cbOutputEncoding";
            this.cbOutputEncoding.Size = new System.Drawing.Size(460, 17);
            this.cbOutputEncoding.TabIndex = 0;
            this.cbOutputEncoding.Text = "&Same as input";
            this.cbOutputEncoding.UseVisualStyleBackColor = true;
            this.cbOutputEncoding.CheckedChanged += new System.EventHandler(this.cbOutputEncoding_CheckedChanged);
            // 
            // labOutputEncoding
            // 
            this.labOutputEncoding.Location = new System.Drawing.Point(8, 50);
            this.labOutputEncoding.Name = "labOutputEncoding";
            this.labOutputEncoding.Size = new System.Drawing.Size(162, 16);
            this.labOutputEncoding.TabIndex = 1;
            this.labOutputEncoding.Text = "Select &output encoding";
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tpEncoding);
            this.tabControl.Controls.Add(this.tpGeneral);
            this.tabControl.Location = new System.Drawing.Point(5, 5);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(496, 535);
            this.tabControl.TabIndex = 0;
            // 
            // tpEncoding
            // 
            this.tpEncoding.Controls.Add(this.gbInputEncoding);
            this.tpEncoding.Controls.Add(this.gbOutputEncoding);
            this.tpEncoding.Location = new System.Drawing.Point(4, 22);
            this.tpEncoding.Name = "tpEncoding";
            this.tpEncoding.Padding = new System.Windows.Forms.Padding(3);
            this.tpEncoding.Size = new System.Drawing.Size(488, 509);
            this.tpEncoding.TabIndex = 0;
            this.tpEncoding.Text = "Encoding";
            this.tpEncoding.UseVisualStyleBackColor = true;
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.Add(this.gbImportSettings);
            this.tpGeneral.Location = new System.Drawing.Point(4, 22);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tpGeneral.Size = new System.Drawing.Size(488, 509);
            this.tpGeneral.TabIndex = 1;
            this.tpGeneral.Text = "General";
            this.tpGeneral.UseVisualStyleBackColor = true;
            // 
            // gbImportSettings
            // 
            this.gbImportSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbImportSettings.Controls.Add(this.labMultilineScalarBlock);
            this.gbImportSettings.Controls.Add(this.rbSameSegmentWithMmqTag);
            this.gbImportSettings.Controls.Add(this.rbSeparateSegment);
            this.gbImportSettings.Location = new System.Drawing.Point(4, 4);
            this.gbImportSettings.Name = "gbImportSettings";
            this.gbImportSettings.Size = new System.Drawing.Size(476, 95);
            this.gbImportSettings.TabIndex = 1;
            this.gbImportSettings.TabStop = false;
            this.gbImportSettings.Text = "Import settings";
            // 
            // rbSeparateSegment
            // 
            this.rbSeparateSegment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbSeparateSegment.Checked = true;
            this.rbSeparateSegment.Location = new System.Drawing.Point(25, 44);
            this.rbSeparateSegment.Name = "rbSeparateSegment";
            this.rbSeparateSegment.Size = new System.Drawing.Size(445, 17);
            this.rbSeparateSegment.TabIndex = 3;
            this.rbSeparateSegment.TabStop = true;
            this.rbSeparateSegment.Text = "&separate segments";
            this.rbSeparateSegment.UseVisualStyleBackColor = true;
            this.rbSeparateSegment.CheckedChanged += new System.EventHandler(this.MultilineScalarBlockImportOption_CheckedChanged);
            // 
            // rbSameSegmentWithMmqTag
            // 
            this.rbSameSegmentWithMmqTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbSameSegmentWithMmqTag.Location = new System.Drawing.Point(25, 64);
            this.rbSameSegmentWithMmqTag.Name = "rbSameSegmentWithMmqTag";
            this.rbSameSegmentWithMmqTag.Size = new System.Drawing.Size(445, 17);
            this.rbSameSegmentWithMmqTag.TabIndex = 4;
            this.rbSameSegmentWithMmqTag.TabStop = true;
            this.rbSameSegmentWithMmqTag.Text = "&the same segment separated by rentaZo tags";
            this.rbSameSegmentWithMmqTag.UseVisualStyleBackColor = true;
            this.rbSameSegmentWithMmqTag.CheckedChanged += new System.EventHandler(this.MultilineScalarBlockImportOption_CheckedChanged);
            // 
            // labMultilineScalarBlock
            // 
            this.labMultilineScalarBlock.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labMultilineScalarBlock.Location = new System.Drawing.Point(8, 24);
            this.labMultilineScalarBlock.Name = "labMultilineScalarBlock";
            this.labMultilineScalarBlock.Size = new System.Drawing.Size(462, 13);
            this.labMultilineScalarBlock.TabIndex = 2;
            this.labMultilineScalarBlock.Text = "Import lines from multiline scalar blocks into:";
            // 
            // YamlConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl);
            this.MinimumSize = new System.Drawing.Size(504, 548);
            this.Name = "YamlConfigControl";
            this.Size = new System.Drawing.Size(504, 548);
            this.gbInputEncoding.ResumeLayout(false);
            this.gbInputEncoding.PerformLayout();
            this.gbOutputEncoding.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tpEncoding.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.gbImportSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label labInputEncoding;
        private System.Windows.Forms.GroupBox gbInputEncoding;
        private System.Windows.Forms.GroupBox gbOutputEncoding;
        private System.Windows.Forms.CheckBox cbInputEncoding;
        private System.Windows.Forms.ListBox lbInputEncoding;
        private System.Windows.Forms.TextBox tbInputEncoding;
        private System.Windows.Forms.Label labInputPreview;
        private System.Windows.Forms.CheckBox cbOutputEncoding;
        private System.Windows.Forms.Label labOutputEncoding;
        private System.Windows.Forms.ComboBox cobOutputEncoding;
        private System.Windows.Forms.CheckBox cbOutputBom;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tpEncoding;
        private System.Windows.Forms.TabPage tpGeneral;
        private System.Windows.Forms.GroupBox gbImportSettings;
        private System.Windows.Forms.RadioButton rbSeparateSegment;
        private System.Windows.Forms.RadioButton rbSameSegmentWithMmqTag;
        private System.Windows.Forms.Label labMultilineScalarBlock;
    }
}
