namespace RentaZo.Muse.GUI
{
    partial class MuseCreateOrPropertiesForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblPath;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblSourceLang;
        private System.Windows.Forms.TextBox txbName;
        private System.Windows.Forms.TextBox txbPath;
        private System.Windows.Forms.TextBox txbDescription;
        private System.Windows.Forms.Label lblTargetLang;
        private System.Windows.Forms.GroupBox gbMuseProperties;
        private System.Windows.Forms.GroupBox gbMetaInformation;
        private System.Windows.Forms.TextBox txbDomain;
        private System.Windows.Forms.Label lblDomain;
        private System.Windows.Forms.Label lblProject;
        private System.Windows.Forms.Label lblClient;
        private System.Windows.Forms.TextBox txbProject;
        private System.Windows.Forms.TextBox txbClient;
        private System.Windows.Forms.TextBox txbSubject;
        private System.Windows.Forms.Label lblSubject;
        private RentaZo.Controls.LanguageControl langCtrlTarget;
        private RentaZo.Controls.LanguageControl langCtrlSource;
        private System.Windows.Forms.Label lblAuthor;
        private System.Windows.Forms.TextBox txbAuthor;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.lblName = new System.Windows.Forms.Label();
            this.lblPath = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblSourceLang = new System.Windows.Forms.Label();
            this.txbName = new System.Windows.Forms.TextBox();
            this.txbPath = new System.Windows.Forms.TextBox();
            this.txbDescription = new System.Windows.Forms.TextBox();
            this.lblTargetLang = new System.Windows.Forms.Label();
            this.gbMuseProperties = new System.Windows.Forms.GroupBox();
            this.langCtrlTarget = new RentaZo.Controls.LanguageControl();
            this.langCtrlSource = new RentaZo.Controls.LanguageControl();
            this.gbMetaInformation = new System.Windows.Forms.GroupBox();
            this.lblAuthor = new System.Windows.Forms.Label();
            this.txbAuthor = new System.Windows.Forms.TextBox();
            this.txbDomain = new System.Windows.Forms.TextBox();
            this.lblDomain = new System.Windows.Forms.Label();
            this.lblProject = new System.Windows.Forms.Label();
            this.lblClient = new System.Windows.Forms.Label();
            this.txbProject = new System.Windows.Forms.TextBox();
            this.txbClient = new System.Windows.Forms.TextBox();
            this.txbSubject = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.ShowInTaskbar = false;
            this.pnlButtons.SuspendLayout();
            this.gbMuseProperties.SuspendLayout();
            this.gbMetaInformation.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.Location = new System.Drawing.Point(0, 318);
            this.pnlButtons.Size = new System.Drawing.Size(565, 36);
            this.pnlButtons.TabIndex = 2;
            // 
            // pnlTop
            // 
            this.pnlTop.Size = new System.Drawing.Size(549, 52);
            this.pnlTop.TabIndex = 3;
            // 
            // BCancel
            // 
            this.BCancel.Location = new System.Drawing.Point(331, 8);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(447, 8);
            // 
            // bOK
            // 
            this.bOK.Location = new System.Drawing.Point(215, 8);
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(6, 22);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(35, 13);
            this.lblName.TabIndex = 2;
            this.lblName.Text = "Name";
            // 
            // lblPath
            // 
            this.lblPath.AutoSize = true;
            this.lblPath.Location = new System.Drawing.Point(7, 48);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(29, 13);
            this.lblPath.TabIndex = 3;
            this.lblPath.Text = "Path";
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(7, 79);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(60, 13);
            this.lblDescription.TabIndex = 5;
            this.lblDescription.Text = "Description";
            // 
            // lblSourceLang
            // 
            this.lblSourceLang.AutoSize = true;
            this.lblSourceLang.Location = new System.Drawing.Point(6, 75);
            this.lblSourceLang.Name = "lblSourceLang";
            this.lblSourceLang.Size = new System.Drawing.Size(88, 13);
            this.lblSourceLang.TabIndex = 5;
            this.lblSourceLang.Text = "Source language";
            // 
            // txbName
            // 
            this.txbName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.txbName.Location = new System.Drawing.Point(110, 19);
            this.txbName.Name = "txbName";
            this.txbName.Size = new System.Drawing.Size(431, 22);
            this.txbName.TabIndex = 0;
            this.txbName.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // txbPath
            // 
            this.txbPath.Location = new System.Drawing.Point(110, 45);
            this.txbPath.Name = "txbPath";
            this.txbPath.ReadOnly = true;
            this.txbPath.Size = new System.Drawing.Size(431, 20);
            this.txbPath.TabIndex = 4;
            this.txbPath.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // txbDescription
            // 
            this.txbDescription.Location = new System.Drawing.Point(110, 76);
            this.txbDescription.Name = "txbDescription";
            this.txbDescription.Size = new System.Drawing.Size(431, 20);
            this.txbDescription.TabIndex = 4;
            this.txbDescription.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // lblTargetLang
            // 
            this.lblTargetLang.AutoSize = true;
            this.lblTargetLang.Location = new System.Drawing.Point(282, 75);
            this.lblTargetLang.Name = "lblTargetLang";
            this.lblTargetLang.Size = new System.Drawing.Size(85, 13);
            this.lblTargetLang.TabIndex = 11;
            this.lblTargetLang.Text = "Target language";
            // 
            // gbMuseProperties
            // 
            this.gbMuseProperties.Controls.Add(this.langCtrlTarget);
            this.gbMuseProperties.Controls.Add(this.langCtrlSource);
            this.gbMuseProperties.Controls.Add(this.txbName);
            this.gbMuseProperties.Controls.Add(this.lblName);
            this.gbMuseProperties.Controls.Add(this.lblSourceLang);
            this.gbMuseProperties.Controls.Add(this.lblTargetLang);
            this.gbMuseProperties.Controls.Add(this.lblPath);
            this.gbMuseProperties.Controls.Add(this.txbPath);
            this.gbMuseProperties.Location = new System.Drawing.Point(8, 66);
            this.gbMuseProperties.Name = "gbMuseProperties";
            this.gbMuseProperties.Size = new System.Drawing.Size(547, 106);
            this.gbMuseProperties.TabIndex = 0;
            this.gbMuseProperties.TabStop = false;
            this.gbMuseProperties.Text = "Muse properties";
            // 
            // langCtrlTarget
            // 
            this.langCtrlTarget.Location = new System.Drawing.Point(374, 71);
            this.langCtrlTarget.Name = "langCtrlTarget";
            this.langCtrlTarget.Size = new System.Drawing.Size(167, 24);
            this.langCtrlTarget.SupportPreferredLanguages = true;
            this.langCtrlTarget.TabIndex = 2;
            this.langCtrlTarget.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControl_SelectedLanguageChanged);
            // 
            // langCtrlSource
            // 
            this.langCtrlSource.Location = new System.Drawing.Point(110, 71);
            this.langCtrlSource.Name = "langCtrlSource";
            this.langCtrlSource.Size = new System.Drawing.Size(167, 24);
            this.langCtrlSource.SupportPreferredLanguages = true;
            this.langCtrlSource.TabIndex = 1;
            this.langCtrlSource.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControl_SelectedLanguageChanged);
            // 
            // gbMetaInformation
            // 
            this.gbMetaInformation.Controls.Add(this.lblAuthor);
            this.gbMetaInformation.Controls.Add(this.txbAuthor);
            this.gbMetaInformation.Controls.Add(this.txbDomain);
            this.gbMetaInformation.Controls.Add(this.lblDomain);
            this.gbMetaInformation.Controls.Add(this.lblProject);
            this.gbMetaInformation.Controls.Add(this.lblClient);
            this.gbMetaInformation.Controls.Add(this.txbProject);
            this.gbMetaInformation.Controls.Add(this.txbClient);
            this.gbMetaInformation.Controls.Add(this.txbSubject);
            this.gbMetaInformation.Controls.Add(this.lblSubject);
            this.gbMetaInformation.Controls.Add(this.txbDescription);
            this.gbMetaInformation.Controls.Add(this.lblDescription);
            this.gbMetaInformation.Location = new System.Drawing.Point(8, 178);
            this.gbMetaInformation.Name = "gbMetaInformation";
            this.gbMetaInformation.Size = new System.Drawing.Size(547, 134);
            this.gbMetaInformation.TabIndex = 1;
            this.gbMetaInformation.TabStop = false;
            this.gbMetaInformation.Text = "Meta-information";
            // 
            // lblAuthor
            // 
            this.lblAuthor.AutoSize = true;
            this.lblAuthor.Location = new System.Drawing.Point(7, 106);
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.Size = new System.Drawing.Size(58, 13);
            this.lblAuthor.TabIndex = 18;
            this.lblAuthor.Text = "Created by";
            // 
            // txbAuthor
            // 
            this.txbAuthor.Enabled = false;
            this.txbAuthor.Location = new System.Drawing.Point(110, 103);
            this.txbAuthor.Name = "txbAuthor";
            this.txbAuthor.ReadOnly = true;
            this.txbAuthor.Size = new System.Drawing.Size(167, 20);
            this.txbAuthor.TabIndex = 13;
            // 
            // txbDomain
            // 
            this.txbDomain.Location = new System.Drawing.Point(110, 50);
            this.txbDomain.Name = "txbDomain";
            this.txbDomain.Size = new System.Drawing.Size(167, 20);
            this.txbDomain.TabIndex = 2;
            this.txbDomain.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // lblDomain
            // 
            this.lblDomain.AutoSize = true;
            this.lblDomain.Location = new System.Drawing.Point(7, 53);
            this.lblDomain.Name = "lblDomain";
            this.lblDomain.Size = new System.Drawing.Size(43, 13);
            this.lblDomain.TabIndex = 15;
            this.lblDomain.Text = "Domain";
            // 
            // lblProject
            // 
            this.lblProject.AutoSize = true;
            this.lblProject.Location = new System.Drawing.Point(7, 27);
            this.lblProject.Name = "lblProject";
            this.lblProject.Size = new System.Drawing.Size(40, 13);
            this.lblProject.TabIndex = 14;
            this.lblProject.Text = "Project";
            // 
            // lblClient
            // 
            this.lblClient.AutoSize = true;
            this.lblClient.Location = new System.Drawing.Point(282, 27);
            this.lblClient.Name = "lblClient";
            this.lblClient.Size = new System.Drawing.Size(33, 13);
            this.lblClient.TabIndex = 13;
            this.lblClient.Text = "Client";
            // 
            // txbProject
            // 
            this.txbProject.Location = new System.Drawing.Point(110, 24);
            this.txbProject.Name = "txbProject";
            this.txbProject.Size = new System.Drawing.Size(167, 20);
            this.txbProject.TabIndex = 0;
            this.txbProject.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // txbClient
            // 
            this.txbClient.Location = new System.Drawing.Point(374, 24);
            this.txbClient.Name = "txbClient";
            this.txbClient.Size = new System.Drawing.Size(167, 20);
            this.txbClient.TabIndex = 1;
            this.txbClient.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // txbSubject
            // 
            this.txbSubject.Location = new System.Drawing.Point(374, 50);
            this.txbSubject.Name = "txbSubject";
            this.txbSubject.Size = new System.Drawing.Size(167, 20);
            this.txbSubject.TabIndex = 3;
            this.txbSubject.TextChanged += new System.EventHandler(this.ContentChanged);
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Location = new System.Drawing.Point(282, 53);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new System.Drawing.Size(43, 13);
            this.lblSubject.TabIndex = 9;
            this.lblSubject.Text = "Subject";
            // 
            // MuseCreateOrPropertiesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(565, 354);
            this.Controls.Add(this.gbMuseProperties);
            this.Controls.Add(this.gbMetaInformation);
            this.Name = "MuseCreateOrPropertiesForm";
            this.Text = "Muse properties";
            this.Controls.SetChildIndex(this.gbMetaInformation, 0);
            this.Controls.SetChildIndex(this.gbMuseProperties, 0);
            this.Controls.SetChildIndex(this.pnlButtons, 0);
            this.Controls.SetChildIndex(this.pnlTop, 0);
            this.pnlButtons.ResumeLayout(false);
            this.gbMuseProperties.ResumeLayout(false);
            this.gbMuseProperties.PerformLayout();
            this.gbMetaInformation.ResumeLayout(false);
            this.gbMetaInformation.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
