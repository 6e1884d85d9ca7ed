/*
 * Runs a five-page wizard dialog that creates a server project from a handoff package. Each page
 * is a user control docked in one panel, and pageNum picks the visible one as displayPage and the
 * Next and Back handlers move it. Data flows forward: the source package page's check result fills
 * the resources page and gives defaults for the general info page, whose content-source choice
 * limits the workflow page, whose package-creation choice seeds the job distribution page. Finish
 * builds a ServerProjectInfo from all pages, runs a ServerProjectModificationJob behind a progress
 * form and closes with OK, after which the public properties expose the outcome.
 */
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using System.ComponentModel;
using System.Windows.Forms;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using RentaZo.Controls;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
  public class ImportFromHandoffPackageForm : Form
  {
    /// <summary>
    /// Holds the project being built; its ServerProjectInfo is assigned only in buttonFinish_Click,
    /// so members that read it are meaningful only after Finish.
    /// </summary>
    ClientServerProjectDetailedInfo projectInfo;
    IServerProjectManager projectManager;
    string serverUrl;

    /// <summary>
    /// Index into pages, kept between 0 and 4 by the button enable rules; index 1 is stepped over
    /// when the package has no resources.
    /// </summary>
    int pageNum;
    /// <summary>
    /// The order set in the constructor is relied on by the page numbers tested in displayPage,
    /// setButtonStates, onBeforeNextTab and the Next and Back handlers.
    /// </summary>
    Control[] pages;
    NspSourcePackageControl pSourcePackage;
    NspPackageResourcesControl pResources;
    NspGeneralInfoControl pGeneralInfo;
    NspProjectTypeAndWorkflowControl pProjectWorkflow;
    NspJobDistributionControl pJobDistributionControl;

    /// <summary>
    /// When filePath is given, it is handed to the source package page before the form loads, so
    /// the wizard opens with that package already chosen and checked.
    /// </summary>
    public ImportFromHandoffPackageForm(string serverUrl, string filePath = null)
    {
      InitializeComponent(); RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

      // At design time the method stops here, leaving the server fields and every page field null.
      if (DesignHelper.IsDesigning())
        return;

      this.serverUrl = serverUrl;
      projectInfo = new ClientServerProjectDetailedInfo();
      projectManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);

      pSourcePackage = new NspSourcePackageControl();
      // Only the source package and workflow pages report option changes, so only they can
      // re-enable Next while their page is shown.
      pSourcePackage.OptionsChanged += pageSourcePackage_OptionsChanged;

      pResources = new NspPackageResourcesControl();
      pGeneralInfo = new NspGeneralInfoControl(serverUrl, false);

      pProjectWorkflow = new NspProjectTypeAndWorkflowControl();
      pProjectWorkflow.OptionsChanged += page_OptionsChanged;

      pJobDistributionControl = new NspJobDistributionControl();

      // The checkbox starts from the stored user setting, and its CheckedChanged handler writes
      // changes back to that setting.
      cbOpenProjectAfrerCreatingIt.Checked = UserApplicationData.Instance.OpenOnlineProjectAfterCreatingIt;

      pages = new Control[5];
      pages[0] = pSourcePackage;
      pages[1] = pResources;
      pages[2] = pGeneralInfo;
      pages[3] = pProjectWorkflow;
      pages[4] = pJobDistributionControl;

      // Every page fills the panel and starts hidden; displayPage later shows exactly one.
      foreach (Control c in pages)
      {
        pnlPage.Controls.Add(c);
        c.Dock = DockStyle.Fill;
        c.Visible = false;
      }

      if (!string.IsNullOrEmpty(filePath))
      {
        pSourcePackage.SetAndCheckFilePath(filePath);
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // The wizard always starts on the source package page, whatever was shown before.
      pageNum = 0;
      displayPage();

      // Setting both limits to the current size stops the dialog from being resized.
      MaximumSize = Size;
      MinimumSize = Size;

      pGeneralInfo.Focus();
    }

    /// <summary>
    /// Hides every page, shows the current one, refreshes the buttons, then sets the header texts
    /// and runs that page's setup; the setup for pages 2 to 4 repeats on each entry, including
    /// entries made by Back.
    /// </summary>
    private void displayPage()
    {
      //turn off all pages
      for (int a = 0; a < pages.Length; a++)
      {
        pages[a].Visible = false;
      }

      pages[pageNum].Visible = true;
      setButtonStates();

      //header texts
      if (pageNum == 0)
      {
        wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.SourcePackageInfo");
        wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.SP1");
        wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.SP2");
      }
      if (pageNum == 1)
      {
        wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.PackageResources");
        wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.PR1");
        wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.PR2");
      }
      if (pageNum == 2)
      {
        wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.NameAndMetaInfo");
        wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.PI1");
        wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.PI2");

        // Package values are copied only into empty fields, so text the user typed survives moving
        // back and forth; PackageCheckResult is used here without a null check.
        if (string.IsNullOrEmpty(pGeneralInfo.ProjectName)) pGeneralInfo.ProjectName = pSourcePackage.PackageCheckResult.PackageInfo.MasterProjectName;
        if (string.IsNullOrEmpty(pGeneralInfo.ProjectId)) pGeneralInfo.ProjectId = pSourcePackage.PackageCheckResult.PackageInfo.ProjectID;
        if (string.IsNullOrEmpty(pGeneralInfo.Client)) pGeneralInfo.Client = pSourcePackage.PackageCheckResult.PackageInfo.ClientID;
        if (string.IsNullOrEmpty(pGeneralInfo.Subject)) pGeneralInfo.Subject = pSourcePackage.PackageCheckResult.PackageInfo.Subject;
        if (string.IsNullOrEmpty(pGeneralInfo.Domain)) pGeneralInfo.Domain = pSourcePackage.PackageCheckResult.PackageInfo.Domain;
        if (string.IsNullOrEmpty(pGeneralInfo.Description)) pGeneralInfo.Description = pSourcePackage.PackageCheckResult.PackageInfo.Description;
      }
      if (pageNum == 3)
      {
        // Package creation is offered only when the project does not connect to a content source;
        // buttonFinish_Click applies the same rule to AllowPackageCreation.
        pProjectWorkflow.SetPackageCreationAllowed(!pGeneralInfo.ConnectToContentSource);

        wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.Connectivity");
        wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.CI1");
        wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.CI2");

        // Change-tracking defaults are loaded only when the package carries server handoff info;
        // otherwise the workflow page keeps its own settings.
        if (pSourcePackage.PackageCheckResult.PackageInfo.ServerHandoffPackageInfo != null)
        {
          ChangeTrackingDocumentSettings changeTrackingSettings = GetChangeTrackingDefaultStates();
          pProjectWorkflow.InitializeChangeTrackingSettings(changeTrackingSettings);
        }
      }
      if (pageNum == 4)
      {
        // The job distribution defaults follow the workflow page's current package-creation choice
        // and are applied again each time this page is entered.
        pJobDistributionControl.SetDefaults(pProjectWorkflow.AllowPackageCreation, serverUrl);

        wizardHeader.PageTitle = RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.CheckoutOptions");
        wizardHeader.PageMessage1 = RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.COI1");
        wizardHeader.PageMessage2 = RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.COI2");
      }

      // Forces an immediate repaint so the new header texts show before focus moves to the page.
      wizardHeader.Update();
      pages[pageNum].Focus();
    }

	  /// <summary>
	  /// Walks PackageCheckResult, PackageInfo and ServerHandoffPackageInfo with null-conditional
	  /// access; a null at any step or an empty string falls back to change tracking off for all
	  /// roles, otherwise the stored XML is deserialized.
	  /// </summary>
	  private ChangeTrackingDocumentSettings GetChangeTrackingDefaultStates()
	  {
		var pInfo = pSourcePackage.PackageCheckResult?.PackageInfo;
		var whInfo = pInfo?.ServerHandoffPackageInfo;
		var changeTrackingSettingsStr = whInfo?.ChangeTrackingEnabledStates;
		if(!string.IsNullOrEmpty(changeTrackingSettingsStr))
		{
		  return ChangeTrackingDocumentSettings.CreateFromXmlSerializedData(changeTrackingSettingsStr);
		}

        return ChangeTrackingDocumentSettings.AlwaysOffForAllRoles;
	  }

    private void setButtonStates()
    {
      // Back is disabled only on page 0; Next requires a page before the last and a passing
      // currentPageIsOK; Finish is enabled only on page 4.
      btnBack.Enabled = pageNum > 0;
      btnNext.Enabled = (pageNum < 4) && currentPageIsOK();
      buttonFinish.Enabled = (pageNum == 4);
    }

    /// <summary>
    /// Runs when Next is clicked, unlike currentPageIsOK, which only gates the button; pages 0, 2
    /// and 3 are checked, and pages 1 and 4 always pass.
    /// </summary>
    private bool onBeforeNextTab()
    {
      //1st tab: must have a valid sp path and a proj type. this has been checked elsewhere
      if (pageNum == 0)
      {
        return pSourcePackage.ConfigurationOK;
      }

      //general stuff: validate
      if (pageNum == 2)
      {
        return pGeneralInfo.ValidatePage();
      }

      if (pageNum == 3)
      {
        return pProjectWorkflow.ValidatePage();
      }

      return true;
    }

    /// <summary>
    /// Example: on page 0 with a package without resources, pageNum goes 0 to 1 in the skip and
    /// then to 2, landing on general info; a failed check leaves pageNum unchanged.
    /// </summary>
    private void btnNext_Click(object sender, EventArgs e)
    {
      //anything has to happen when we leave a tab?
      if (!onBeforeNextTab()) return;

      //skip res import tab if res not in package
      if (pageNum == 0 && !pResources.PackageContainsResources)
        pageNum++;

      pageNum++;

      displayPage();
    }

    /// <summary>
    /// Mirrors the skip in btnNext_Click: from page 2 with no resources, pageNum goes 2 to 1 to 0,
    /// back to the source package page.
    /// </summary>
    private void btnBack_Click(object sender, EventArgs e)
    {
      //skip res import tab if res not in package
      if (pageNum == 2 && !pResources.PackageContainsResources)
        pageNum--;

      pageNum--;

      displayPage();
    }

    private void buttonFinish_Click(object sender, EventArgs e)
    {
      // Name and metadata come from the general info page, languages from the package, and the
      // owner from the user SID of the current session on this server; Deadline is set to the
      // current UTC time.
      projectInfo.ServerProjectInfo = new ServerProjectInfo(
        pGeneralInfo.ProjectName,
        pSourcePackage.PackageCheckResult.PackageInfo.SourceLangCode,
        pSourcePackage.PackageCheckResult.PackageInfo.NewTargetLangCodes.ToArray(),
        ClientSessionManager.Instance.GetServerInfo(serverUrl).UserSid)
      {
        Description = pGeneralInfo.Description,
        ProjectID = pGeneralInfo.ProjectId,
        Domain = pGeneralInfo.Domain,
        Subject = pGeneralInfo.Subject,
        ClientID = pGeneralInfo.Client,

        RecordDocumentVersionHistory = pGeneralInfo.RecordDocumentVersion,
        AllowPackageCreation = !pGeneralInfo.ConnectToContentSource && pProjectWorkflow.AllowPackageCreation,
        AllowOverlappingWorkflow = !pProjectWorkflow.AllowPackageCreation && pProjectWorkflow.AllowOverlappingWorkflow,

        Deadline = DateTime.UtcNow,
        CanSplitJoin = pJobDistributionControl.CanSplitJoin,
        CreateOfflineTMTBCopies = pJobDistributionControl.CreateOfflineTMTBAtCheckout,
        CheckoutIsDisabled = pJobDistributionControl.CheckoutIsDisabled,
        IncludePreview = pJobDistributionControl.IncludePreview,
        IncludeSkeleton = pJobDistributionControl.IncludeSkeleton,

        EnableBilingualExportInLocalCopy = pJobDistributionControl.EnableBilingualExportInLocalCopy,
        EnableComm = pJobDistributionControl.EnableCommunication,

        MTPluginsDisabled = pProjectWorkflow.MTPluginsDisabled,
        DisableLocalCopyMTChange = pProjectWorkflow.DisableLocalCopyMTChange,
        TBPluginsDisabled = pProjectWorkflow.TBPluginsDisabled,
        TMPluginsDisabled = pProjectWorkflow.TMPluginsDisabled,
        PreventDeliveryOnQAError = pProjectWorkflow.PreventDeliveryOnQAError,

        CreatedFromHandoffPackage = true,
        
        StrictSubLangMatching = pSourcePackage.PackageCheckResult.PackageInfo.StrictSubLangMatching,
        StrictSubLangMatchingTM = pSourcePackage.PackageCheckResult.PackageInfo.StrictSubLangMatchingTM,
        StrictSubLangMatchingLiveDocs = pSourcePackage.PackageCheckResult.PackageInfo.StrictSubLangMatchingLiveDocs,
        OmitHitsWithNoTargetTerm = pSourcePackage.PackageCheckResult.PackageInfo.OmitHitsWithNoTargetTerm,
        SourceTextEditingIsAllowed = pJobDistributionControl.SourceEditingIsAllowed,
        SegmentLockingAllowed = pJobDistributionControl.SegmentLockingAllowed,
      };

      // The URL is stored alongside the project info so the job below and the caller use the same
      // server.
      projectInfo.ServerUrl = serverUrl;

      // Remains null when package creation is off, so the job gets no package hub settings.
      ServerPackageOptions serverPackageOptions = null;
      if(pProjectWorkflow.AllowPackageCreation)
      { 
        serverPackageOptions = new ServerPackageOptions(
          pJobDistributionControl.PackageResourceIncludeTypes.ConvertToServerPackageContentOptions(),
          ServerPackageUpdateDeliveryOptions.GetDefault());
      }

      IEnumerable<Guid> res = pResources.ResourceGuidsToImport;
      ServerProjectModificationJob jobForHandOffPackage;
      // The server version chooses the creation type; both branches pass the same settings, and
      // only the ProjectCreationType differs.
      if(ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.CreateProjectTelemetry, serverUrl))
      {
        //telemetry and createfromexistinghandoff
        jobForHandOffPackage = new ServerProjectModificationJob(
          this,
          projectInfo.ServerProjectInfo,
          projectInfo.ServerUrl,
          ProjectCreationType.CreateFromExistingHandoffPackage)
        {
          SourceConnectionChanges = projectInfo.ContentSourceConnectionInfo,
          PackageHubSettingsChanges = serverPackageOptions,
          ChangeTrackingSettings = pProjectWorkflow.ChangeTrackingSettings,
          TMMetaChanges = pSourcePackage.PackageCheckResult.PackageInfo.DefaultTMMetaValues
        };
      }
      else
      {
        jobForHandOffPackage = new ServerProjectModificationJob(
          this,
          projectInfo.ServerProjectInfo,
          projectInfo.ServerUrl,
          ProjectCreationType.OldPackageHubAndTmTb)
        {
          SourceConnectionChanges = projectInfo.ContentSourceConnectionInfo,
          PackageHubSettingsChanges = serverPackageOptions,
          ChangeTrackingSettings = pProjectWorkflow.ChangeTrackingSettings,
          TMMetaChanges = pSourcePackage.PackageCheckResult.PackageInfo.DefaultTMMetaValues
        };
      }
      // Runs the job while showing a progress form owned by this dialog.
      var res2 = jobForHandOffPackage.ExecuteWithProgressForm();

      // Only a DocumentImportResult carries the new project's guid; then the project info is
      // reloaded from the server, otherwise the locally built ServerProjectInfo is kept.
      RentaZo.Networking.Common.ServerProject.ModifyProject.DocumentImportResult res3 = res2 as RentaZo.Networking.Common.ServerProject.ModifyProject.DocumentImportResult;
      if(res3 != null)
      {
        projectInfo.ServerProjectInfo =
          RemotingObjectFactory.GetServerProjectManager(serverUrl).GetServerProjectInfo(res3.ServerProjectGuid);
      }

      // Sets OK before closing, so CreatedProjectName returns a value after this point.
      DialogResult = DialogResult.OK;
      Close();
    }


    private void btnHelp_Click(object sender, EventArgs e)
    {
      HelpHelper.ShowHelp("Import-a-new-handoff-package.html");
    }

    private void pageSourcePackage_OptionsChanged(Object sender, EventArgs e)
    {
      if (pSourcePackage.PackageCheckResult != null)
        pResources.InitializeControl(pSourcePackage.PackageCheckResult);

      setButtonStates();
    }

    private void page_OptionsChanged(Object sender, EventArgs e)
    {
      setButtonStates();
    }

    /// <summary>
    /// F1 reaches this handler from any focused control because KeyPreview is turned on for the
    /// form.
    /// </summary>
    private void CreateServerProjectForm_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyData == Keys.F1) btnHelp_Click(null, null);
    }

    /// <summary>
    /// Only page 0 has a condition; every other page lets Next stay enabled and relies on
    /// onBeforeNextTab for validation.
    /// </summary>
    bool currentPageIsOK()
    {
      if (pageNum == 0)
      {
        return pSourcePackage.ConfigurationOK;
      }

      return true;
    }

    /// <summary>
    /// The setting is written on every change, so it is kept even when the dialog is cancelled.
    /// </summary>
    private void cbOpenProjectAfrerCreatingIt_CheckedChanged(object sender, EventArgs e)
    {
      UserApplicationData.Instance.OpenOnlineProjectAfterCreatingIt = cbOpenProjectAfrerCreatingIt.Checked;
    }

    #region data props

    /// <summary>
    /// Reads the info assigned in buttonFinish_Click, which is the server's copy when the job
    /// returned a DocumentImportResult.
    /// </summary>
    public Guid CreatedProjectGuid => projectInfo.ServerProjectInfo.Guid;

    /// <summary>
    /// Must be called only if the dialog has previously returned with OK.
    /// </summary>
    public string CreatedProjectName
    {
      // Returns null whenever the dialog did not end with OK.
      get { return DialogResult == DialogResult.OK ? projectInfo.Name : null; }
    }

    /// <summary>
    /// Contains the full path of the selected package
    /// </summary>
    public string PackageFilePath => pSourcePackage.PackageCheckResult.PackageFilePath;

    /// <summary>
    /// Both flags pass through the resources page's choices for the caller to read after the dialog
    /// closes.
    /// </summary>
    public bool ImportProjectTM => pResources.ImportProjectTM;

    public bool ImportProjectTB => pResources.ImportProjectTB;

    /// <summary>
    /// Reads the resources page on each access, so it reflects the selection at the moment the
    /// caller asks.
    /// </summary>
    public IEnumerable<Guid> ResourceGuidsToImport
    {
      get { return pResources.ResourceGuidsToImport; }
    }

    #endregion

    #region Windows Form Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a disposing call releases the designer components; the base class is disposed
			// in both cases.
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
    /// Page title and two message lines for the header are set by displayPage on every page change.
    /// </summary>
    private RentaZo.Controls.CommonControls.RentaZoWizardHeader wizardHeader;
    private RentaZo.Controls.GradientPanel pnlGradient;
    private System.Windows.Forms.Panel pnlPage;
    private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnCancel;
    private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine;
    private System.Windows.Forms.Button btnHelp;
    protected System.Windows.Forms.Button buttonFinish;
    private System.Windows.Forms.CheckBox cbOpenProjectAfrerCreatingIt;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.btnNext = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.pnlGradient = new RentaZo.Controls.GradientPanel();
      this.cbOpenProjectAfrerCreatingIt = new System.Windows.Forms.CheckBox();
      this.btnHelp = new System.Windows.Forms.Button();
      this.buttonFinish = new System.Windows.Forms.Button();
      this.pnlPage = new System.Windows.Forms.Panel();
      this.btnBack = new System.Windows.Forms.Button();
      this.horizontalLine = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.wizardHeader = new RentaZo.Controls.CommonControls.RentaZoWizardHeader();
      this.pnlGradient.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnNext
      // 
      this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnNext.Location = new System.Drawing.Point(332, 356);
      this.btnNext.Name = "btnNext";
      this.btnNext.Size = new System.Drawing.Size(84, 23);
      this.btnNext.TabIndex = 3;
      this.btnNext.Text = "&Next >";
      this.btnNext.UseVisualStyleBackColor = true;
      this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(508, 356);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(84, 23);
      this.btnCancel.TabIndex = 5;
      this.btnCancel.Text = "&Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // pnlGradient
      // 
      this.pnlGradient.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlGradient.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
      this.pnlGradient.BackStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(228)))), ((int)(((byte)(240)))));
      this.pnlGradient.Controls.Add(this.cbOpenProjectAfrerCreatingIt);
      this.pnlGradient.Controls.Add(this.btnHelp);
      this.pnlGradient.Controls.Add(this.buttonFinish);
      this.pnlGradient.Controls.Add(this.pnlPage);
      this.pnlGradient.Controls.Add(this.btnBack);
      this.pnlGradient.Controls.Add(this.btnNext);
      this.pnlGradient.Controls.Add(this.btnCancel);
      this.pnlGradient.Controls.Add(this.horizontalLine);
      this.pnlGradient.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Horizontal;
      this.pnlGradient.GradientOrientation = System.Windows.Forms.Orientation.Vertical;
      this.pnlGradient.Location = new System.Drawing.Point(0, 62);
      this.pnlGradient.Name = "pnlGradient";
      this.pnlGradient.Size = new System.Drawing.Size(691, 389);
      this.pnlGradient.TabIndex = 1;
      // 
      // cbOpenProjectAfrerCreatingIt
      // 
      this.cbOpenProjectAfrerCreatingIt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.cbOpenProjectAfrerCreatingIt.Location = new System.Drawing.Point(8, 360);
      this.cbOpenProjectAfrerCreatingIt.Name = "cbOpenProjectAfrerCreatingIt";
      this.cbOpenProjectAfrerCreatingIt.Size = new System.Drawing.Size(232, 17);
      this.cbOpenProjectAfrerCreatingIt.TabIndex = 7;
      this.cbOpenProjectAfrerCreatingIt.Text = "Open project after creating it";
      this.cbOpenProjectAfrerCreatingIt.UseVisualStyleBackColor = true;
      this.cbOpenProjectAfrerCreatingIt.CheckedChanged += new System.EventHandler(this.cbOpenProjectAfrerCreatingIt_CheckedChanged);
      // 
      // btnHelp
      // 
      this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnHelp.Location = new System.Drawing.Point(596, 356);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(84, 23);
      this.btnHelp.TabIndex = 6;
      this.btnHelp.Text = "&Help";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // buttonFinish
      // 
      this.buttonFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonFinish.BackColor = System.Drawing.SystemColors.Control;
      this.buttonFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonFinish.Location = new System.Drawing.Point(420, 356);
      this.buttonFinish.Name = "buttonFinish";
      this.buttonFinish.Size = new System.Drawing.Size(84, 23);
      this.buttonFinish.TabIndex = 4;
      this.buttonFinish.Text = "&Finish";
      this.buttonFinish.UseVisualStyleBackColor = false;
      this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
      // 
      // pnlPage
      // 
      this.pnlPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlPage.BackColor = System.Drawing.Color.Transparent;
      this.pnlPage.Location = new System.Drawing.Point(6, 6);
      this.pnlPage.Name = "pnlPage";
      this.pnlPage.Size = new System.Drawing.Size(677, 339);
      this.pnlPage.TabIndex = 0;
      // 
      // btnBack
      // 
      this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnBack.Location = new System.Drawing.Point(244, 356);
      this.btnBack.Name = "btnBack";
      this.btnBack.Size = new System.Drawing.Size(84, 23);
      this.btnBack.TabIndex = 2;
      this.btnBack.Text = "< &Back";
      this.btnBack.UseVisualStyleBackColor = true;
      this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
      // 
      // horizontalLine
      // 
      this.horizontalLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.horizontalLine.BackColor = System.Drawing.Color.Transparent;
      this.horizontalLine.Location = new System.Drawing.Point(0, 347);
      this.horizontalLine.Name = "horizontalLine";
      this.horizontalLine.Size = new System.Drawing.Size(687, 8);
      this.horizontalLine.TabIndex = 1;
      this.horizontalLine.TabStop = false;
      // 
      // wizardHeader
      // 
      this.wizardHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(254)))), ((int)(((byte)(240)))));
      this.wizardHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.wizardHeader.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.wizardHeader.Location = new System.Drawing.Point(0, 0);
      this.wizardHeader.Name = "wizardHeader";
      this.wizardHeader.Size = new System.Drawing.Size(688, 60);
      this.wizardHeader.TabIndex = 0;
      this.wizardHeader.TabStop = false;
      // 
      // ImportFromHandoffPackageForm
      // 
      this.AcceptButton = this.btnNext;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(688, 449);
      this.Controls.Add(this.pnlGradient);
      this.Controls.Add(this.wizardHeader);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ImportFromHandoffPackageForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = "Create new online project from handoff package";
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CreateServerProjectForm_KeyDown);
      this.pnlGradient.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion
    #endregion
  }
}
