/*
 * Shows and edits a server project's general settings: name, languages, metadata, default TM field
 * values and project options. A caller first assigns ProjectDocument, which stores the document
 * and fills the four metadata combo boxes. It then calls UpdateControls, which reads the project
 * info into the controls and asks the server for the creator's name and the TM schemes. After
 * that, each editable control's handler writes its value straight back into
 * Document.ServerProjectDetailedInfo. The handlers share the isUserChange flag: while it is false,
 * fills done by code still update the data but do not mark the document changed.
 */
namespace RentaZo.Project
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Linq;
  using System.Reflection;
  using System.Text;
  using System.Windows.Forms;
  using RentaZo.Common;
  using RentaZo.Common.Application;
  using RentaZo.Common.Remoting;
  using RentaZo.Common.ResFx;
  using RentaZo.Controls;
  using RentaZo.Languages;
  using RentaZo.Networking.Common;
  using RentaZo.Networking.Common.Security;
  using RentaZo.Project.Dialogs.ProjectCreateForms;
  using RentaZo.Project.ServerProject.PackageHub;
  using RentaZo.Security;
  using RentaZo.TranslationEnvironment.ProjectTemplate.Online;
  using RentaZo.TranslationMemory;
  using RentaZo.TranslationMemory.Common;
  using RentaZo.Utils.Gui.CommonControls;

  [DesignerCategory( "UserControl" )]
  public partial class ServerProjectGeneralSettingControl : ResourceCenterPageBase
  {
    /// <summary>
    /// Pairs each section divider line with its heading label, so that AlignHorizontalLinesToLabels
    /// can place each line just after its label.
    /// </summary>
    private readonly Dictionary<HorizontalLine, Label> horizontalLinesWithLabels;
    /// <summary>
    /// Holds every control laid out below the "Resources in packages" section; they move up
    /// together when UpdateControls hides that section.
    /// </summary>
    private readonly Control[] controlsUnderPackageWorkflow;
    /// <summary>
    /// Set only through ProjectDocument and null until then. UpdateControls does nothing while it
    /// is null, and the event handlers use it without a null check.
    /// </summary>
    private ServerProjectDocument Document;
    /// <summary>
    /// True while the user is editing. It is false while UpdateControls or
    /// setDropdownStyleForComboBox fill controls; the handlers still copy values into the document
    /// then, but skip SetChangedFlag.
    /// </summary>
    private bool isUserChange = true;

    public ServerProjectGeneralSettingControl()
    {
      this.InitializeComponent();

      // Localization runs after InitializeComponent, so it replaces the designer texts. The
      // AutoSize heading labels take their widths from the localized text, and
      // AlignHorizontalLinesToLabels depends on those widths.
      ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

      this.BackColor = Color.Transparent;

      this.tmCustomPropertyValuesControl.GUIMode = TranslationMemory.GUI.Import.TMCustomPropertyValuesControl.GUIModes.TMProperties;
      // Every change in the custom field editor reaches the document through
      // tmCustomPropertyValuesControl_Changed.
      this.tmCustomPropertyValuesControl.Changed += this.tmCustomPropertyValuesControl_Changed;

      this.horizontalLinesWithLabels = new Dictionary<HorizontalLine, Label>
      {
        { this.hlDocumentOptions, this.lblDocumentOptions },
        { this.hlDocumentVersioning, this.lblDocumentVersioning },
        { this.hlCheckoutOptions, this.lblCheckoutOptions },
        { this.hlResourcesInPackages, this.lblResourcesInPackages },
        { this.hlWorkflowOptions, this.lblWorkflowOptions },
        { this.hlIcrConfigs, this.lblIcrConfigs },
      };

      // Lists the headings, lines, checkboxes and labels of the Document options, Document
      // versioning and reviewer config sections, which all sit below the package resources block
      // in the designer.
      this.controlsUnderPackageWorkflow = new Control[]
      {
        this.lblDocumentOptions, this.hlDocumentOptions, this.cbCanSplitJoin, this.cbIncludeSkeleton, this.cbIncludePreview, this.cbEnableBilingualExport,
        this.lblDocumentVersioning, this.hlDocumentVersioning, this.cbRecordVersionHistory,
        this.lblIcrConfigs, this.hlIcrConfigs, this.lblIcrReviewer1Config, this.lblIcrReviewer2Config,
        this.cbAllowSourceEditing, this.cbAllowSegmentLocking,
      };
    }

    protected override void OnLoad( EventArgs e )
    {
      base.OnLoad( e );
      // Runs on load, after localization has sized the labels and the control has its final width.
      this.AlignHorizontalLinesToLabels();
    }

    /// <summary>
    /// Stretches each divider line from 4 pixels right of its label to 4 pixels short of this
    /// control's right edge. Example: with Width 700 and lblWorkflowOptions at Left 20 and width
    /// 129, Right is 149, so the line gets Left 153 and Width 700 - 149 - 8 = 543, ending at 696.
    /// </summary>
    private void AlignHorizontalLinesToLabels()
    {
      foreach ( KeyValuePair<HorizontalLine, Label> pairOfLineAndLabel in this.horizontalLinesWithLabels )
      {
        HorizontalLine hl = pairOfLineAndLabel.Key;
        Label label = pairOfLineAndLabel.Value;

        hl.Width = this.Width - label.Right - 8;
        hl.Left = label.Right + 4;
      }
    }

    /// <summary>Meg kell hívni, hogy megadjuk a controlnak a Document-et.</summary>
    public ServerProjectDocument ProjectDocument
    {
      // The value must not be null, because ParentTemplate is read from it at once. For each of
      // the four metadata fields, a picklist counts as present only when a parent template exists
      // and its predefined list is non-empty; otherwise an empty list is passed and the combo
      // becomes free text. The shown values come from the document's ClientID, Domain, ProjectID
      // and Subject.
      set
      {
        this.Document = value;

        bool templateExists = this.Document.ParentTemplate != null;

        bool picklistExists = templateExists && (this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForClient.Count > 0);
        this.setDropdownStyleForComboBox(
          this.cmBPredefValuesForClient,
          picklistExists,
          picklistExists ? this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForClient : new List<string>(),
          this.Document.ClientID );

        picklistExists = templateExists && (this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForDomain.Count > 0);
        this.setDropdownStyleForComboBox(
          this.cmBPredefValuesForDomain,
          picklistExists,
          picklistExists ? this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForDomain : new List<string>(),
          this.Document.Domain );

        picklistExists = templateExists && (this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForProjectId.Count > 0);
        this.setDropdownStyleForComboBox(
          this.cmBPredefValuesForProjectID,
          picklistExists,
          picklistExists ? this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForProjectId : new List<string>(),
          this.Document.ProjectID );

        picklistExists = templateExists && (this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForSubject.Count > 0);
        this.setDropdownStyleForComboBox(
          this.cmBPredefValuesForSubject,
          picklistExists,
          picklistExists ? this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForSubject : new List<string>(),
          this.Document.Subject );
      }
    }

    /// <summary>
    /// Feltölti az információkat a GUI-ra.
    /// </summary>
    public void UpdateControls()
    {
      // Without a document there is nothing to show, so ProjectDocument has to be set before this
      // method is called.
      if ( this.Document == null )
      {
        return;
      }

      // Keeps the handlers fired by the assignments below from marking the document changed. The
      // flag is set back to true further down, before the TM scheme is loaded.
      this.isUserChange = false;
      ISecurityManager sm = new LocalizedSecurityManagerWrapper( RemotingObjectFactory.GetSecurityManager( this.Document.ServerProjectDetailedInfo.ServerUrl, RemotingGuiBehavior.None ) );
      // The creator is looked up by SID through the server's security manager. If no user comes
      // back, the creator label keeps whatever text it had.
      UserInfo user = sm.GetUser( new Sid( this.Document.ServerProjectDetailedInfo.ServerProjectInfo.CreatorUser ) );
      if ( user != null )
      {
        this.textCreatedBy.Text = user.UserName;
      }

      // The creation time is converted to local time and shown as the long date, a space, then the
      // long time.
      this.textCreationDate.Text = string.Concat( this.Document.ServerProjectDetailedInfo.ServerProjectInfo.CreationTime.ToLocalTime().ToLongDateString(), " ", this.Document.ServerProjectDetailedInfo.ServerProjectInfo.CreationTime.ToLocalTime().ToLongTimeString() );
      this.textProjectName.Text = this.Document.Name;
      this.textProjectDescription.Text = this.Document.ServerProjectDetailedInfo.ServerProjectInfo.Description;
      this.textProjectSourceLanguage.Text = new Language( this.Document.ServerProjectDetailedInfo.ServerProjectInfo.SourceLangCode ).DisplayName;

      // Appends each long name followed by ", ", giving "A, B, ", and then drops the last two
      // characters to give "A, B". This needs at least one target language code: with none the
      // buffer is empty, and Remove gets a start of -2 and throws.
      StringBuilder sb = new StringBuilder();
      foreach ( string tl in this.Document.ServerProjectDetailedInfo.ServerProjectInfo.TargetLangCodes )
      {
        sb.AppendFormat( "{0}, ", Language.GetLongName( tl ) );
      }
      sb.Remove( sb.Length - 2, 2 );
      this.textProjectTargetLanguage.Text = sb.ToString();

      this.chkStrictSubLanguage.Checked = this.Document.ServerProjectDetailedInfo.ServerProjectInfo.StrictSubLangMatching;
      this.chkStrictSubLanguageLiveDocs.Checked = this.Document.ServerProjectDetailedInfo.ServerProjectInfo.StrictSubLangMatchingLiveDocs;
      this.chkStrictSubLanguageTM.Checked = this.Document.ServerProjectDetailedInfo.ServerProjectInfo.StrictSubLangMatchingTM;

      // Only the LiveDocs and TM sublanguage options depend on the server version; the TB option
      // stays enabled whatever the server is.
      var enabledForCheckingSubLang = ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.StrictSubLanguageOptionForLiveDocsAndTM, this.Document.ServerURLForServerProject );
      this.chkStrictSubLanguageLiveDocs.Enabled = enabledForCheckingSubLang;
      this.chkStrictSubLanguageTM.Enabled = enabledForCheckingSubLang;

      // The checkbox shows the inverse of OmitHitsWithNoTargetTerm, and its handler inverts the
      // value back when storing it.
      this.chkShowHitsWithNoTargetTerm.Checked = !this.Document.ServerProjectDetailedInfo.ServerProjectInfo.OmitHitsWithNoTargetTerm;

      bool templateExists = this.Document.ParentTemplate != null;

      // Uses the same picklist rule as the ProjectDocument setter, but the shown values now come
      // from ServerProjectInfo, so these calls overwrite what the setter put in.
      bool picklistExists = templateExists && (this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForSubject.Count > 0);
      this.setDropdownStyleForComboBox(
        this.cmBPredefValuesForSubject, 
        picklistExists, 
        picklistExists ? this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForSubject : new List<string>(), 
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.Subject );

      picklistExists = templateExists && (this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForClient.Count > 0);
      this.setDropdownStyleForComboBox(
        this.cmBPredefValuesForClient, 
        picklistExists, 
        picklistExists ? this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForClient : new List<string>(), 
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.ClientID );

      picklistExists = templateExists && (this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForProjectId.Count > 0);
      this.setDropdownStyleForComboBox(
        this.cmBPredefValuesForProjectID, 
        picklistExists, 
        picklistExists ? this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForProjectId : new List<string>(), 
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.ProjectID );

      picklistExists = templateExists && (this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForDomain.Count > 0);
      this.setDropdownStyleForComboBox(
        this.cmBPredefValuesForDomain, 
        picklistExists, 
        picklistExists ? this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForDomain : new List<string>(), 
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.Domain );

      this.cbRecordVersionHistory.Checked = this.Document.ServerProjectDetailedInfo.ServerProjectInfo.RecordDocumentVersionHistory;

      this.cbOverlappingWorkflowPhases.Checked = this.Document.ServerProjectDetailedInfo.ServerProjectInfo.AllowOverlappingWorkflow;
      // Checkout is stored as a "disabled" flag, so the box shows its inverse. The box can be
      // changed only on servers that reach the AllowDisableCheckout minimum version.
      this.cbAllowCheckout.Checked = !this.Document.ServerProjectDetailedInfo.ServerProjectInfo.CheckoutIsDisabled;
      this.cbAllowCheckout.Enabled = ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.AllowDisableCheckout, Document.ServerURLForServerProject );

      this.cbAllowSourceEditing.Checked = this.Document.ServerProjectDetailedInfo.ServerProjectInfo.SourceTextEditingIsAllowed;
      // Source editing can be toggled only on servers that reach the DisableSourceEditing minimum
      // version.
      this.cbAllowSourceEditing.Enabled = ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.DisableSourceEditing, Document.ServerURLForServerProject );

      this.cbAllowSegmentLocking.Checked = this.Document.ServerProjectDetailedInfo.ServerProjectInfo.SegmentLockingAllowed;
      // Segment locking can be toggled only on servers that reach the SegmentLockingCanBeDisabled
      // minimum version.
      this.cbAllowSegmentLocking.Enabled = ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.SegmentLockingCanBeDisabled, Document.ServerURLForServerProject );

      // The reviewer 2 box is always checked and hidden, and it has no handler, so it never writes
      // to the document.
      this.cbUserIsProofreader.Checked = true;
      this.cbUserIsProofreader.Visible = false;

      // None of the checkboxes assigned after this point have CheckedChanged handlers, so setting
      // them does not mark the document changed.
      this.isUserChange = true;

      // Merges the metadata schemes of each target language's primary TM into one scheme for the
      // custom field editor. A field name keeps its first definition: if the first TM defines X
      // and Y and the second defines Y and Z, the result holds X, Y and Z, with Y taken from the
      // first TM.
      TMMetaScheme tmScheme = new TMMetaScheme();
      foreach ( string targetLang in this.Document.ServerProjectDetailedInfo.ServerProjectInfo.TargetLangCodes )
      {
        Guid? tmGuid = this.Document.ServerProjectDetailedInfo.ServerProjectTMs.GetPrimaryGuid( targetLang );
        // Languages that have no primary TM add no fields.
        if ( tmGuid == null )
        {
          continue;
        }

        TMMetaScheme scheme = null;
        try
        {
          scheme = TMFunctions.GetMetaSchemeOfRemote( this.Document.ServerProjectDetailedInfo.ServerUrl, tmGuid.Value );
        }
        catch ( Exception ex )
        {
          // Server communication errors and the listed user and TM exceptions leave scheme null,
          // so only that TM is skipped and the others still load. Any other exception propagates
          // out of UpdateControls.
          if ( !ExceptionHandlerHelper.IsServerCommunicationError( ex, true, false ) && !(ex is UserException) && !(ex is TMException) && !(ex is TMNotRegisteredOnServerException) )
          {
            throw;
          }
        }

        if ( scheme == null )
        {
          continue;
        }

        foreach ( string name in scheme.FieldNames )
        {
          if ( !tmScheme.IsDefined( name ) )
          {
            tmScheme.Add( scheme[name] );
          }
        }
      }

      this.tmCustomPropertyValuesControl.TMScheme = tmScheme;
      // When no default values are stored, the editor starts from an empty metadata object.
      this.tmCustomPropertyValuesControl.Values = this.Document.ServerProjectDetailedInfo.TMDefaultMetaValues ?? new TMEntryMetadata();
      this.tmCustomPropertyValuesControl.UpdateView();

      var projInfo = this.Document.ServerProjectDetailedInfo.ServerProjectInfo;
      this.cbAllowPackageCreation.Checked = projInfo.AllowPackageCreation;
      this.cbOverlappingWorkflowPhases.Checked = projInfo.AllowOverlappingWorkflow;
      this.cbCreateOfflineTMTBCopies.Checked = projInfo.CreateOfflineTMTBCopies;

      // When package creation is allowed, each resource dropdown gets an include type derived from
      // the stored PackageHub content flags for that resource kind.
      if ( projInfo.AllowPackageCreation )
      {
        var contentOptions = this.Document.ServerProjectDetailedInfo.PackageHubSettings.ContentOptions;

        this.packageResourcesDropdownsControl1.TM = PackageResourceIncludeTypes.GetTMIncludeType( contentOptions.IncludeProjectTM, contentOptions.IncludeCopyOfTM, contentOptions.LinkRemoteTM );
        this.packageResourcesDropdownsControl1.TB = PackageResourceIncludeTypes.GetTBIncludeType( contentOptions.IncludeProjectTB, contentOptions.IncludeCopyOfTB, contentOptions.LinkRemoteTB );
        this.packageResourcesDropdownsControl1.LiveDocs = PackageResourceIncludeTypes.GetLiveDocsIncludeType( contentOptions.IncludeCopyOfLiveDocs, contentOptions.LinkRemoteLiveDocs );
        this.packageResourcesDropdownsControl1.QTerm = PackageResourceIncludeTypes.GetQTermIncludeType( contentOptions.IncludeProjectQTerm, contentOptions.IncludeCopyOfQTerm, contentOptions.LinkRemoteQTerm );
      }
      else
      {
        // Otherwise the resources section is hidden, and the controls below it move by the
        // distance between its heading and the Document options heading. With the designer
        // positions that is 217 - 351 = -134 pixels, so they move up.
        this.lblResourcesInPackages.Visible = this.packageResourcesDropdownsControl1.Visible = this.hlResourcesInPackages.Visible = false;

        int diff = this.lblResourcesInPackages.Top - this.lblDocumentOptions.Top;
        this.AdjustControlsUnderPackageWorkflow( diff );
      }

      this.cbCanSplitJoin.Checked = projInfo.CanSplitJoin;
      this.cbIncludeSkeleton.Checked = projInfo.IncludeSkeleton;
      this.cbIncludePreview.Checked = projInfo.IncludePreview;
      this.cbEnableBilingualExport.Checked = projInfo.EnableBilingualExportInLocalCopy;
      this.cbRecordVersionHistory.Checked = projInfo.RecordDocumentVersionHistory;

      // The change tracking control receives the project's settings; the designer creates it
      // disabled.
      this.ctSettingsControl.Initialize( this.Document.ServerProjectDetailedInfo.ChangeTrackingSettings );

      // With no parent template, icrSettings is null and both reviewer labels show the localized
      // default config text.
      var icrSettings = this.Document.ParentTemplate?.OnlineProjectSettings.WorkflowSettings.IcrSettings;
      this.lblIcrReviewer1Config.Text = GetIcrConfigLabelText( labelName: "lblIcrReviewer1Config", icrSettings?.Reviewer1Config.Name );
      this.lblIcrReviewer2Config.Text = GetIcrConfigLabelText( labelName: "lblIcrReviewer2Config", icrSettings?.Reviewer2Config.Name );
    }

    /// <summary>
    /// Adds diff to the Top of every control in controlsUnderPackageWorkflow; a negative diff moves
    /// them up.
    /// </summary>
    private void AdjustControlsUnderPackageWorkflow( int diff )
    {
      foreach ( var c in this.controlsUnderPackageWorkflow )
      {
        c.Top += diff;
      }
    }

    /// <summary>
    /// Looks up a format string by the label's resource key and fills its placeholder with the
    /// config name, or with the localized default text when the name is null.
    /// </summary>
    private static string GetIcrConfigLabelText( string labelName, string? configName )
    {
      return string.Format(
        RentaZoResourceManager.Instance.GetString($"{nameof( ServerProjectGeneralSettingControl )}.collapsiblePanelContainer.contentPanel.cpProjectOptions.ContentPanel.{labelName}"),
        configName ?? RentaZoResourceManager.Instance.GetString( $"{nameof( ServerProjectGeneralSettingControl )}.ProjectOptions.IcrConfig.Default" ) );
    }

    /// <summary>
    /// Marks the document changed on every editor change, passing the editor as the source. This
    /// handler does not check isUserChange.
    /// </summary>
    private void tmCustomPropertyValuesControl_Changed( object sender, EventArgs e )
    {
      this.Document.SetChangedFlag( this.tmCustomPropertyValuesControl );
    }

    private void textProjectDescription_TextChanged( object sender, EventArgs e )
    {
      // The description goes into the project info on every text change, including changes made by
      // code; only the changed flag depends on isUserChange.
      this.Document.ServerProjectDetailedInfo.ServerProjectInfo.Description = this.textProjectDescription.Text;
      if ( isUserChange )
      {
        this.Document.SetChangedFlag( this );
      }
    }

    private void chkStrictSubLanguage_CheckedChanged( object sender, EventArgs e )
    {
      // Strict sublanguage matching for TB lookup is stored straight from the checked state.
      this.Document.ServerProjectDetailedInfo.ServerProjectInfo.StrictSubLangMatching = this.chkStrictSubLanguage.Checked;
      if ( isUserChange )
      {
        this.Document.SetChangedFlag( this );
      }
    }

    private void chkStrictSubLanguageLiveDocs_CheckedChanged( object sender, EventArgs e )
    {
      this.Document.ServerProjectDetailedInfo.ServerProjectInfo.StrictSubLangMatchingLiveDocs = this.chkStrictSubLanguageLiveDocs.Checked;
      if ( isUserChange )
      {
        this.Document.SetChangedFlag( this );
      }
    }

    private void chkStrictSubLanguageTM_CheckedChanged( object sender, EventArgs e )
    {
      this.Document.ServerProjectDetailedInfo.ServerProjectInfo.StrictSubLangMatchingTM = this.chkStrictSubLanguageTM.Checked;
      if ( isUserChange )
      {
        this.Document.SetChangedFlag( this );
      }
    }

    private void chkShowHitsWithNoTargetTerm_CheckedChanged( object sender, EventArgs e )
    {
      // Stored inverted: a checked box means hits without a target term are not omitted.
      this.Document.ServerProjectDetailedInfo.ServerProjectInfo.OmitHitsWithNoTargetTerm = !this.chkShowHitsWithNoTargetTerm.Checked;
      if ( isUserChange )
      {
        this.Document.SetChangedFlag( this );
      }
    }

    private void setDropdownStyleForComboBox( ComboBox cb, bool hasPicklist, List<string> binding, string selectedValue )
    {
      // Saves the caller's flag so it can be restored afterwards. A call from UpdateControls, made
      // while the flag is already false, therefore leaves it false.
      bool auxUserChange = this.isUserChange;
      try
      {
        // Setting DataSource, Text or SelectedItem fires the combo's handlers. Clearing the flag
        // lets them copy the value into the document without marking it changed.
        this.isUserChange = false;

        if ( !hasPicklist )
        {
          // Without a picklist the combo becomes an editable text box. The binding is dropped and
          // the value is shown as plain text, which the combo's TextChanged handler copies into
          // the document.
          cb.DropDownStyle = ComboBoxStyle.Simple;
          cb.DataSource = null;

          cb.Text = selectedValue;

          return;
        }

        // With a picklist, only listed values can be chosen. A null or empty selectedValue leaves
        // the selection as the binding set it.
        cb.DropDownStyle = ComboBoxStyle.DropDownList;
        cb.DataSource = binding;

        if ( !string.IsNullOrEmpty( selectedValue ) )
        {
          cb.SelectedItem = selectedValue;
        }
      }
      finally
      {
        this.isUserChange = auxUserChange;
      }
    }

    #region projekt infok

    /// <summary>
    /// Acts only in picklist mode. SelectedValue is the chosen string itself, because the data
    /// source is a list of strings and no ValueMember is set; the "as string" cast yields null when
    /// nothing is selected.
    /// </summary>
    private void cmBPredefValuesForProjectID_SelectedIndexChanged( object sender, EventArgs e )
    {
      if ( this.Document.ParentTemplate == null )
      {
        return;
      }

      if ( this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForProjectId.Count > 0 )
      {
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.ProjectID = cmBPredefValuesForProjectID.SelectedValue as string;
        if ( isUserChange )
        {
          this.Document.SetChangedFlag( this );
        }
      }
    }

    private void cmBPredefValuesForProjectID_TextChanged( object sender, EventArgs e )
    {
      // Acts only in free-text mode, the exact complement of the SelectedIndexChanged condition,
      // so for any template state exactly one of the two handlers writes ProjectID.
      if ( this.Document.ParentTemplate == null || this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForProjectId.Count == 0 )
      {
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.ProjectID = this.cmBPredefValuesForProjectID.Text;
        if ( isUserChange )
        {
          this.Document.SetChangedFlag( this );
        }
      }
    }

    /// <summary>
    /// Same picklist-mode pattern as the ProjectID pair, writing Domain.
    /// </summary>
    private void cmBPredefValuesForDomain_SelectedIndexChanged( object sender, EventArgs e )
    {
      if ( this.Document.ParentTemplate == null )
      {
        return;
      }

      if ( this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForDomain.Count > 0 )
      {
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.Domain = cmBPredefValuesForDomain.SelectedValue as string;
        if ( isUserChange )
        {
          this.Document.SetChangedFlag( this );
        }
      }
    }

    private void cmBPredefValuesForDomain_TextChanged( object sender, EventArgs e )
    {
      // Free-text counterpart for Domain; it applies when there is no template or the Domain list
      // is empty.
      if ( this.Document.ParentTemplate == null || this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForDomain.Count == 0 )
      {
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.Domain = this.cmBPredefValuesForDomain.Text;
        if ( isUserChange )
        {
          this.Document.SetChangedFlag( this );
        }
      }
    }

    /// <summary>
    /// Same picklist-mode pattern, writing ClientID from the selected item.
    /// </summary>
    private void cmBPredefValuesForClient_SelectedIndexChanged( object sender, EventArgs e )
    {
      if ( this.Document.ParentTemplate == null )
      {
        return;
      }

      if ( this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForClient.Count > 0 )
      {
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.ClientID = cmBPredefValuesForClient.SelectedValue as string;
        if ( isUserChange )
        {
          this.Document.SetChangedFlag( this );
        }
      }
    }

    private void cmBPredefValuesForClient_TextChanged( object sender, EventArgs e )
    {
      // Free-text counterpart for ClientID, writing the typed text.
      if ( this.Document.ParentTemplate == null || this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForClient.Count == 0 )
      {
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.ClientID = this.cmBPredefValuesForClient.Text;
        if ( isUserChange )
        {
          this.Document.SetChangedFlag( this );
        }
      }
    }

    /// <summary>
    /// Same picklist-mode pattern, writing Subject from the selected item.
    /// </summary>
    private void cmBPredefValuesForSubject_SelectedIndexChanged( object sender, EventArgs e )
    {
      if ( this.Document.ParentTemplate == null )
      {
        return;
      }

      if ( this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForSubject.Count > 0 )
      {
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.Subject = cmBPredefValuesForSubject.SelectedValue as string;
        if ( isUserChange )
        {
          this.Document.SetChangedFlag( this );
        }
      }
    }

    private void cmBPredefValuesForSubject_TextChanged( object sender, EventArgs e )
    {
      // Free-text counterpart for Subject, writing the typed text.
      if ( this.Document.ParentTemplate == null || this.Document.ParentTemplate.GenericProjectMeta.PredefinedValuesForSubject.Count == 0 )
      {
        this.Document.ServerProjectDetailedInfo.ServerProjectInfo.Subject = this.cmBPredefValuesForSubject.Text;
        if ( isUserChange )
        {
          this.Document.SetChangedFlag( this );
        }
      }
    }

    #endregion projekt infok

    private void cbAllowCheckout_CheckedChanged( object sender, EventArgs e )
    {
      // Stored inverted: a checked box clears CheckoutIsDisabled.
      Document.ServerProjectDetailedInfo.ServerProjectInfo.CheckoutIsDisabled = !cbAllowCheckout.Checked;
      if ( isUserChange )
      {
        Document.SetChangedFlag( this );
      }
    }

    private void cbSourceEditingDisabled_CheckedChanged( object sender, EventArgs e )
    {
      // Wired to cbAllowSourceEditing; the checked state is stored unchanged as
      // SourceTextEditingIsAllowed.
      Document.ServerProjectDetailedInfo.ServerProjectInfo.SourceTextEditingIsAllowed = cbAllowSourceEditing.Checked;
      if ( isUserChange )
      {
        Document.SetChangedFlag( this );
      }
    }

    private void cbAllowSegmentLocking_CheckedChanged( object sender, EventArgs e )
    {
      // The checked state is stored unchanged as SegmentLockingAllowed.
      Document.ServerProjectDetailedInfo.ServerProjectInfo.SegmentLockingAllowed = cbAllowSegmentLocking.Checked;
      if ( isUserChange )
      {
        Document.SetChangedFlag( this );
      }
    }
  }
}
