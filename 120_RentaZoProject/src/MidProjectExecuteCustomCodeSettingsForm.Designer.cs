namespace RentaZo.Project
{
    partial class MidProjectExecuteCustomCodeSettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private global::System.Windows.Forms.Button btnOK;
        private global::System.Windows.Forms.Button btnCancel;
        private global::System.Windows.Forms.Button btnHelp;
        private global::System.Windows.Forms.TableLayoutPanel tlpCustomCodeExecutionSettingsControl;
        private global::System.Windows.Forms.Label lblTestInstruction;
        private global::System.Windows.Forms.CheckBox cbExportDocsToXLIFF;
        private global::System.Windows.Forms.CheckBox cbImportCustomCodeOutput;
        private global::System.Windows.Forms.TextBox tbTestFilePath;
        private global::System.Windows.Forms.Button btnRun;
        private global::System.Windows.Forms.Button btnSelectInputFile;
        private global::RentaZo.Controls.GradientPanel gpCommandNameAndArguments;
        private global::RentaZo.Controls.GradientPanel gpTestYourCommand;
        private global::System.Windows.Forms.Label lblTestYourCommand;
        private ProjectTemplateCustomCodeFileSelectorControl fileSelectorControl;
        private global::System.Windows.Forms.Label lblScriptOutputInstruction;
        private global::System.Windows.Forms.FlowLayoutPanel flpButtons;
        private global::RentaZo.Controls.GradientPanel gpSelectScript;
        private global::System.Windows.Forms.Label lblSelectScript;
        private global::RentaZo.Controls.ResFx.Light.CustomCodeSelectorControl cbScriptSelector;
        private global::System.Windows.Forms.Label lblCommandNameAndArguments;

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
            this.btnOK = new global::System.Windows.Forms.Button();
            this.btnCancel = new global::System.Windows.Forms.Button();
            this.btnHelp = new global::System.Windows.Forms.Button();
            this.tlpCustomCodeExecutionSettingsControl = new global::System.Windows.Forms.TableLayoutPanel();
            this.gpSelectScript = new global::RentaZo.Controls.GradientPanel();
            this.lblSelectScript = new global::System.Windows.Forms.Label();
            this.cbScriptSelector = new global::RentaZo.Controls.ResFx.Light.CustomCodeSelectorControl();
            this.lblTestInstruction = new global::System.Windows.Forms.Label();
            this.cbExportDocsToXLIFF = new global::System.Windows.Forms.CheckBox();
            this.cbImportCustomCodeOutput = new global::System.Windows.Forms.CheckBox();
            this.tbTestFilePath = new global::System.Windows.Forms.TextBox();
            this.btnRun = new global::System.Windows.Forms.Button();
            this.btnSelectInputFile = new global::System.Windows.Forms.Button();
            this.gpCommandNameAndArguments = new global::RentaZo.Controls.GradientPanel();
            this.lblCommandNameAndArguments = new global::System.Windows.Forms.Label();
            this.gpTestYourCommand = new global::RentaZo.Controls.GradientPanel();
            this.lblTestYourCommand = new global::System.Windows.Forms.Label();
            this.fileSelectorControl = new global::RentaZo.Project.ProjectTemplateCustomCodeFileSelectorControl();
            this.lblScriptOutputInstruction = new global::System.Windows.Forms.Label();
            this.flpButtons = new global::System.Windows.Forms.FlowLayoutPanel();
            this.tlpCustomCodeExecutionSettingsControl.SuspendLayout();
            this.gpSelectScript.SuspendLayout();
            this.gpCommandNameAndArguments.SuspendLayout();
            this.gpTestYourCommand.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = global::System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new global::System.Drawing.Point(386, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new global::System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new global::System.Drawing.Point(467, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new global::System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new global::System.Drawing.Point(548, 3);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new global::System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new global::System.EventHandler(this.bHelp_Click);
            // 
            // tlpCustomCodeExecutionSettingsControl
            // 
            this.tlpCustomCodeExecutionSettingsControl.ColumnCount = 4;
            this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpCustomCodeExecutionSettingsControl.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 25F));
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.gpSelectScript, 0, 0);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.cbScriptSelector, 0, 1);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lblTestInstruction, 0, 7);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.cbExportDocsToXLIFF, 0, 4);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.cbImportCustomCodeOutput, 0, 5);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.tbTestFilePath, 0, 8);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.btnRun, 3, 8);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.btnSelectInputFile, 2, 8);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.gpCommandNameAndArguments, 0, 2);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.gpTestYourCommand, 0, 6);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.fileSelectorControl, 0, 3);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.lblScriptOutputInstruction, 2, 4);
            this.tlpCustomCodeExecutionSettingsControl.Controls.Add(this.flpButtons, 0, 9);
            this.tlpCustomCodeExecutionSettingsControl.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.tlpCustomCodeExecutionSettingsControl.Location = new global::System.Drawing.Point(0, 0);
            this.tlpCustomCodeExecutionSettingsControl.Name = "tlpCustomCodeExecutionSettingsControl";
            this.tlpCustomCodeExecutionSettingsControl.Padding = new global::System.Windows.Forms.Padding(4);
            this.tlpCustomCodeExecutionSettingsControl.RowCount = 10;
            this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tlpCustomCodeExecutionSettingsControl.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tlpCustomCodeExecutionSettingsControl.Size = new global::System.Drawing.Size(640, 575);
            this.tlpCustomCodeExecutionSettingsControl.TabIndex = 4;
            // 
            // gpSelectScript
            // 
            this.gpSelectScript.BackEndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpSelectScript.BackStartColor = global::System.Drawing.Color.White;
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.gpSelectScript, 4);
            this.gpSelectScript.Controls.Add(this.lblSelectScript);
            this.gpSelectScript.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.gpSelectScript.GradientMode = global::RentaZo.Controls.GradientPanel.GradientModes.Horizontal;
            this.gpSelectScript.GradientOrientation = global::System.Windows.Forms.Orientation.Horizontal;
            this.gpSelectScript.Location = new global::System.Drawing.Point(4, 4);
            this.gpSelectScript.Margin = new global::System.Windows.Forms.Padding(0);
            this.gpSelectScript.Name = "gpSelectScript";
            this.gpSelectScript.Size = new global::System.Drawing.Size(632, 22);
            this.gpSelectScript.TabIndex = 31;
            // 
            // lblSelectScript
            // 
            this.lblSelectScript.BackColor = global::System.Drawing.Color.Transparent;
            this.lblSelectScript.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lblSelectScript.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 9.75F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectScript.Location = new global::System.Drawing.Point(0, 0);
            this.lblSelectScript.Name = "lblSelectScript";
            this.lblSelectScript.Size = new global::System.Drawing.Size(632, 22);
            this.lblSelectScript.TabIndex = 1;
            this.lblSelectScript.Text = "Select script";
            this.lblSelectScript.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbScriptSelector
            // 
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.cbScriptSelector, 4);
            this.cbScriptSelector.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbScriptSelector.FormattingEnabled = true;
            this.cbScriptSelector.Location = new global::System.Drawing.Point(7, 29);
            this.cbScriptSelector.Name = "cbScriptSelector";
            this.cbScriptSelector.Size = new global::System.Drawing.Size(310, 21);
            this.cbScriptSelector.TabIndex = 32;
            this.cbScriptSelector.SelectedIndexChanged += new global::System.EventHandler(this.cbScriptSelector_SelectedIndexChanged);
            // 
            // lblTestInstruction
            // 
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lblTestInstruction, 4);
            this.lblTestInstruction.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lblTestInstruction.Location = new global::System.Drawing.Point(7, 476);
            this.lblTestInstruction.Margin = new global::System.Windows.Forms.Padding(3);
            this.lblTestInstruction.Name = "lblTestInstruction";
            this.lblTestInstruction.Size = new global::System.Drawing.Size(626, 23);
            this.lblTestInstruction.TabIndex = 18;
            this.lblTestInstruction.Text = "You can specify an input file and let rentaZo do a test run";
            this.lblTestInstruction.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbExportDocsToXLIFF
            // 
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.cbExportDocsToXLIFF, 2);
            this.cbExportDocsToXLIFF.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.cbExportDocsToXLIFF.Location = new global::System.Drawing.Point(7, 392);
            this.cbExportDocsToXLIFF.Name = "cbExportDocsToXLIFF";
            this.cbExportDocsToXLIFF.Size = new global::System.Drawing.Size(310, 20);
            this.cbExportDocsToXLIFF.TabIndex = 15;
            this.cbExportDocsToXLIFF.Text = "Export documents as MQXLIFF for script to process";
            this.cbExportDocsToXLIFF.UseVisualStyleBackColor = true;
            this.cbExportDocsToXLIFF.CheckedChanged += new global::System.EventHandler(this.cbExportDocsToXLIFF_CheckedChanged);
            // 
            // cbImportCustomCodeOutput
            // 
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.cbImportCustomCodeOutput, 2);
            this.cbImportCustomCodeOutput.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.cbImportCustomCodeOutput.Enabled = false;
            this.cbImportCustomCodeOutput.Location = new global::System.Drawing.Point(7, 418);
            this.cbImportCustomCodeOutput.Name = "cbImportCustomCodeOutput";
            this.cbImportCustomCodeOutput.Size = new global::System.Drawing.Size(310, 20);
            this.cbImportCustomCodeOutput.TabIndex = 16;
            this.cbImportCustomCodeOutput.Text = "Update documents in project from script\'s output";
            this.cbImportCustomCodeOutput.UseVisualStyleBackColor = true;
            this.cbImportCustomCodeOutput.CheckedChanged += new global::System.EventHandler(this.cbImportCustomCodeOutput_CheckedChanged);
            // 
            // tbTestFilePath
            // 
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.tbTestFilePath, 2);
            this.tbTestFilePath.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.tbTestFilePath.Location = new global::System.Drawing.Point(7, 505);
            this.tbTestFilePath.Name = "tbTestFilePath";
            this.tbTestFilePath.Size = new global::System.Drawing.Size(310, 20);
            this.tbTestFilePath.TabIndex = 22;
            this.tbTestFilePath.TextChanged += new global::System.EventHandler(this.tbTestFilePath_TextChanged);
            // 
            // btnRun
            // 
            this.btnRun.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.btnRun.Enabled = false;
            this.btnRun.Location = new global::System.Drawing.Point(481, 505);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new global::System.Drawing.Size(152, 23);
            this.btnRun.TabIndex = 24;
            this.btnRun.Text = "Run";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new global::System.EventHandler(this.btnRun_Click);
            // 
            // btnSelectInputFile
            // 
            this.btnSelectInputFile.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.btnSelectInputFile.Location = new global::System.Drawing.Point(323, 505);
            this.btnSelectInputFile.Name = "btnSelectInputFile";
            this.btnSelectInputFile.Size = new global::System.Drawing.Size(152, 23);
            this.btnSelectInputFile.TabIndex = 23;
            this.btnSelectInputFile.Text = "Select input file";
            this.btnSelectInputFile.UseVisualStyleBackColor = true;
            this.btnSelectInputFile.Click += new global::System.EventHandler(this.btnSelectInputFile_Click);
            // 
            // gpCommandNameAndArguments
            // 
            this.gpCommandNameAndArguments.BackEndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpCommandNameAndArguments.BackStartColor = global::System.Drawing.Color.White;
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.gpCommandNameAndArguments, 4);
            this.gpCommandNameAndArguments.Controls.Add(this.lblCommandNameAndArguments);
            this.gpCommandNameAndArguments.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.gpCommandNameAndArguments.GradientMode = global::RentaZo.Controls.GradientPanel.GradientModes.Horizontal;
            this.gpCommandNameAndArguments.GradientOrientation = global::System.Windows.Forms.Orientation.Horizontal;
            this.gpCommandNameAndArguments.Location = new global::System.Drawing.Point(4, 53);
            this.gpCommandNameAndArguments.Margin = new global::System.Windows.Forms.Padding(0);
            this.gpCommandNameAndArguments.Name = "gpCommandNameAndArguments";
            this.gpCommandNameAndArguments.Size = new global::System.Drawing.Size(632, 22);
            this.gpCommandNameAndArguments.TabIndex = 25;
            // 
            // lblCommandNameAndArguments
            // 
            this.lblCommandNameAndArguments.BackColor = global::System.Drawing.Color.Transparent;
            this.lblCommandNameAndArguments.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lblCommandNameAndArguments.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 9.75F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCommandNameAndArguments.Location = new global::System.Drawing.Point(0, 0);
            this.lblCommandNameAndArguments.Name = "lblCommandNameAndArguments";
            this.lblCommandNameAndArguments.Size = new global::System.Drawing.Size(632, 22);
            this.lblCommandNameAndArguments.TabIndex = 1;
            this.lblCommandNameAndArguments.Text = "Command name and arguments";
            this.lblCommandNameAndArguments.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gpTestYourCommand
            // 
            this.gpTestYourCommand.BackEndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
            this.gpTestYourCommand.BackStartColor = global::System.Drawing.Color.White;
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.gpTestYourCommand, 4);
            this.gpTestYourCommand.Controls.Add(this.lblTestYourCommand);
            this.gpTestYourCommand.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.gpTestYourCommand.GradientMode = global::RentaZo.Controls.GradientPanel.GradientModes.Horizontal;
            this.gpTestYourCommand.GradientOrientation = global::System.Windows.Forms.Orientation.Horizontal;
            this.gpTestYourCommand.Location = new global::System.Drawing.Point(4, 451);
            this.gpTestYourCommand.Margin = new global::System.Windows.Forms.Padding(0, 10, 0, 0);
            this.gpTestYourCommand.Name = "gpTestYourCommand";
            this.gpTestYourCommand.Size = new global::System.Drawing.Size(632, 22);
            this.gpTestYourCommand.TabIndex = 27;
            // 
            // lblTestYourCommand
            // 
            this.lblTestYourCommand.BackColor = global::System.Drawing.Color.Transparent;
            this.lblTestYourCommand.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lblTestYourCommand.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 9.75F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTestYourCommand.Location = new global::System.Drawing.Point(0, 0);
            this.lblTestYourCommand.Name = "lblTestYourCommand";
            this.lblTestYourCommand.Size = new global::System.Drawing.Size(632, 22);
            this.lblTestYourCommand.TabIndex = 3;
            this.lblTestYourCommand.Text = "Test your command";
            this.lblTestYourCommand.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fileSelectorControl
            // 
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.fileSelectorControl, 4);
            this.fileSelectorControl.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.fileSelectorControl.Location = new global::System.Drawing.Point(7, 78);
            this.fileSelectorControl.Name = "fileSelectorControl";
            this.fileSelectorControl.Size = new global::System.Drawing.Size(626, 308);
            this.fileSelectorControl.TabIndex = 28;
            // 
            // lblScriptOutputInstruction
            // 
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.lblScriptOutputInstruction, 2);
            this.lblScriptOutputInstruction.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.lblScriptOutputInstruction.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 8.25F, global::System.Drawing.FontStyle.Italic, global::System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblScriptOutputInstruction.Location = new global::System.Drawing.Point(323, 392);
            this.lblScriptOutputInstruction.Margin = new global::System.Windows.Forms.Padding(3);
            this.lblScriptOutputInstruction.Name = "lblScriptOutputInstruction";
            this.tlpCustomCodeExecutionSettingsControl.SetRowSpan(this.lblScriptOutputInstruction, 2);
            this.lblScriptOutputInstruction.Size = new global::System.Drawing.Size(310, 46);
            this.lblScriptOutputInstruction.TabIndex = 29;
            this.lblScriptOutputInstruction.Text = "The script\'s output file must be named <input-file-name>_out. The file extension " +
    "needs to stay the same.";
            // 
            // flpButtons
            // 
            this.tlpCustomCodeExecutionSettingsControl.SetColumnSpan(this.flpButtons, 4);
            this.flpButtons.Controls.Add(this.btnHelp);
            this.flpButtons.Controls.Add(this.btnCancel);
            this.flpButtons.Controls.Add(this.btnOK);
            this.flpButtons.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.flpButtons.FlowDirection = global::System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpButtons.Location = new global::System.Drawing.Point(7, 541);
            this.flpButtons.Margin = new global::System.Windows.Forms.Padding(3, 10, 3, 3);
            this.flpButtons.Name = "flpButtons";
            this.flpButtons.Size = new global::System.Drawing.Size(626, 30);
            this.flpButtons.TabIndex = 30;
            // 
            // MidProjectExecuteCustomCodeSettingsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new global::System.Drawing.Size(640, 575);
            this.Controls.Add(this.tlpCustomCodeExecutionSettingsControl);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MidProjectExecuteCustomCodeSettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Specify custom code details";
            this.tlpCustomCodeExecutionSettingsControl.ResumeLayout(false);
            this.tlpCustomCodeExecutionSettingsControl.PerformLayout();
            this.gpSelectScript.ResumeLayout(false);
            this.gpCommandNameAndArguments.ResumeLayout(false);
            this.gpTestYourCommand.ResumeLayout(false);
            this.flpButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
