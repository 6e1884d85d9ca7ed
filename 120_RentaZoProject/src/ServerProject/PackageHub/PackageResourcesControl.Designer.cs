namespace RentaZo.Project.ServerProject.PackageHub
{
  partial class PackageResourcesControl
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

    private void InitializeComponent()
    {
      this.cbLiveDocs = new System.Windows.Forms.ComboBox();
      this.cbQTerms = new System.Windows.Forms.ComboBox();
      this.cbTermbases = new System.Windows.Forms.ComboBox();
      this.cbTranslationMemories = new System.Windows.Forms.ComboBox();
      this.lblLivedocs = new System.Windows.Forms.Label();
      this.lblQTerms = new System.Windows.Forms.Label();
      this.lblTermbases = new System.Windows.Forms.Label();
      this.lblTranslationMemories = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // cbLiveDocs
      // 
      this.cbLiveDocs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbLiveDocs.FormattingEnabled = true;
      this.cbLiveDocs.Location = new System.Drawing.Point(176, 86);
      this.cbLiveDocs.Name = "cbLiveDocs";
      this.cbLiveDocs.Size = new System.Drawing.Size(300, 21);
      this.cbLiveDocs.TabIndex = 7;
      this.cbLiveDocs.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
      // 
      // cbQTerms
      // 
      this.cbQTerms.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbQTerms.FormattingEnabled = true;
      this.cbQTerms.Location = new System.Drawing.Point(176, 58);
      this.cbQTerms.Name = "cbQTerms";
      this.cbQTerms.Size = new System.Drawing.Size(300, 21);
      this.cbQTerms.TabIndex = 5;
      this.cbQTerms.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
      // 
      // cbTermbases
      // 
      this.cbTermbases.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbTermbases.FormattingEnabled = true;
      this.cbTermbases.Location = new System.Drawing.Point(176, 30);
      this.cbTermbases.Name = "cbTermbases";
      this.cbTermbases.Size = new System.Drawing.Size(300, 21);
      this.cbTermbases.TabIndex = 3;
      this.cbTermbases.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
      // 
      // cbTranslationMemories
      // 
      this.cbTranslationMemories.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbTranslationMemories.FormattingEnabled = true;
      this.cbTranslationMemories.Location = new System.Drawing.Point(176, 2);
      this.cbTranslationMemories.Name = "cbTranslationMemories";
      this.cbTranslationMemories.Size = new System.Drawing.Size(300, 21);
      this.cbTranslationMemories.TabIndex = 1;
      this.cbTranslationMemories.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
      // 
      // lblLivedocs
      // 
      this.lblLivedocs.Location = new System.Drawing.Point(10, 89);
      this.lblLivedocs.Name = "lblLivedocs";
      this.lblLivedocs.Size = new System.Drawing.Size(160, 23);
      this.lblLivedocs.TabIndex = 6;
      this.lblLivedocs.Text = "LiveDocs corpora";
      // 
      // lblQTerms
      // 
      this.lblQTerms.Location = new System.Drawing.Point(10, 61);
      this.lblQTerms.Name = "lblQTerms";
      this.lblQTerms.Size = new System.Drawing.Size(160, 23);
      this.lblQTerms.TabIndex = 4;
      this.lblQTerms.Text = "Qterm term bases";
      // 
      // lblTermbases
      // 
      this.lblTermbases.Location = new System.Drawing.Point(10, 33);
      this.lblTermbases.Name = "lblTermbases";
      this.lblTermbases.Size = new System.Drawing.Size(160, 23);
      this.lblTermbases.TabIndex = 2;
      this.lblTermbases.Text = "Term bases";
      // 
      // lblTranslationMemories
      // 
      this.lblTranslationMemories.Location = new System.Drawing.Point(10, 5);
      this.lblTranslationMemories.Name = "lblTranslationMemories";
      this.lblTranslationMemories.Size = new System.Drawing.Size(160, 23);
      this.lblTranslationMemories.TabIndex = 0;
      this.lblTranslationMemories.Text = "Translation memories";
      // 
      // PackageResourcesControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.cbLiveDocs);
      this.Controls.Add(this.cbQTerms);
      this.Controls.Add(this.cbTermbases);
      this.Controls.Add(this.cbTranslationMemories);
      this.Controls.Add(this.lblLivedocs);
      this.Controls.Add(this.lblQTerms);
      this.Controls.Add(this.lblTermbases);
      this.Controls.Add(this.lblTranslationMemories);
      this.Name = "PackageResourcesControl";
      this.Size = new System.Drawing.Size(647, 110);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.ComboBox cbLiveDocs;
    private System.Windows.Forms.ComboBox cbQTerms;
    private System.Windows.Forms.ComboBox cbTermbases;
    private System.Windows.Forms.ComboBox cbTranslationMemories;
    private System.Windows.Forms.Label lblLivedocs;
    private System.Windows.Forms.Label lblQTerms;
    private System.Windows.Forms.Label lblTermbases;
    private System.Windows.Forms.Label lblTranslationMemories;
  }
}
