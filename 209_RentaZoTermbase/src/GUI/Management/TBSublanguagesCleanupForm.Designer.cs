using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Languages;
namespace RentaZo.Termbase.GUI.Management
{
	/// <summary>
	/// Dialog for choosing a sublanguage to delete and the language to merge it into.
	/// </summary>
	public class TBSublanguagesCleanupForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Language to be deleted.
        /// </summary>
        public Language LangToDelete { get; set; }

        /// <summary>
        /// Language to be merged into.
        /// </summary>
        public Language LangToMergeInto { get; set; }
        #region Form init stuff

        /// <summary>
		/// Default constructor.
		/// </summary>
        public TBSublanguagesCleanupForm(Dictionary<string, List<Language>> languages)
		{
			//
			// Required for Win Form Designer support
			//
			InitializeComponent();
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            List<Language> langCombox = new List<Language>();
            this.languages = languages;
            foreach (string s in languages.Keys)
            {
                if (languages[s].Count >= 2)
                {
                    langCombox.AddRange(languages[s]);
                }
            }
            cmbLangToDelete.DataSource = langCombox;
            cmbLangToDelete.DisplayMember = "DisplayName";
            cmbLangToDelete.SelectedItem = 0;
        }

        private void bOK_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void BCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void cmbLangToDelete_SelectedIndexChanged(object sender, EventArgs e)
        {
            LangToDelete = cmbLangToDelete.SelectedItem as Language;
            List<Language> langCombox = new List<Language>();
            foreach (Language lang in languages[LangToDelete.MajorLang])
            {
                if (lang != LangToDelete)
                {
                    langCombox.Add(lang);
                }
            }
            cmbLangToMergeInto.DataSource = langCombox;
            cmbLangToMergeInto.DisplayMember = "DisplayName";
            cmbLangToMergeInto.SelectedItem = 0;
        }

        private void cmbLangToMergeInto_SelectedIndexChanged(object sender, EventArgs e)
        {
            LangToMergeInto = cmbLangToMergeInto.SelectedItem as Language;
        }

        private void TBSublanguagesCleanupForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
                showHelp();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            showHelp();
        }

        private void showHelp()
        {
            RentaZo.Controls.HelpHelper.ShowHelp("Clean-up-sublanguages.html");
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.BCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.lblLangToDelete = new System.Windows.Forms.Label();
            this.lblLangToMergeInto = new System.Windows.Forms.Label();
            this.cmbLangToDelete = new System.Windows.Forms.ComboBox();
            this.cmbLangToMergeInto = new System.Windows.Forms.ComboBox();
            this.btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // BCancel
            // 
            this.BCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BCancel.Location = new System.Drawing.Point(248, 76);
            this.BCancel.Name = "BCancel";
            this.BCancel.Size = new System.Drawing.Size(72, 23);
            this.BCancel.TabIndex = 5;
            this.BCancel.Text = "&Cancel";
            this.BCancel.Click += new System.EventHandler(this.BCancel_Click);
            // 
            // bOK
            // 
            this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bOK.Location = new System.Drawing.Point(172, 76);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(72, 23);
            this.bOK.TabIndex = 4;
            this.bOK.Text = "&OK";
            this.bOK.Click += new System.EventHandler(this.bOK_Click);
            // 
            // lblLangToDelete
            // 
            this.lblLangToDelete.Location = new System.Drawing.Point(8, 20);
            this.lblLangToDelete.Name = "lblLangToDelete";
            this.lblLangToDelete.Size = new System.Drawing.Size(180, 20);
            this.lblLangToDelete.TabIndex = 0;
            this.lblLangToDelete.Text = "Language to &delete";
            // 
            // lblLangToMergeInto
            // 
            this.lblLangToMergeInto.Location = new System.Drawing.Point(8, 48);
            this.lblLangToMergeInto.Name = "lblLangToMergeInto";
            this.lblLangToMergeInto.Size = new System.Drawing.Size(180, 20);
            this.lblLangToMergeInto.TabIndex = 2;
            this.lblLangToMergeInto.Text = "Language to &merge into";
            // 
            // cmbLangToDelete
            // 
            this.cmbLangToDelete.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLangToDelete.FormattingEnabled = true;
            this.cmbLangToDelete.Location = new System.Drawing.Point(192, 20);
            this.cmbLangToDelete.Name = "cmbLangToDelete";
            this.cmbLangToDelete.Size = new System.Drawing.Size(204, 21);
            this.cmbLangToDelete.TabIndex = 1;
            this.cmbLangToDelete.SelectedIndexChanged += new System.EventHandler(this.cmbLangToDelete_SelectedIndexChanged);
            // 
            // cmbLangToMergeInto
            // 
            this.cmbLangToMergeInto.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLangToMergeInto.FormattingEnabled = true;
            this.cmbLangToMergeInto.Location = new System.Drawing.Point(192, 48);
            this.cmbLangToMergeInto.Name = "cmbLangToMergeInto";
            this.cmbLangToMergeInto.Size = new System.Drawing.Size(204, 21);
            this.cmbLangToMergeInto.TabIndex = 3;
            this.cmbLangToMergeInto.SelectedIndexChanged += new System.EventHandler(this.cmbLangToMergeInto_SelectedIndexChanged);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(324, 76);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(72, 23);
            this.btnHelp.TabIndex = 6;
            this.btnHelp.Text = "&Help";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // TBSublanguagesCleanupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(403, 104);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.cmbLangToMergeInto);
            this.Controls.Add(this.cmbLangToDelete);
            this.Controls.Add(this.lblLangToMergeInto);
            this.Controls.Add(this.lblLangToDelete);
            this.Controls.Add(this.BCancel);
            this.Controls.Add(this.bOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TBSublanguagesCleanupForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Clean up unwanted sublanguages";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TBSublanguagesCleanupForm_KeyDown);
            this.ResumeLayout(false);

        }
		#endregion

        private System.Windows.Forms.Button BCancel;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Label lblLangToDelete;
        private System.Windows.Forms.Label lblLangToMergeInto;
        private System.Windows.Forms.ComboBox cmbLangToDelete;
        private System.Windows.Forms.ComboBox cmbLangToMergeInto;
        private System.Windows.Forms.Button btnHelp;
        private Dictionary<string, List<Language>> languages;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion
	}
}
