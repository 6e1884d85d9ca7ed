namespace RentaZo.Project
{
  partial class ServerProjectGeneralSettingControl
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ServerProjectGeneralSettingControl ) );
      this.textCreatedBy = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.textProjectTargetLanguage = new System.Windows.Forms.Label();
      this.textProjectSourceLanguage = new System.Windows.Forms.Label();
      this.textCreationDate = new System.Windows.Forms.Label();
      this.textProjectName = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.labelName = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.labelDescription = new System.Windows.Forms.Label();
      this.textProjectDescription = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.labelSourceLang = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.labelTargetLanguage = new System.Windows.Forms.Label();
      this.cbUserIsProofreader = new System.Windows.Forms.CheckBox();
      this.labelCreationDate = new System.Windows.Forms.Label();
      this.labelCreated = new System.Windows.Forms.Label();
      this.collapsiblePanelContainer = new RentaZo.Controls.CollapsiblePanelContainer();
      this.cpNameAndLocation = new RentaZo.Controls.CollapsiblePanel();
      this.cpLanguages = new RentaZo.Controls.CollapsiblePanel();
      this.chkShowHitsWithNoTargetTerm = new System.Windows.Forms.CheckBox();
      this.chkStrictSubLanguage = new System.Windows.Forms.CheckBox();
      this.chkStrictSubLanguageLiveDocs = new System.Windows.Forms.CheckBox();
      this.chkStrictSubLanguageTM = new System.Windows.Forms.CheckBox();
      this.cpUserAndMetaInfo = new RentaZo.Controls.CollapsiblePanel();
      this.cmBPredefValuesForProjectID = new System.Windows.Forms.ComboBox();
      this.cmBPredefValuesForDomain = new System.Windows.Forms.ComboBox();
      this.cmBPredefValuesForSubject = new System.Windows.Forms.ComboBox();
      this.cmBPredefValuesForClient = new System.Windows.Forms.ComboBox();
      this.pnlDefaultMeta = new System.Windows.Forms.Panel();
      this.label8 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.tmCustomPropertyValuesControl = new RentaZo.TranslationMemory.GUI.Import.TMCustomPropertyValuesControl();
      this.cpProjectOptions = new RentaZo.Controls.CollapsiblePanel();
      this.cbAllowCheckout = new System.Windows.Forms.CheckBox();
      this.cbEnableBilingualExport = new System.Windows.Forms.CheckBox();
      this.packageResourcesDropdownsControl1 = new RentaZo.Project.ServerProject.PackageHub.PackageResourcesControl();
      this.ctSettingsControl = new RentaZo.Project.Dialogs.ProjectCreateForms.ChangeTrackingSettingsControl();
      this.hlDocumentVersioning = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.lblDocumentVersioning = new System.Windows.Forms.Label();
      this.hlDocumentOptions = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.lblDocumentOptions = new System.Windows.Forms.Label();
      this.hlResourcesInPackages = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.lblResourcesInPackages = new System.Windows.Forms.Label();
      this.hlCheckoutOptions = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.lblCheckoutOptions = new System.Windows.Forms.Label();
      this.cbAllowPackageCreation = new System.Windows.Forms.CheckBox();
      this.hlWorkflowOptions = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.lblWorkflowOptions = new System.Windows.Forms.Label();
      this.cbRecordVersionHistory = new System.Windows.Forms.CheckBox();
      this.cbOverlappingWorkflowPhases = new System.Windows.Forms.CheckBox();
      this.cbIncludePreview = new System.Windows.Forms.CheckBox();
      this.cbIncludeSkeleton = new System.Windows.Forms.CheckBox();
      this.cbCanSplitJoin = new System.Windows.Forms.CheckBox();
      this.cbCreateOfflineTMTBCopies = new System.Windows.Forms.CheckBox();
      this.hlIcrConfigs = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.lblIcrConfigs = new System.Windows.Forms.Label();
      this.lblIcrReviewer1Config = new System.Windows.Forms.Label();
      this.lblIcrReviewer2Config = new System.Windows.Forms.Label();
      this.cbAllowSourceEditing = new System.Windows.Forms.CheckBox();
      this.cbAllowSegmentLocking = new System.Windows.Forms.CheckBox();
      this.collapsiblePanelContainer.SuspendLayout();
      this.cpNameAndLocation.ContentPanel.SuspendLayout();
      this.cpNameAndLocation.SuspendLayout();
      this.cpLanguages.ContentPanel.SuspendLayout();
      this.cpLanguages.SuspendLayout();
      this.cpUserAndMetaInfo.ContentPanel.SuspendLayout();
      this.cpUserAndMetaInfo.SuspendLayout();
      this.pnlDefaultMeta.SuspendLayout();
      this.cpProjectOptions.ContentPanel.SuspendLayout();
      this.cpProjectOptions.SuspendLayout();
      this.SuspendLayout();
      // 
      // textCreatedBy
      // 
      this.textCreatedBy.Location = new System.Drawing.Point( 143, 7 );
      this.textCreatedBy.Name = "textCreatedBy";
      this.textCreatedBy.Size = new System.Drawing.Size( 168, 20 );
      this.textCreatedBy.TabIndex = 1;
      this.textCreatedBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // label7
      // 
      this.label7.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.label7.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 0 );
      this.label7.Location = new System.Drawing.Point( 143, 83 );
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size( 551, 29 );
      this.label7.TabIndex = 11;
      this.label7.Text = resources.GetString( "label7.Text" );
      // 
      // label6
      // 
      this.label6.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.label6.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 0 );
      this.label6.Location = new System.Drawing.Point( 140, 68 );
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size( 1553, 31 );
      this.label6.TabIndex = 4;
      this.label6.Text = "Depending on your edition of rentaZo, you can add or remove target languages in the Overview panel of the Project home tab.";
      // 
      // textProjectTargetLanguage
      // 
      this.textProjectTargetLanguage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.textProjectTargetLanguage.Location = new System.Drawing.Point( 140, 28 );
      this.textProjectTargetLanguage.Name = "textProjectTargetLanguage";
      this.textProjectTargetLanguage.Size = new System.Drawing.Size( 1553, 39 );
      this.textProjectTargetLanguage.TabIndex = 3;
      // 
      // textProjectSourceLanguage
      // 
      this.textProjectSourceLanguage.Location = new System.Drawing.Point( 143, 9 );
      this.textProjectSourceLanguage.Name = "textProjectSourceLanguage";
      this.textProjectSourceLanguage.Size = new System.Drawing.Size( 392, 20 );
      this.textProjectSourceLanguage.TabIndex = 1;
      this.textProjectSourceLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // textCreationDate
      // 
      this.textCreationDate.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0 );
      this.textCreationDate.Location = new System.Drawing.Point( 140, 28 );
      this.textCreationDate.Name = "textCreationDate";
      this.textCreationDate.Size = new System.Drawing.Size( 552, 20 );
      this.textCreationDate.TabIndex = 3;
      // 
      // textProjectName
      // 
      this.textProjectName.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0 );
      this.textProjectName.Location = new System.Drawing.Point( 143, 4 );
      this.textProjectName.Name = "textProjectName";
      this.textProjectName.Size = new System.Drawing.Size( 552, 20 );
      this.textProjectName.TabIndex = 1;
      // 
      // label4
      // 
      this.label4.Location = new System.Drawing.Point( 7, 59 );
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size( 136, 20 );
      this.label4.TabIndex = 4;
      this.label4.Text = "Domain";
      // 
      // labelName
      // 
      this.labelName.Location = new System.Drawing.Point( 7, 4 );
      this.labelName.Name = "labelName";
      this.labelName.Size = new System.Drawing.Size( 136, 20 );
      this.labelName.TabIndex = 0;
      this.labelName.Text = "Name";
      // 
      // label5
      // 
      this.label5.Location = new System.Drawing.Point( 355, 59 );
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size( 136, 20 );
      this.label5.TabIndex = 9;
      this.label5.Text = "Subject";
      // 
      // labelDescription
      // 
      this.labelDescription.Location = new System.Drawing.Point( 7, 53 );
      this.labelDescription.Name = "labelDescription";
      this.labelDescription.Size = new System.Drawing.Size( 136, 36 );
      this.labelDescription.TabIndex = 4;
      this.labelDescription.Text = "Description";
      // 
      // textProjectDescription
      // 
      this.textProjectDescription.Location = new System.Drawing.Point( 143, 53 );
      this.textProjectDescription.Multiline = true;
      this.textProjectDescription.Name = "textProjectDescription";
      this.textProjectDescription.Size = new System.Drawing.Size( 549, 36 );
      this.textProjectDescription.TabIndex = 5;
      this.textProjectDescription.TextChanged += new System.EventHandler( this.textProjectDescription_TextChanged );
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point( 7, 35 );
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size( 136, 20 );
      this.label3.TabIndex = 2;
      this.label3.Text = "Project";
      // 
      // labelSourceLang
      // 
      this.labelSourceLang.Location = new System.Drawing.Point( 4, 4 );
      this.labelSourceLang.Name = "labelSourceLang";
      this.labelSourceLang.Size = new System.Drawing.Size( 136, 20 );
      this.labelSourceLang.TabIndex = 0;
      this.labelSourceLang.Text = "Source language";
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point( 355, 35 );
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size( 136, 20 );
      this.label2.TabIndex = 7;
      this.label2.Text = "Client";
      // 
      // labelTargetLanguage
      // 
      this.labelTargetLanguage.Location = new System.Drawing.Point( 4, 28 );
      this.labelTargetLanguage.Name = "labelTargetLanguage";
      this.labelTargetLanguage.Size = new System.Drawing.Size( 136, 20 );
      this.labelTargetLanguage.TabIndex = 2;
      this.labelTargetLanguage.Text = "Target language(s)";
      // 
      // cbUserIsProofreader
      // 
      this.cbUserIsProofreader.Location = new System.Drawing.Point( 359, 11 );
      this.cbUserIsProofreader.Name = "cbUserIsProofreader";
      this.cbUserIsProofreader.Size = new System.Drawing.Size( 336, 20 );
      this.cbUserIsProofreader.TabIndex = 6;
      this.cbUserIsProofreader.Text = "User is Reviewer 2";
      // 
      // labelCreationDate
      // 
      this.labelCreationDate.Location = new System.Drawing.Point( 7, 28 );
      this.labelCreationDate.Name = "labelCreationDate";
      this.labelCreationDate.Size = new System.Drawing.Size( 136, 20 );
      this.labelCreationDate.TabIndex = 2;
      this.labelCreationDate.Text = "Created at";
      // 
      // labelCreated
      // 
      this.labelCreated.Location = new System.Drawing.Point( 7, 11 );
      this.labelCreated.Name = "labelCreated";
      this.labelCreated.Size = new System.Drawing.Size( 136, 20 );
      this.labelCreated.TabIndex = 0;
      this.labelCreated.Text = "Created by";
      // 
      // collapsiblePanelContainer
      // 
      this.collapsiblePanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.collapsiblePanelContainer.Location = new System.Drawing.Point( 0, 0 );
      this.collapsiblePanelContainer.Name = "collapsiblePanelContainer";
      this.collapsiblePanelContainer.Panels.Add( this.cpNameAndLocation );
      this.collapsiblePanelContainer.Panels.Add( this.cpLanguages );
      this.collapsiblePanelContainer.Panels.Add( this.cpUserAndMetaInfo );
      this.collapsiblePanelContainer.Panels.Add( this.cpProjectOptions );
      this.collapsiblePanelContainer.Size = new System.Drawing.Size( 700, 970 );
      this.collapsiblePanelContainer.TabIndex = 0;
      // 
      // cpNameAndLocation
      // 
      this.cpNameAndLocation.ContentPanel.Controls.Add( this.labelName );
      this.cpNameAndLocation.ContentPanel.Controls.Add( this.labelCreationDate );
      this.cpNameAndLocation.ContentPanel.Controls.Add( this.textProjectDescription );
      this.cpNameAndLocation.ContentPanel.Controls.Add( this.labelDescription );
      this.cpNameAndLocation.ContentPanel.Controls.Add( this.textProjectName );
      this.cpNameAndLocation.ContentPanel.Controls.Add( this.textCreationDate );
      this.cpNameAndLocation.ContentPanel.Location = new System.Drawing.Point( 0, 20 );
      this.cpNameAndLocation.ContentPanel.Name = "ContentPanel";
      this.cpNameAndLocation.ContentPanel.Size = new System.Drawing.Size( 700, 112 );
      this.cpNameAndLocation.ContentPanel.TabIndex = 24;
      this.cpNameAndLocation.Expanded = false;
      this.cpNameAndLocation.Location = new System.Drawing.Point( 0, 0 );
      this.cpNameAndLocation.Margin = new System.Windows.Forms.Padding( 0 );
      this.cpNameAndLocation.Name = "cpNameAndLocation";
      this.cpNameAndLocation.PanelTitle = "Name and location";
      this.cpNameAndLocation.Size = new System.Drawing.Size( 700, 20 );
      this.cpNameAndLocation.TabIndex = 0;
      // 
      // cpLanguages
      // 
      this.cpLanguages.ContentPanel.Controls.Add( this.chkShowHitsWithNoTargetTerm );
      this.cpLanguages.ContentPanel.Controls.Add( this.chkStrictSubLanguage );
      this.cpLanguages.ContentPanel.Controls.Add( this.chkStrictSubLanguageLiveDocs );
      this.cpLanguages.ContentPanel.Controls.Add( this.chkStrictSubLanguageTM );
      this.cpLanguages.ContentPanel.Controls.Add( this.labelSourceLang );
      this.cpLanguages.ContentPanel.Controls.Add( this.labelTargetLanguage );
      this.cpLanguages.ContentPanel.Controls.Add( this.textProjectSourceLanguage );
      this.cpLanguages.ContentPanel.Controls.Add( this.textProjectTargetLanguage );
      this.cpLanguages.ContentPanel.Controls.Add( this.label6 );
      this.cpLanguages.ContentPanel.Location = new System.Drawing.Point( 0, 20 );
      this.cpLanguages.ContentPanel.Name = "ContentPanel";
      this.cpLanguages.ContentPanel.Size = new System.Drawing.Size( 700, 192 );
      this.cpLanguages.ContentPanel.TabIndex = 24;
      this.cpLanguages.Expanded = false;
      this.cpLanguages.Location = new System.Drawing.Point( 0, 20 );
      this.cpLanguages.Margin = new System.Windows.Forms.Padding( 0 );
      this.cpLanguages.Name = "cpLanguages";
      this.cpLanguages.PanelTitle = "Languages";
      this.cpLanguages.Size = new System.Drawing.Size( 700, 20 );
      this.cpLanguages.TabIndex = 1;
      // 
      // chkShowHitsWithNoTargetTerm
      // 
      this.chkShowHitsWithNoTargetTerm.Location = new System.Drawing.Point( 10, 168 );
      this.chkShowHitsWithNoTargetTerm.Name = "chkShowHitsWithNoTargetTerm";
      this.chkShowHitsWithNoTargetTerm.Size = new System.Drawing.Size( 678, 24 );
      this.chkShowHitsWithNoTargetTerm.TabIndex = 6;
      this.chkShowHitsWithNoTargetTerm.Text = "Show terminology hits that have no target term";
      this.chkShowHitsWithNoTargetTerm.UseVisualStyleBackColor = true;
      this.chkShowHitsWithNoTargetTerm.CheckedChanged += new System.EventHandler( this.chkShowHitsWithNoTargetTerm_CheckedChanged );
      // 
      // chkStrictSubLanguage
      // 
      this.chkStrictSubLanguage.Location = new System.Drawing.Point( 10, 142 );
      this.chkStrictSubLanguage.Name = "chkStrictSubLanguage";
      this.chkStrictSubLanguage.Size = new System.Drawing.Size( 678, 24 );
      this.chkStrictSubLanguage.TabIndex = 5;
      this.chkStrictSubLanguage.Text = "&Treat sublanguages as separate languages in TB lookup";
      this.chkStrictSubLanguage.UseVisualStyleBackColor = true;
      this.chkStrictSubLanguage.CheckedChanged += new System.EventHandler( this.chkStrictSubLanguage_CheckedChanged );
      // 
      // chkStrictSubLanguageLiveDocs
      // 
      this.chkStrictSubLanguageLiveDocs.Location = new System.Drawing.Point( 10, 116 );
      this.chkStrictSubLanguageLiveDocs.Name = "chkStrictSubLanguageLiveDocs";
      this.chkStrictSubLanguageLiveDocs.Size = new System.Drawing.Size( 678, 24 );
      this.chkStrictSubLanguageLiveDocs.TabIndex = 5;
      this.chkStrictSubLanguageLiveDocs.Text = "&Treat sublanguages as separate languages in LiveDocs lookup";
      this.chkStrictSubLanguageLiveDocs.UseVisualStyleBackColor = true;
      this.chkStrictSubLanguageLiveDocs.CheckedChanged += new System.EventHandler( this.chkStrictSubLanguageLiveDocs_CheckedChanged );
      // 
      // chkStrictSubLanguageTM
      // 
      this.chkStrictSubLanguageTM.Location = new System.Drawing.Point( 10, 90 );
      this.chkStrictSubLanguageTM.Name = "chkStrictSubLanguageTM";
      this.chkStrictSubLanguageTM.Size = new System.Drawing.Size( 678, 24 );
      this.chkStrictSubLanguageTM.TabIndex = 5;
      this.chkStrictSubLanguageTM.Text = "&Treat sublanguages as separate languages in TM lookup";
      this.chkStrictSubLanguageTM.UseVisualStyleBackColor = true;
      this.chkStrictSubLanguageTM.CheckedChanged += new System.EventHandler( this.chkStrictSubLanguageTM_CheckedChanged );
      // 
      // cpUserAndMetaInfo
      // 
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.cmBPredefValuesForProjectID );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.cmBPredefValuesForDomain );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.cmBPredefValuesForSubject );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.cmBPredefValuesForClient );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.pnlDefaultMeta );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.textCreatedBy );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.labelCreated );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.label7 );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.cbUserIsProofreader );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.label2 );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.label3 );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.label5 );
      this.cpUserAndMetaInfo.ContentPanel.Controls.Add( this.label4 );
      this.cpUserAndMetaInfo.ContentPanel.Location = new System.Drawing.Point( 0, 20 );
      this.cpUserAndMetaInfo.ContentPanel.Name = "ContentPanel";
      this.cpUserAndMetaInfo.ContentPanel.Size = new System.Drawing.Size( 700, 382 );
      this.cpUserAndMetaInfo.ContentPanel.TabIndex = 24;
      this.cpUserAndMetaInfo.Expanded = true;
      this.cpUserAndMetaInfo.Location = new System.Drawing.Point( 0, 40 );
      this.cpUserAndMetaInfo.Margin = new System.Windows.Forms.Padding( 0 );
      this.cpUserAndMetaInfo.Name = "cpUserAndMetaInfo";
      this.cpUserAndMetaInfo.PanelTitle = "User and meta-information";
      this.cpUserAndMetaInfo.Size = new System.Drawing.Size( 700, 402 );
      this.cpUserAndMetaInfo.TabIndex = 2;
      // 
      // cmBPredefValuesForProjectID
      // 
      this.cmBPredefValuesForProjectID.FormattingEnabled = true;
      this.cmBPredefValuesForProjectID.Location = new System.Drawing.Point( 143, 35 );
      this.cmBPredefValuesForProjectID.Name = "cmBPredefValuesForProjectID";
      this.cmBPredefValuesForProjectID.Size = new System.Drawing.Size( 168, 21 );
      this.cmBPredefValuesForProjectID.TabIndex = 3;
      this.cmBPredefValuesForProjectID.SelectedIndexChanged += new System.EventHandler( this.cmBPredefValuesForProjectID_SelectedIndexChanged );
      this.cmBPredefValuesForProjectID.TextChanged += new System.EventHandler( this.cmBPredefValuesForProjectID_TextChanged );
      // 
      // cmBPredefValuesForDomain
      // 
      this.cmBPredefValuesForDomain.FormattingEnabled = true;
      this.cmBPredefValuesForDomain.Location = new System.Drawing.Point( 143, 59 );
      this.cmBPredefValuesForDomain.Name = "cmBPredefValuesForDomain";
      this.cmBPredefValuesForDomain.Size = new System.Drawing.Size( 168, 21 );
      this.cmBPredefValuesForDomain.TabIndex = 5;
      this.cmBPredefValuesForDomain.SelectedIndexChanged += new System.EventHandler( this.cmBPredefValuesForDomain_SelectedIndexChanged );
      this.cmBPredefValuesForDomain.TextChanged += new System.EventHandler( this.cmBPredefValuesForDomain_TextChanged );
      // 
      // cmBPredefValuesForSubject
      // 
      this.cmBPredefValuesForSubject.FormattingEnabled = true;
      this.cmBPredefValuesForSubject.Location = new System.Drawing.Point( 491, 59 );
      this.cmBPredefValuesForSubject.Name = "cmBPredefValuesForSubject";
      this.cmBPredefValuesForSubject.Size = new System.Drawing.Size( 168, 21 );
      this.cmBPredefValuesForSubject.TabIndex = 10;
      this.cmBPredefValuesForSubject.SelectedIndexChanged += new System.EventHandler( this.cmBPredefValuesForSubject_SelectedIndexChanged );
      this.cmBPredefValuesForSubject.TextChanged += new System.EventHandler( this.cmBPredefValuesForSubject_TextChanged );
      // 
      // cmBPredefValuesForClient
      // 
      this.cmBPredefValuesForClient.FormattingEnabled = true;
      this.cmBPredefValuesForClient.Location = new System.Drawing.Point( 491, 35 );
      this.cmBPredefValuesForClient.Name = "cmBPredefValuesForClient";
      this.cmBPredefValuesForClient.Size = new System.Drawing.Size( 168, 21 );
      this.cmBPredefValuesForClient.TabIndex = 8;
      this.cmBPredefValuesForClient.SelectedIndexChanged += new System.EventHandler( this.cmBPredefValuesForClient_SelectedIndexChanged );
      this.cmBPredefValuesForClient.TextChanged += new System.EventHandler( this.cmBPredefValuesForClient_TextChanged );
      // 
      // pnlDefaultMeta
      // 
      this.pnlDefaultMeta.Controls.Add( this.label8 );
      this.pnlDefaultMeta.Controls.Add( this.label1 );
      this.pnlDefaultMeta.Controls.Add( this.tmCustomPropertyValuesControl );
      this.pnlDefaultMeta.Location = new System.Drawing.Point( 10, 114 );
      this.pnlDefaultMeta.Name = "pnlDefaultMeta";
      this.pnlDefaultMeta.Size = new System.Drawing.Size( 687, 265 );
      this.pnlDefaultMeta.TabIndex = 12;
      // 
      // label8
      // 
      this.label8.Location = new System.Drawing.Point( 3, 0 );
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size( 136, 20 );
      this.label8.TabIndex = 0;
      this.label8.Text = "Custom fields";
      // 
      // label1
      // 
      this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.label1.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 0 );
      this.label1.Location = new System.Drawing.Point( 136, 225 );
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size( 548, 37 );
      this.label1.TabIndex = 2;
      this.label1.Text = resources.GetString( "label1.Text" );
      // 
      // tmCustomPropertyValuesControl
      // 
      this.tmCustomPropertyValuesControl.Location = new System.Drawing.Point( 139, 20 );
      this.tmCustomPropertyValuesControl.Margin = new System.Windows.Forms.Padding( 0 );
      this.tmCustomPropertyValuesControl.Name = "tmCustomPropertyValuesControl";
      this.tmCustomPropertyValuesControl.Size = new System.Drawing.Size( 545, 199 );
      this.tmCustomPropertyValuesControl.TabIndex = 1;
      // 
      // cpProjectOptions
      // 
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbAllowCheckout );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbEnableBilingualExport );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.packageResourcesDropdownsControl1 );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.ctSettingsControl );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.hlDocumentVersioning );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.lblDocumentVersioning );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.hlDocumentOptions );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.lblDocumentOptions );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.hlResourcesInPackages );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.lblResourcesInPackages );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.hlCheckoutOptions );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.lblCheckoutOptions );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbAllowPackageCreation );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.hlWorkflowOptions );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.lblWorkflowOptions );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbRecordVersionHistory );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbOverlappingWorkflowPhases );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbIncludePreview );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbIncludeSkeleton );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbCanSplitJoin );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbCreateOfflineTMTBCopies );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.hlIcrConfigs );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.lblIcrConfigs );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.lblIcrReviewer1Config );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.lblIcrReviewer2Config );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbAllowSourceEditing );
      this.cpProjectOptions.ContentPanel.Controls.Add( this.cbAllowSegmentLocking );
      this.cpProjectOptions.ContentPanel.Location = new System.Drawing.Point( 0, 20 );
      this.cpProjectOptions.ContentPanel.Name = "ContentPanel";
      this.cpProjectOptions.ContentPanel.Size = new System.Drawing.Size( 700, 591 );
      this.cpProjectOptions.ContentPanel.TabIndex = 24;
      this.cpProjectOptions.Expanded = false;
      this.cpProjectOptions.Location = new System.Drawing.Point( 0, 442 );
      this.cpProjectOptions.Margin = new System.Windows.Forms.Padding( 0 );
      this.cpProjectOptions.Name = "cpProjectOptions";
      this.cpProjectOptions.PanelTitle = "Project options";
      this.cpProjectOptions.Size = new System.Drawing.Size( 700, 20 );
      this.cpProjectOptions.TabIndex = 3;
      // 
      // cbAllowCheckout
      // 
      this.cbAllowCheckout.Location = new System.Drawing.Point( 32, 194 );
      this.cbAllowCheckout.Name = "cbAllowCheckout";
      this.cbAllowCheckout.Size = new System.Drawing.Size( 656, 20 );
      this.cbAllowCheckout.TabIndex = 24;
      this.cbAllowCheckout.TabStop = false;
      this.cbAllowCheckout.Text = "Allow users to check out project";
      this.cbAllowCheckout.UseVisualStyleBackColor = true;
      this.cbAllowCheckout.CheckedChanged += new System.EventHandler( this.cbAllowCheckout_CheckedChanged );
      // 
      // cbEnableBilingualExport
      // 
      this.cbEnableBilingualExport.Enabled = false;
      this.cbEnableBilingualExport.Location = new System.Drawing.Point( 32, 431 );
      this.cbEnableBilingualExport.Name = "cbEnableBilingualExport";
      this.cbEnableBilingualExport.Size = new System.Drawing.Size( 656, 20 );
      this.cbEnableBilingualExport.TabIndex = 16;
      this.cbEnableBilingualExport.TabStop = false;
      this.cbEnableBilingualExport.Text = "Allow bilingual export from a local copy";
      this.cbEnableBilingualExport.UseVisualStyleBackColor = true;
      // 
      // packageResourcesDropdownsControl1
      // 
      this.packageResourcesDropdownsControl1.Enabled = false;
      this.packageResourcesDropdownsControl1.LiveDocs = PackageResourceIncludeType.IncludeFilteredForProject;
      this.packageResourcesDropdownsControl1.Location = new System.Drawing.Point( 20, 240 );
      this.packageResourcesDropdownsControl1.Name = "packageResourcesDropdownsControl1";
      this.packageResourcesDropdownsControl1.QTerm = PackageResourceIncludeType.IncludeFilteredForProject;
      this.packageResourcesDropdownsControl1.Size = new System.Drawing.Size( 647, 110 );
      this.packageResourcesDropdownsControl1.TabIndex = 11;
      this.packageResourcesDropdownsControl1.TB = PackageResourceIncludeType.IncludeFilteredForProject;
      this.packageResourcesDropdownsControl1.TM = PackageResourceIncludeType.IncludeFilteredForProject;
      // 
      // ctSettingsControl
      // 
      this.ctSettingsControl.Enabled = false;
      this.ctSettingsControl.Location = new System.Drawing.Point( 26, 25 );
      this.ctSettingsControl.Name = "ctSettingsControl";
      this.ctSettingsControl.Size = new System.Drawing.Size( 395, 83 );
      this.ctSettingsControl.TabIndex = 3;
      // 
      // hlDocumentVersioning
      // 
      this.hlDocumentVersioning.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.hlDocumentVersioning.Location = new System.Drawing.Point( 172, 500 );
      this.hlDocumentVersioning.Name = "hlDocumentVersioning";
      this.hlDocumentVersioning.Size = new System.Drawing.Size( 224, 10 );
      this.hlDocumentVersioning.TabIndex = 18;
      // 
      // lblDocumentVersioning
      // 
      this.lblDocumentVersioning.AutoSize = true;
      this.lblDocumentVersioning.Font = new System.Drawing.Font( "Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0 );
      this.lblDocumentVersioning.Location = new System.Drawing.Point( 20, 491 );
      this.lblDocumentVersioning.Name = "lblDocumentVersioning";
      this.lblDocumentVersioning.Size = new System.Drawing.Size( 151, 19 );
      this.lblDocumentVersioning.TabIndex = 17;
      this.lblDocumentVersioning.Text = "Document versioning";
      // 
      // hlDocumentOptions
      // 
      this.hlDocumentOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.hlDocumentOptions.Location = new System.Drawing.Point( 152, 360 );
      this.hlDocumentOptions.Name = "hlDocumentOptions";
      this.hlDocumentOptions.Size = new System.Drawing.Size( 244, 10 );
      this.hlDocumentOptions.TabIndex = 13;
      // 
      // lblDocumentOptions
      // 
      this.lblDocumentOptions.AutoSize = true;
      this.lblDocumentOptions.Font = new System.Drawing.Font( "Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0 );
      this.lblDocumentOptions.Location = new System.Drawing.Point( 20, 351 );
      this.lblDocumentOptions.Name = "lblDocumentOptions";
      this.lblDocumentOptions.Size = new System.Drawing.Size( 131, 19 );
      this.lblDocumentOptions.TabIndex = 12;
      this.lblDocumentOptions.Text = "Document options";
      // 
      // hlResourcesInPackages
      // 
      this.hlResourcesInPackages.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.hlResourcesInPackages.Location = new System.Drawing.Point( 180, 226 );
      this.hlResourcesInPackages.Name = "hlResourcesInPackages";
      this.hlResourcesInPackages.Size = new System.Drawing.Size( 216, 10 );
      this.hlResourcesInPackages.TabIndex = 10;
      // 
      // lblResourcesInPackages
      // 
      this.lblResourcesInPackages.AutoSize = true;
      this.lblResourcesInPackages.Font = new System.Drawing.Font( "Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0 );
      this.lblResourcesInPackages.Location = new System.Drawing.Point( 20, 217 );
      this.lblResourcesInPackages.Name = "lblResourcesInPackages";
      this.lblResourcesInPackages.Size = new System.Drawing.Size( 159, 19 );
      this.lblResourcesInPackages.TabIndex = 9;
      this.lblResourcesInPackages.Text = "Resources in packages";
      // 
      // hlCheckoutOptions
      // 
      this.hlCheckoutOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.hlCheckoutOptions.Location = new System.Drawing.Point( 152, 164 );
      this.hlCheckoutOptions.Name = "hlCheckoutOptions";
      this.hlCheckoutOptions.Size = new System.Drawing.Size( 244, 10 );
      this.hlCheckoutOptions.TabIndex = 7;
      // 
      // lblCheckoutOptions
      // 
      this.lblCheckoutOptions.AutoSize = true;
      this.lblCheckoutOptions.Font = new System.Drawing.Font( "Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0 );
      this.lblCheckoutOptions.Location = new System.Drawing.Point( 20, 155 );
      this.lblCheckoutOptions.Name = "lblCheckoutOptions";
      this.lblCheckoutOptions.Size = new System.Drawing.Size( 125, 19 );
      this.lblCheckoutOptions.TabIndex = 6;
      this.lblCheckoutOptions.Text = "Checkout options";
      // 
      // cbAllowPackageCreation
      // 
      this.cbAllowPackageCreation.Enabled = false;
      this.cbAllowPackageCreation.Location = new System.Drawing.Point( 32, 110 );
      this.cbAllowPackageCreation.Name = "cbAllowPackageCreation";
      this.cbAllowPackageCreation.Size = new System.Drawing.Size( 656, 20 );
      this.cbAllowPackageCreation.TabIndex = 4;
      this.cbAllowPackageCreation.Text = "Allow package creation";
      this.cbAllowPackageCreation.UseVisualStyleBackColor = true;
      // 
      // hlWorkflowOptions
      // 
      this.hlWorkflowOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.hlWorkflowOptions.Location = new System.Drawing.Point( 152, 13 );
      this.hlWorkflowOptions.Name = "hlWorkflowOptions";
      this.hlWorkflowOptions.Size = new System.Drawing.Size( 244, 10 );
      this.hlWorkflowOptions.TabIndex = 2;
      // 
      // lblWorkflowOptions
      // 
      this.lblWorkflowOptions.AutoSize = true;
      this.lblWorkflowOptions.Font = new System.Drawing.Font( "Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0 );
      this.lblWorkflowOptions.Location = new System.Drawing.Point( 20, 4 );
      this.lblWorkflowOptions.Name = "lblWorkflowOptions";
      this.lblWorkflowOptions.Size = new System.Drawing.Size( 129, 19 );
      this.lblWorkflowOptions.TabIndex = 1;
      this.lblWorkflowOptions.Text = "Workflow options";
      // 
      // cbRecordVersionHistory
      // 
      this.cbRecordVersionHistory.Enabled = false;
      this.cbRecordVersionHistory.Location = new System.Drawing.Point( 32, 511 );
      this.cbRecordVersionHistory.Name = "cbRecordVersionHistory";
      this.cbRecordVersionHistory.Size = new System.Drawing.Size( 656, 20 );
      this.cbRecordVersionHistory.TabIndex = 0;
      this.cbRecordVersionHistory.Text = "Record document version history";
      this.cbRecordVersionHistory.UseVisualStyleBackColor = true;
      // 
      // cbOverlappingWorkflowPhases
      // 
      this.cbOverlappingWorkflowPhases.Enabled = false;
      this.cbOverlappingWorkflowPhases.Location = new System.Drawing.Point( 32, 129 );
      this.cbOverlappingWorkflowPhases.Name = "cbOverlappingWorkflowPhases";
      this.cbOverlappingWorkflowPhases.Size = new System.Drawing.Size( 656, 20 );
      this.cbOverlappingWorkflowPhases.TabIndex = 5;
      this.cbOverlappingWorkflowPhases.Text = "Workflow phases can overlap for simultaneous translation and review";
      this.cbOverlappingWorkflowPhases.UseVisualStyleBackColor = true;
      // 
      // cbIncludePreview
      // 
      this.cbIncludePreview.Enabled = false;
      this.cbIncludePreview.Location = new System.Drawing.Point( 32, 411 );
      this.cbIncludePreview.Name = "cbIncludePreview";
      this.cbIncludePreview.Size = new System.Drawing.Size( 656, 20 );
      this.cbIncludePreview.TabIndex = 16;
      this.cbIncludePreview.TabStop = false;
      this.cbIncludePreview.Text = "Use data needed for preview in a local copy";
      this.cbIncludePreview.UseVisualStyleBackColor = true;
      // 
      // cbIncludeSkeleton
      // 
      this.cbIncludeSkeleton.Enabled = false;
      this.cbIncludeSkeleton.Location = new System.Drawing.Point( 32, 391 );
      this.cbIncludeSkeleton.Name = "cbIncludeSkeleton";
      this.cbIncludeSkeleton.Size = new System.Drawing.Size( 656, 20 );
      this.cbIncludeSkeleton.TabIndex = 15;
      this.cbIncludeSkeleton.TabStop = false;
      this.cbIncludeSkeleton.Text = "Allow users to export translated document";
      this.cbIncludeSkeleton.UseVisualStyleBackColor = true;
      // 
      // cbCanSplitJoin
      // 
      this.cbCanSplitJoin.Enabled = false;
      this.cbCanSplitJoin.Location = new System.Drawing.Point( 32, 371 );
      this.cbCanSplitJoin.Name = "cbCanSplitJoin";
      this.cbCanSplitJoin.Size = new System.Drawing.Size( 656, 20 );
      this.cbCanSplitJoin.TabIndex = 14;
      this.cbCanSplitJoin.TabStop = false;
      this.cbCanSplitJoin.Text = "Allow users to join and split segments";
      this.cbCanSplitJoin.UseVisualStyleBackColor = true;
      // 
      // cbCreateOfflineTMTBCopies
      // 
      this.cbCreateOfflineTMTBCopies.Enabled = false;
      this.cbCreateOfflineTMTBCopies.Location = new System.Drawing.Point( 32, 175 );
      this.cbCreateOfflineTMTBCopies.Name = "cbCreateOfflineTMTBCopies";
      this.cbCreateOfflineTMTBCopies.Size = new System.Drawing.Size( 656, 20 );
      this.cbCreateOfflineTMTBCopies.TabIndex = 8;
      this.cbCreateOfflineTMTBCopies.TabStop = false;
      this.cbCreateOfflineTMTBCopies.Text = "Create offline copies of TMs and TBs at checkout";
      this.cbCreateOfflineTMTBCopies.UseVisualStyleBackColor = true;
      // 
      // cbAllowSourceEditing
      // 
      this.cbAllowSourceEditing.Location = new System.Drawing.Point( 32, 451 );
      this.cbAllowSourceEditing.Name = "cbAllowSourceEditing";
      this.cbAllowSourceEditing.Size = new System.Drawing.Size( 656, 20 );
      this.cbAllowSourceEditing.TabIndex = 18;
      this.cbAllowSourceEditing.TabStop = false;
      this.cbAllowSourceEditing.Text = "Users can edit source text";
      this.cbAllowSourceEditing.UseVisualStyleBackColor = true;
      this.cbAllowSourceEditing.CheckedChanged += new System.EventHandler( this.cbSourceEditingDisabled_CheckedChanged );
      // 
      // cbAllowSegmentLocking
      // 
      this.cbAllowSegmentLocking.Location = new System.Drawing.Point( 32, 471 );
      this.cbAllowSegmentLocking.Name = "cbAllowSegmentLocking";
      this.cbAllowSegmentLocking.Size = new System.Drawing.Size( 656, 20 );
      this.cbAllowSegmentLocking.TabIndex = 18;
      this.cbAllowSegmentLocking.TabStop = false;
      this.cbAllowSegmentLocking.Text = "Users can lock and unlock segments";
      this.cbAllowSegmentLocking.UseVisualStyleBackColor = true;
      this.cbAllowSegmentLocking.CheckedChanged += new System.EventHandler( this.cbAllowSegmentLocking_CheckedChanged );
      // 
      // ServerProjectGeneralSettingControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add( this.collapsiblePanelContainer );
      this.Name = "ServerProjectGeneralSettingControl";
      this.Size = new System.Drawing.Size( 700, 970 );
      this.collapsiblePanelContainer.ResumeLayout( false );
      this.cpNameAndLocation.ContentPanel.ResumeLayout( false );
      this.cpNameAndLocation.ContentPanel.PerformLayout();
      this.cpNameAndLocation.ResumeLayout( false );
      this.cpLanguages.ContentPanel.ResumeLayout( false );
      this.cpLanguages.ResumeLayout( false );
      this.cpUserAndMetaInfo.ContentPanel.ResumeLayout( false );
      this.cpUserAndMetaInfo.ResumeLayout( false );
      this.pnlDefaultMeta.ResumeLayout( false );
      this.cpProjectOptions.ContentPanel.ResumeLayout( false );
      this.cpProjectOptions.ContentPanel.PerformLayout();
      this.cpProjectOptions.ResumeLayout( false );
      this.ResumeLayout( false );
    }

    #endregion

    private System.Windows.Forms.Label textCreatedBy;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label textProjectTargetLanguage;
    private System.Windows.Forms.Label textProjectSourceLanguage;
    private System.Windows.Forms.Label textCreationDate;
    private System.Windows.Forms.Label textProjectName;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label labelName;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label labelDescription;
    private System.Windows.Forms.TextBox textProjectDescription;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label labelSourceLang;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label labelTargetLanguage;
    private System.Windows.Forms.CheckBox cbUserIsProofreader;
    private System.Windows.Forms.Label labelCreationDate;
    private System.Windows.Forms.Label labelCreated;
    private RentaZo.Controls.CollapsiblePanelContainer collapsiblePanelContainer;
    private RentaZo.Controls.CollapsiblePanel cpNameAndLocation;
    private RentaZo.Controls.CollapsiblePanel cpLanguages;
    private RentaZo.Controls.CollapsiblePanel cpUserAndMetaInfo;
    private RentaZo.TranslationMemory.GUI.Import.TMCustomPropertyValuesControl tmCustomPropertyValuesControl;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Panel pnlDefaultMeta;
    private RentaZo.Controls.CollapsiblePanel cpProjectOptions;
    private System.Windows.Forms.CheckBox cbIncludePreview;
    private System.Windows.Forms.CheckBox cbIncludeSkeleton;
    private System.Windows.Forms.CheckBox cbCanSplitJoin;
    private System.Windows.Forms.CheckBox cbCreateOfflineTMTBCopies;
    private System.Windows.Forms.CheckBox cbRecordVersionHistory;
    private System.Windows.Forms.CheckBox cbOverlappingWorkflowPhases;
    private RentaZo.Utils.Gui.CommonControls.HorizontalLine hlWorkflowOptions;
    private System.Windows.Forms.Label lblWorkflowOptions;
    private RentaZo.Utils.Gui.CommonControls.HorizontalLine hlCheckoutOptions;
    private System.Windows.Forms.Label lblCheckoutOptions;
    private System.Windows.Forms.CheckBox cbAllowPackageCreation;
    private RentaZo.Utils.Gui.CommonControls.HorizontalLine hlDocumentVersioning;
    private System.Windows.Forms.Label lblDocumentVersioning;
    private RentaZo.Utils.Gui.CommonControls.HorizontalLine hlDocumentOptions;
    private System.Windows.Forms.Label lblDocumentOptions;
    private System.Windows.Forms.CheckBox chkStrictSubLanguage;
    private System.Windows.Forms.CheckBox chkStrictSubLanguageLiveDocs;
    private System.Windows.Forms.CheckBox chkStrictSubLanguageTM;
    private System.Windows.Forms.ComboBox cmBPredefValuesForClient;
    private System.Windows.Forms.ComboBox cmBPredefValuesForSubject;
    private System.Windows.Forms.ComboBox cmBPredefValuesForDomain;
    private System.Windows.Forms.ComboBox cmBPredefValuesForProjectID;
    private RentaZo.Project.Dialogs.ProjectCreateForms.ChangeTrackingSettingsControl ctSettingsControl;
    private System.Windows.Forms.CheckBox chkShowHitsWithNoTargetTerm;
    private RentaZo.Project.ServerProject.PackageHub.PackageResourcesControl packageResourcesDropdownsControl1;
    private RentaZo.Utils.Gui.CommonControls.HorizontalLine hlResourcesInPackages;
    private System.Windows.Forms.Label lblResourcesInPackages;
    private RentaZo.Utils.Gui.CommonControls.HorizontalLine hlIcrConfigs;
    private System.Windows.Forms.Label lblIcrConfigs;
    private System.Windows.Forms.Label lblIcrReviewer1Config;
    private System.Windows.Forms.Label lblIcrReviewer2Config;
    private System.Windows.Forms.CheckBox cbEnableBilingualExport;
    private System.Windows.Forms.CheckBox cbAllowCheckout;
    private System.Windows.Forms.CheckBox cbAllowSourceEditing;
    private System.Windows.Forms.CheckBox cbAllowSegmentLocking;
  }
}
