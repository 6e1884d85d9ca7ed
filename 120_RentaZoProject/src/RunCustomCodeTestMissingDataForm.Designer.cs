namespace RentaZo.Project
{
  partial class RunCustomCodeTestMissingDataForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.cbTargetLanguage = new RentaZo.Controls.LanguageControl();
      this.lblTargetLanguage = new System.Windows.Forms.Label();
      this.clbTargetLanguages = new System.Windows.Forms.CheckedListBox();
      this.lblInstruction = new System.Windows.Forms.Label();
      this.lblSourceLanguage = new System.Windows.Forms.Label();
      this.lblTargetLanguages = new System.Windows.Forms.Label();
      this.cbSourceLanguage = new RentaZo.Controls.LanguageControl();
      this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.tableLayoutPanel.SuspendLayout();
      this.flpButtons.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel
      // 
      this.tableLayoutPanel.AutoSize = true;
      this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanel.ColumnCount = 2;
      this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
      this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
      this.tableLayoutPanel.Controls.Add(this.cbTargetLanguage, 1, 2);
      this.tableLayoutPanel.Controls.Add(this.lblTargetLanguage, 0, 2);
      this.tableLayoutPanel.Controls.Add(this.clbTargetLanguages, 1, 3);
      this.tableLayoutPanel.Controls.Add(this.lblInstruction, 0, 0);
      this.tableLayoutPanel.Controls.Add(this.lblSourceLanguage, 0, 1);
      this.tableLayoutPanel.Controls.Add(this.lblTargetLanguages, 0, 3);
      this.tableLayoutPanel.Controls.Add(this.cbSourceLanguage, 1, 1);
      this.tableLayoutPanel.Controls.Add(this.flpButtons, 0, 4);
      this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(4);
      this.tableLayoutPanel.RowCount = 5;
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel.Size = new System.Drawing.Size(479, 267);
      this.tableLayoutPanel.TabIndex = 0;
      // 
      // cbTargetLanguage
      // 
      this.cbTargetLanguage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.cbTargetLanguage.Location = new System.Drawing.Point(195, 75);
      this.cbTargetLanguage.Name = "cbTargetLanguage";
      this.cbTargetLanguage.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
      this.cbTargetLanguage.Size = new System.Drawing.Size(277, 24);
      this.cbTargetLanguage.SupportPreferredLanguages = true;
      this.cbTargetLanguage.TabIndex = 7;
      this.cbTargetLanguage.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.cbTargetLanguage_SelectedLanguageChanged);
      // 
      // lblTargetLanguage
      // 
      this.lblTargetLanguage.AutoSize = true;
      this.lblTargetLanguage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblTargetLanguage.Location = new System.Drawing.Point(7, 78);
      this.lblTargetLanguage.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.lblTargetLanguage.Name = "lblTargetLanguage";
      this.lblTargetLanguage.Size = new System.Drawing.Size(182, 24);
      this.lblTargetLanguage.TabIndex = 6;
      this.lblTargetLanguage.Text = "Target language";
      // 
      // clbTargetLanguages
      // 
      this.clbTargetLanguages.CheckOnClick = true;
      this.clbTargetLanguages.Dock = System.Windows.Forms.DockStyle.Fill;
      this.clbTargetLanguages.FormattingEnabled = true;
      this.clbTargetLanguages.Location = new System.Drawing.Point(195, 105);
      this.clbTargetLanguages.Name = "clbTargetLanguages";
      this.clbTargetLanguages.Size = new System.Drawing.Size(277, 124);
      this.clbTargetLanguages.TabIndex = 4;
      this.clbTargetLanguages.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbTargetLanguages_ItemCheck);
      // 
      // lblInstruction
      // 
      this.tableLayoutPanel.SetColumnSpan(this.lblInstruction, 2);
      this.lblInstruction.Dock = System.Windows.Forms.DockStyle.Top;
      this.lblInstruction.Location = new System.Drawing.Point(7, 4);
      this.lblInstruction.Margin = new System.Windows.Forms.Padding(3, 0, 3, 12);
      this.lblInstruction.Name = "lblInstruction";
      this.lblInstruction.Size = new System.Drawing.Size(465, 26);
      this.lblInstruction.TabIndex = 0;
      this.lblInstruction.Text = "rentaZo cannot run your script because some input parameters have no value. Please enter the missing values below.";
      // 
      // lblSourceLanguage
      // 
      this.lblSourceLanguage.AutoSize = true;
      this.lblSourceLanguage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblSourceLanguage.Location = new System.Drawing.Point(7, 48);
      this.lblSourceLanguage.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.lblSourceLanguage.Name = "lblSourceLanguage";
      this.lblSourceLanguage.Size = new System.Drawing.Size(182, 24);
      this.lblSourceLanguage.TabIndex = 1;
      this.lblSourceLanguage.Text = "Source language";
      // 
      // lblTargetLanguages
      // 
      this.lblTargetLanguages.AutoSize = true;
      this.lblTargetLanguages.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblTargetLanguages.Location = new System.Drawing.Point(7, 108);
      this.lblTargetLanguages.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
      this.lblTargetLanguages.Name = "lblTargetLanguages";
      this.lblTargetLanguages.Size = new System.Drawing.Size(182, 124);
      this.lblTargetLanguages.TabIndex = 3;
      this.lblTargetLanguages.Text = "Target language list";
      // 
      // cbSourceLanguage
      // 
      this.cbSourceLanguage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.cbSourceLanguage.Location = new System.Drawing.Point(195, 45);
      this.cbSourceLanguage.Name = "cbSourceLanguage";
      this.cbSourceLanguage.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
      this.cbSourceLanguage.Size = new System.Drawing.Size(277, 24);
      this.cbSourceLanguage.SupportPreferredLanguages = true;
      this.cbSourceLanguage.TabIndex = 2;
      this.cbSourceLanguage.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.cbSourceLanguage_SelectedLanguageChanged);
      // 
      // flpButtons
      // 
      this.tableLayoutPanel.SetColumnSpan(this.flpButtons, 2);
      this.flpButtons.Controls.Add(this.btnCancel);
      this.flpButtons.Controls.Add(this.btnOK);
      this.flpButtons.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flpButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
      this.flpButtons.Location = new System.Drawing.Point(4, 232);
      this.flpButtons.Margin = new System.Windows.Forms.Padding(0);
      this.flpButtons.Name = "flpButtons";
      this.flpButtons.Size = new System.Drawing.Size(471, 31);
      this.flpButtons.TabIndex = 5;
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(393, 3);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 1;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOK
      // 
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(312, 3);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 0;
      this.btnOK.Text = "OK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // RunCustomCodeTestMissingDataForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(479, 267);
      this.Controls.Add(this.tableLayoutPanel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(495, 1000);
      this.MinimizeBox = false;
      this.Name = "RunCustomCodeTestMissingDataForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "Missing data for configured parameters";
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      this.flpButtons.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
    private System.Windows.Forms.Label lblInstruction;
    private System.Windows.Forms.Label lblSourceLanguage;
    private System.Windows.Forms.Label lblTargetLanguages;
    private RentaZo.Controls.LanguageControl cbSourceLanguage;
    private System.Windows.Forms.FlowLayoutPanel flpButtons;
    private System.Windows.Forms.CheckedListBox clbTargetLanguages;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    private RentaZo.Controls.LanguageControl cbTargetLanguage;
    private System.Windows.Forms.Label lblTargetLanguage;
  }
}
