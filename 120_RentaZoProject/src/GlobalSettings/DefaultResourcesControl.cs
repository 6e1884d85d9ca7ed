/*
 * Shows and edits the default resources, per category, for either the client or the server,
 * depending on the mode chosen at construction. The constructor picks a client or server defaults
 * manager and, in client mode only, repairs stored defaults by swapping missing references for
 * deployed fallbacks or dropping them. OnInit fills the category bar. Each category selection
 * saves the previous category's registry, builds that category's page on first use, loads its
 * registry and docks the page in the third table row. OnClose saves the last registry, and Dispose
 * disposes every page built. activeResourcePage and resourceRegistry always describe the category
 * currently shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Activator.Common;
using RentaZo.Application;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common.Framework;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;
using RentaZo.Controls.FontSubstitution;
using RentaZo.Controls.ResFx;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Networking.Client.DefaultResources;
using RentaZo.Project;
using RentaZo.Project.Dialogs.ExportPath;
using RentaZo.Project.ExportPath;
using RentaZo.QA.ResFx;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Security;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.AutoCorrect;
using RentaZo.TranslationEnvironment.VeldeViklation;
using RentaZo.TranslationEnvironment.GUI;
using RentaZo.TranslationEnvironment.LQA;
using RentaZo.TranslationEnvironment.MT.GUI;
using RentaZo.TranslationEnvironment.Segmentation;
using RentaZo.TranslationEnvironment.WebSearch;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Project.GlobalSettings
{
 /// <summary>
 /// Keeps one page per category, built on first selection and reused after that, so a page is not
 /// rebuilt when the user switches away and back.
 /// </summary>
 [DesignerCategory( "UserControl" )]
 public class DefaultResourcesControl : RentaZo.Networking.Client.DefaultResources.DefaultResourcesControlBase
 {
  /// <summary>
  /// Each page field stays null until its category is first selected, then keeps that instance for
  /// the control's lifetime; resourcePages holds the same instances so Dispose can reach them.
  /// </summary>
  private RentaZo.TranslationEnvironment.GUI.Segmentation.SegmentationRulesResourceControl segmentationSettingsControl = null;

  private RentaZo.QA.ResFx.QAConfigResourceControl qaSettingsControl = null;

  private RentaZo.Project.Dialogs.ExportPath.ExportPathResourceControl exportPathSettingsControl = null;

  private RentaZo.TranslationMemory.GUI.TMSettingsResourceControl tmSettingsControl = null;

  private RentaZo.ReferenceDocuments.GUI.CorpusSettingsResourceControl corpusSettingsControl = null;

  private RentaZo.TranslationEnvironment.VeldeViklation.VeldeVikResourceControl veldeVikSettingsControl = null;

  private RentaZo.TranslationEnvironment.AutoCorrect.AutoCorrectResourceControl autoCorrectResourceSettingsControl = null;

  private RentaZo.Translation.IgnoreListResourceControl ignoreListSettingsControl = null;

  private RentaZo.TranslationEnvironment.WebSearch.WebSearchResourceControl webSearchSettingsControl = null;

  private RentaZo.TranslationEnvironment.LQA.LQAResourceControl lqaSettingsControl = null;

  private RentaZo.Controls.FontSubstitution.FontSubstitutionResourceControl fontSubstitutionSettingsControl = null;

  private RentaZo.TranslationEnvironment.MT.GUI.MTSettingsResourceControl projectMTSettingsResourceControl = null;

  /// <summary>
  /// The page docked in row 2 of tlpMain. It is null before the first category selection and again
  /// after OnClose or Dispose.
  /// </summary>
  private BasicResourceControl activeResourcePage = null;

  /// <summary>
  /// Registry loaded for the current category. It is written back through defaultResourcesManager
  /// when another category is selected and in OnClose, so it must hold the registry of the page
  /// being shown.
  /// </summary>
  private ProjectResourceRegistry resourceRegistry = null;

  /// <summary>
  /// Decides which manager is created, the display mode given to every page, which categories
  /// OnInit offers and whether the fallback repair in the constructor runs.
  /// </summary>
  private DefaultResourcesMode defaultResourcesMode = DefaultResourcesMode.Client;

  /// <summary>
  /// Also cast to ISupportedResourceLanguagesProvider to get the supported source and target
  /// languages for each page and to receive the server location.
  /// </summary>
  private IDefaultResourcesManager defaultResourcesManager = null;

  /// <summary>
  /// Given to a page as ServerURL when it is activated and again by RefreshResourceList; pages not
  /// being shown keep whatever value they last received.
  /// </summary>
  private string serverUrl = null;

  /// <summary>
  /// Every page ever created, in creation order, including pages no longer in the layout; it only
  /// grows and is read only by Dispose.
  /// </summary>
  private List<ResourceCenterPageBase> resourcePages = new List<ResourceCenterPageBase>();

  #region Components
  private System.ComponentModel.IContainer components = null;
  private RentaZo.Controls.LanguageControl languageControl;
  private System.Windows.Forms.Label lblLang;
  private TableLayoutPanel tlpMain;
  private Panel pnlCatBg;
  private HorizontalCategorySelector catsControl;
  private TableLayoutPanel tlpLangControl;
  #endregion
  
  /// <summary>
  /// The setter writes the location into the manager first, so it can only be used after the
  /// constructor has created the manager; Create follows that order.
  /// </summary>
  public override string ServerUrl
  {
   get
   {
    return serverUrl;
   }
   set
   {
    ( defaultResourcesManager as ISupportedResourceLanguagesProvider ).Location = value;
    serverUrl = value;
   }
  }

  /// <summary>
  /// Falls back to client mode.
  /// </summary>
  public DefaultResourcesControl()
   :this( DefaultResourcesMode.Client )
  {
  }

  /// <summary>
  /// InitializeComponent must run first so the child controls exist before texts are localized and
  /// events are hooked.
  /// </summary>
  public DefaultResourcesControl( DefaultResourcesMode defResMode )
  {
   InitializeComponent();
   ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );

   // At design time construction stops here, leaving no manager, no event handlers and no fallback
   // repair.
   if ( DesignHelper.IsDesigning() )
   {
    return;
   }

   defaultResourcesMode = defResMode;

   // Only Client gets the client manager; every other mode value gets the server manager.
   if ( defaultResourcesMode == DefaultResourcesMode.Client )
   {
    defaultResourcesManager = new ClientDefaultResourcesManager();
   }
   else
   {
    defaultResourcesManager = new ServerDefaultResourcesManager();
   }

   // resource categories
   this.catsControl.CategorySelected += new HorizontalCategorySelector.CategorySelectedHandler( catsControl_CategorySelected );

   // Fills the language picker from the full language list before its change event is hooked, so
   // filling it does not reach the handler below.
   this.languageControl.Initialize( RentaZo.Languages.LanguageData.Languages, false );
   this.languageControl.SelectedLanguageChanged += new SelectedLanguageChangedEventHandler( languageControl_SelectedLanguageChanged );

   // The repair runs before any page loads a registry, so the first loaded configuration already
   // holds the replaced fallbacks; in server mode it returns at once.
   this.SetFallbackResourcesAsDefaultIfNecessary();
  }

  /// <summary>
  /// Builds the control and then sets ServerUrl, which needs the manager that only the constructor
  /// creates.
  /// </summary>
  public static DefaultResourcesControl Create( RentaZo.Common.ResFx.DefaultResourcesMode mode, string serverUrl )
  {
   var defaultResourcesControl = new DefaultResourcesControl( mode );
   defaultResourcesControl.ServerUrl = serverUrl;
   return defaultResourcesControl;
  }

  /// <summary>
  /// Places the category background panel at the top left, spanning the full table width, with a
  /// height 3 pixels above the selector's preferred height; a PreferredHeight of 36 gives 39.
  /// </summary>
  protected override void OnLoad( EventArgs e )
  {
   base.OnLoad( e );

   this.pnlCatBg.Location = System.Drawing.Point.Empty;
   this.pnlCatBg.Width = this.tlpMain.Width;
   this.pnlCatBg.Height = this.catsControl.PreferredHeight + 3;
   this.pnlCatBg.Anchor = ( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right );
   // Width follows the anchors on resize; the handler below pins the height back to the selector's
   // preferred height plus 3.
   this.pnlCatBg.SizeChanged += new EventHandler( this.pnlCatBg_SizeChanged );
  }

  private void pnlCatBg_SizeChanged( object sender, EventArgs e )
  {
   // Setting the height to the value it already has does not raise SizeChanged again, so this does
   // not recurse once the height is correct.
   this.pnlCatBg.Height = this.catsControl.PreferredHeight + 3;
  }

  /// <summary>
  /// Forwards the picked language code, or null when no language is picked, to the page being
  /// shown; only the QA, VeldeVik and MT categories make the picker visible.
  /// </summary>
  private void languageControl_SelectedLanguageChanged( object sender, Language newLanguage )
  {
   activeResourcePage.CurrentTargetLanguageCode = ( newLanguage == null ? null : newLanguage.LangCode );
  }

  #region selector
  /// <summary>
  /// Only changes the selector's selection; switching pages is done in catsControl_CategorySelected
  /// when the selector raises CategorySelected.
  /// </summary>
  internal void SelectCategory( string categoryId )
  {
   catsControl.SelectedCategoryId = categoryId;
  }

   /// <summary>
   /// Saves the old registry, then for the chosen id builds the page if needed, loads a fresh
   /// registry, hands it with the mode and the supported languages to the page, and shows or
   /// collapses the language row. The page is swapped in at the end.
   /// </summary>
   private void catsControl_CategorySelected( string categoryId )
  {
   // save old resource page
   if ( resourceRegistry != null )
   {
    // Saving must come before resourceRegistry is overwritten below, otherwise edits made on the
    // previous category would be lost.
    defaultResourcesManager.SaveDefaultResources( resourceRegistry );
   }

   // Stays null for an id that no case matches; the swap block is then skipped and the previous
   // page stays shown.
   BasicResourceControl newResPage = null;

   switch ( categoryId )
   {
    // Segmentation rules are loaded for all languages at once and need no language picker.
    case "SegRules":
     if ( segmentationSettingsControl == null )
     {
      segmentationSettingsControl = new RentaZo.TranslationEnvironment.GUI.Segmentation.SegmentationRulesResourceControl( getDisplayMode() );
      resourcePages.Add( segmentationSettingsControl );
     }

     resourceRegistry = defaultResourcesManager.LoadDefaultResourcesForAllLang( "SegRules" );
     this.segmentationSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = segmentationSettingsControl;

     languageControl.Visible = false;
     lblLang.Visible = false;
     // Hiding the picker alone would leave row 1 taking space; an absolute height of 0 collapses
     // it. Row 0 holds the categories, row 1 the language picker and row 2 the page.
     tlpMain.RowStyles[1].SizeType = SizeType.Absolute;
     tlpMain.RowStyles[1].Height = 0;

     break;
    // QA settings are edited per target language, so the language row is shown.
    case "QASettings":
     if ( qaSettingsControl == null )
     {
      qaSettingsControl = new QAConfigResourceControl( getDisplayMode() );
      resourcePages.Add( qaSettingsControl );
     }

     resourceRegistry = defaultResourcesManager.LoadDefaultResourcesForAllLang( "QASettings" );
     this.qaSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = qaSettingsControl;

     languageControl.Visible = true;
     lblLang.Visible = true;
     // AutoSize lets row 1 grow back to the height of tlpLangControl after a previous category
     // collapsed it to 0.
     tlpMain.RowStyles[1].SizeType = SizeType.AutoSize;
     break;
    case "PathRules":
     if ( exportPathSettingsControl == null )
     {
      exportPathSettingsControl = new RentaZo.Project.Dialogs.ExportPath.ExportPathResourceControl( getDisplayMode() );
      resourcePages.Add( exportPathSettingsControl );
     }

     // Export path rules are loaded under the two keys "File" and "Folder", the same keys the
     // fallback repair checks.
     resourceRegistry = defaultResourcesManager.LoadDefaultResources( "PathRules", new List<string>() { "File", "Folder" } );
     this.exportPathSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = exportPathSettingsControl;

     languageControl.Visible = false;
     lblLang.Visible = false;
     tlpMain.RowStyles[1].SizeType = SizeType.Absolute;
     tlpMain.RowStyles[1].Height = 0;
     break;
    // Project TM metadata is read only when this page is first built; later selections reuse the
    // page with that same metadata.
    case "TMSettings":
     if ( this.tmSettingsControl == null )
     {
      TMEntryMetadata prMetaValues = null;
      GeneralMetaValues generalMetaValues = null;
      TMMetaScheme[ ] tmMetas = null;
      // With no open project the three metadata values stay null and the page is built without
      // them.
      IProject project = GlobalServiceManager.Instance.BaseServices.Application.CurrentProject;
      if ( project != null )
      {
       getTMMetaData( project, out generalMetaValues, out tmMetas, out prMetaValues );
      }

      this.tmSettingsControl = new TMSettingsResourceControl( getDisplayMode(), generalMetaValues, tmMetas, prMetaValues );
      resourcePages.Add( tmSettingsControl );
     }

     // TM settings use the single key ProjectTMSettingsId, matching the key repaired at
     // construction.
     this.resourceRegistry = defaultResourcesManager.LoadDefaultResources( "TMSettings", new List<string>() { TMSettingsManager.ProjectTMSettingsId } );
     this.tmSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = tmSettingsControl;

     languageControl.Visible = false;
     lblLang.Visible = false;
     tlpMain.RowStyles[1].SizeType = SizeType.Absolute;
     tlpMain.RowStyles[1].Height = 0;
     break;
    case "CorpusSettings":
     if ( this.corpusSettingsControl == null )
     {
      corpusSettingsControl = new CorpusSettingsResourceControl( getDisplayMode() );
      resourcePages.Add( corpusSettingsControl );
     }

     // Corpus settings likewise use the single key ProjectCorpusSettingsId.
     this.resourceRegistry = defaultResourcesManager.LoadDefaultResources( "CorpusSettings", new List<string>() { CorpusSettingsManager.ProjectCorpusSettingsId } );
     this.corpusSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = this.corpusSettingsControl;

     languageControl.Visible = false;
     lblLang.Visible = false;
     tlpMain.RowStyles[1].SizeType = SizeType.Absolute;
     tlpMain.RowStyles[1].Height = 0;
     break;
    // VeldeVik resources are per language, so the language row is shown.
    case "VeldeVik":
     if ( veldeVikSettingsControl == null )
     {
      veldeVikSettingsControl = new RentaZo.TranslationEnvironment.VeldeViklation.VeldeVikResourceControl( getDisplayMode() );
      resourcePages.Add( veldeVikSettingsControl );
     }

     resourceRegistry = defaultResourcesManager.LoadDefaultResourcesForAllLang( "VeldeVik" );
     this.veldeVikSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = veldeVikSettingsControl;

     languageControl.Visible = true;
     lblLang.Visible = true;
     tlpMain.RowStyles[1].SizeType = SizeType.AutoSize;
     break;
    // Ignore lists load for all languages but hide the picker.
    case "IgnoreLists":
     if ( ignoreListSettingsControl == null )
     {
      ignoreListSettingsControl = new IgnoreListResourceControl( getDisplayMode() );
      resourcePages.Add( ignoreListSettingsControl );
     }

     resourceRegistry = defaultResourcesManager.LoadDefaultResourcesForAllLang( "IgnoreLists" );
     this.ignoreListSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = ignoreListSettingsControl;

     languageControl.Visible = false;
     lblLang.Visible = false;
     tlpMain.RowStyles[1].SizeType = SizeType.Absolute;
     tlpMain.RowStyles[1].Height = 0;
     break;
    // AutoCorrect pages also show the open project's own resources; OnClose saves those project
    // resources when this page is active at close.
    case "AutoCorrect":
     if ( this.autoCorrectResourceSettingsControl == null )
     {
      autoCorrectResourceSettingsControl = new AutoCorrectResourceControl( getDisplayMode() );
      resourcePages.Add( autoCorrectResourceSettingsControl );
     }

     // The project part is set only when a project document is open, and on every selection,
     // before the defaults are handed over.
     if ( ClientApplication.Instance.CurrentProjectDocument != null )
     {
      this.autoCorrectResourceSettingsControl.SetProjectDefaultsBehavior( ClientApplication.Instance.CurrentProjectDocument.AutoCorrectResources, ClientApplication.Instance.CurrentProjectDocument.TargetLangCodes );
     }

     resourceRegistry = defaultResourcesManager.LoadDefaultResourcesForAllLang( "AutoCorrect" );
     this.autoCorrectResourceSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = autoCorrectResourceSettingsControl;

     languageControl.Visible = false;
     lblLang.Visible = false;
     tlpMain.RowStyles[1].SizeType = SizeType.Absolute;
     tlpMain.RowStyles[1].Height = 0;
     break;
    // Web search is offered only in client mode by OnInit; its registry keys are all language-pair
    // strings from WebSearchResourceHandler.
    case "WebSearch":
     if ( this.webSearchSettingsControl == null )
     {
      webSearchSettingsControl = new WebSearchResourceControl( getDisplayMode() );
      resourcePages.Add( webSearchSettingsControl );
     }

     if ( ClientApplication.Instance.CurrentProjectDocument != null )
     {
      // Passes the open project's web search resources with its source language and target
      // languages.
      this.webSearchSettingsControl.SetProjectDefaultsBehavior( ClientApplication.Instance.CurrentProjectDocument.WebSearchResources, ClientApplication.Instance.CurrentProjectDocument.SourceLangCode, ClientApplication.Instance.CurrentProjectDocument.TargetLangCodes );
     }

     resourceRegistry = defaultResourcesManager.LoadDefaultResources( "WebSearch", WebSearchResourceHandler.GetAllLangPairStrings() );
     this.webSearchSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = webSearchSettingsControl;

     languageControl.Visible = false;
     lblLang.Visible = false;
     tlpMain.RowStyles[1].SizeType = SizeType.Absolute;
     tlpMain.RowStyles[1].Height = 0;
     break;
    // LQA uses a null key list, matching the keyless GetSingleResource used by the fallback
    // repair.
    case "LQA":
     if ( lqaSettingsControl == null )
     {
      lqaSettingsControl = new LQAResourceControl( getDisplayMode() );
      resourcePages.Add( lqaSettingsControl );
     }

     resourceRegistry = defaultResourcesManager.LoadDefaultResources( "LQA", ( List<string> ) null );
     lqaSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = lqaSettingsControl;

     languageControl.Visible = false;
     lblLang.Visible = false;
     tlpMain.RowStyles[1].SizeType = SizeType.Absolute;
     tlpMain.RowStyles[1].Height = 0;
     break;
    // Font substitution is also loaded with a null key list.
    case "FontSubstitution":
     if ( fontSubstitutionSettingsControl == null )
     {
      fontSubstitutionSettingsControl = new FontSubstitutionResourceControl( getDisplayMode() );
      resourcePages.Add( fontSubstitutionSettingsControl );
     }

     resourceRegistry = defaultResourcesManager.LoadDefaultResources( "FontSubstitution", ( List<string> ) null );
     fontSubstitutionSettingsControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = fontSubstitutionSettingsControl;

     languageControl.Visible = false;
     lblLang.Visible = false;
     tlpMain.RowStyles[1].SizeType = SizeType.Absolute;
     tlpMain.RowStyles[1].Height = 0;
     break;
    // MT settings are per language, so the language row is shown.
    case "MTSettings":
     if ( this.projectMTSettingsResourceControl == null )
     {
      this.projectMTSettingsResourceControl = new RentaZo.TranslationEnvironment.MT.GUI.MTSettingsResourceControl( getDisplayMode() );
      resourcePages.Add( projectMTSettingsResourceControl );
     }

     resourceRegistry = defaultResourcesManager.LoadDefaultResourcesForAllLang( "MTSettings" );
     this.projectMTSettingsResourceControl.SetDefaultsBehavior( resourceRegistry, defaultResourcesMode, ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedSrcLangs(), ( ( ISupportedResourceLanguagesProvider ) defaultResourcesManager ).GetSupportedTargLangs() );
     newResPage = projectMTSettingsResourceControl;

     languageControl.Visible = true;
     lblLang.Visible = true;
     tlpMain.RowStyles[1].SizeType = SizeType.AutoSize;
     break;
   }

   // Choosing the category already shown reloads the registry and calls SetDefaultsBehavior again,
   // but skips the swap and does not call OnActivated again.
   if ( newResPage != null && activeResourcePage != newResPage )
   {
    // The server URL is set before the page is shown, so an inactive page receives the current
    // value only at this point.
    newResPage.ServerURL = this.ServerUrl;
    newResPage.Visible = true;
    newResPage.Dock = DockStyle.Fill;
    // The new page is added to row 2 before the old one is removed, so the row is never left empty
    // during the switch.
    tlpMain.Controls.Add( newResPage, 0, 2 );
    
    // The old page is hidden, taken out of the layout and then deactivated; it stays in
    // resourcePages and its field, ready for reuse.
    if ( activeResourcePage != null )
    {
     activeResourcePage.Visible = false;
     tlpMain.Controls.Remove( activeResourcePage );
     activeResourcePage.OnDeactivated();
    }

    activeResourcePage = newResPage;
    // OnActivated is called only after activeResourcePage points to the new page.
    newResPage.OnActivated();
   }
  }
  #endregion selector

  /// <summary>
  /// Only the page being shown is updated; other pages receive the current ServerUrl when they are
  /// next activated.
  /// </summary>
  public override void RefreshResourceList()
  {
   if ( activeResourcePage != null )
   {
    activeResourcePage.ServerURL = this.ServerUrl;
   }
  }

  /// <summary>
  /// Client mode maps to the client display mode; every other mode maps to the server display mode.
  /// </summary>
  private ResourceControlDisplayMode getDisplayMode()
  {
   return defaultResourcesMode == DefaultResourcesMode.Client ? ResourceControlDisplayMode.ProjectGlobalSettingsForClient : ResourceControlDisplayMode.ProjectGlobalSettingsForServer;
  }

  /// <summary>
  /// The ids given here must match the case labels in catsControl_CategorySelected; an id without a
  /// case would show no page. Categories appear in the order added.
  /// </summary>
  public override void OnInit()
  {
   // resource categories
   catsControl.AddCategory( "SegRules", ResourceUI.GetResourceCategoryName( "SegRules" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.SegRule", null ), "segrules" );
   catsControl.AddCategory( "QASettings", ResourceUI.GetResourceCategoryName( "QASettings" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.QA", null ), "qa" );
   catsControl.AddCategory( "PathRules", ResourceUI.GetResourceCategoryName( "PathRules" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.PathRules", null ), "pathrules" );
   catsControl.AddCategory( "TMSettings", ResourceUI.GetResourceCategoryName( "TMSettings" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.TMSettings", null ), "tmsettings" );
   catsControl.AddCategory( "CorpusSettings", ResourceUI.GetResourceCategoryName( "CorpusSettings" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.CorpusSettings", null ), "corpussettings" );
   catsControl.AddCategory( "VeldeVik", ResourceUI.GetResourceCategoryName( "VeldeVik" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.VeldeVik", null ), "veldevik" );
   catsControl.AddCategory( "IgnoreLists", ResourceUI.GetResourceCategoryName( "IgnoreLists" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.IgnoreLists", null ), "ignorelists" );
   catsControl.AddCategory( "AutoCorrect", ResourceUI.GetResourceCategoryName( "AutoCorrect" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.AutoCorrect", null ), "autocorrect" );
   // Web search appears only in client mode.
   if ( getDisplayMode() == ResourceControlDisplayMode.ProjectGlobalSettingsForClient )
   {
    catsControl.AddCategory( "WebSearch", ResourceUI.GetResourceCategoryName( "WebSearch" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.WebSearch", null ), "websearch" );
   }
   catsControl.AddCategory( "LQA", ResourceUI.GetResourceCategoryName( "LQA" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.LQA", null ), "lqa" );
   // In server mode, font substitution appears only when the server at ServerUrl is at least
   // version 6.7.0, so ServerUrl must be set before OnInit runs.
   if ( getDisplayMode() == ResourceControlDisplayMode.ProjectGlobalSettingsForClient || ClientSessionManager.Instance.IsServerVersionMinimum( new RentaZoVersion( 6, 7, 0 ), this.ServerUrl ) )
   {
    catsControl.AddCategory( "FontSubstitution", ResourceUI.GetResourceCategoryName( "FontSubstitution" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.FontSubstitution", null ), "fontsubstitution" );
   }
   catsControl.AddCategory( "MTSettings", ResourceUI.GetResourceCategoryName( "MTSettings" ), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString( "DefaultResources.Category.MTSettings", null ), "mtsettings" );
  }
  
  /// <summary>
  /// Does nothing when no page is active, so calling it twice saves only once.
  /// </summary>
  public override void OnClose()
  {
   // save current resource if necessary
   if ( activeResourcePage != null )
   {
    // The page is deactivated before the save, so whatever it commits on deactivation can reach
    // the registry being saved.
    activeResourcePage.OnDeactivated();
    try
    {
     if ( resourceRegistry != null )
     {
      defaultResourcesManager.SaveDefaultResources( resourceRegistry );
     }
     // The project's own AutoCorrect resources are saved only when AutoCorrect is the page shown
     // at close and a project document is open.
     if ( ClientApplication.Instance.CurrentProjectDocument != null && activeResourcePage == autoCorrectResourceSettingsControl )
     {
      ClientApplication.Instance.CurrentProjectDocument.AutoCorrectResources.SaveApplicationSettings();
     }
    }
    catch ( Exception ex )
    {
     // A save failure is routed to the exception handler instead of escaping, and the active page
     // is still cleared below.
     ExceptionHandler.Instance.ProcessException( ex, true );
    }
    // Clearing this keeps Dispose from deactivating the same page a second time.
    activeResourcePage = null;
   }
  }

  #region Settings process
   /// <summary>
   /// Client mode only. For each language, segmentation and QA references that are missing (null,
   /// or not found locally and not found on their server) are replaced with a deployed default. A
   /// missing MT reference is only removed. Then single-key TM and corpus settings, the File and
   /// Folder export path rules, and LQA are checked the same way.
   /// </summary>
   private void SetFallbackResourcesAsDefaultIfNecessary()
  {
   if ( defaultResourcesMode == DefaultResourcesMode.Server )
   {
    return;
   }

   // The three per-language configurations are loaded once, changed across the whole loop and
   // saved at most once each afterwards.
   var segRulesConfig = ProjectResourceRegistry.LoadDefaultResourcesConfigForAllLang( "SegRules", defaultResourcesMode );
   var qaRulesConfig = ProjectResourceRegistry.LoadDefaultResourcesConfigForAllLang( "QASettings", defaultResourcesMode );
   var mtConfig = ProjectResourceRegistry.LoadDefaultResourcesConfigForAllLang( "MTSettings", defaultResourcesMode );

   var needToSaveSegRulesConfig = false;
   var needToSaveQARulesConfig = false;
   var needToSaveMTConfig = false;

   foreach ( string lang in RentaZo.Languages.LanguageData.Languages )
   {
    ResourceRef singleResource = segRulesConfig.GetSingleResource( lang );
    bool singleResourcePathRuleIsInvalidOrNotExists;
    // A language with no stored reference counts as invalid and gets a fallback when one is
    // deployed.
    if ( singleResource == null )
     singleResourcePathRuleIsInvalidOrNotExists = true;
    else
    {
     // The local store is checked first; the server is asked only if the reference is not found
     // locally, has a Url, and that server is at least version 4.0.22.
     singleResourcePathRuleIsInvalidOrNotExists = !ResourceManager.Instance.ResourceExists( "SegRules", singleResource.Guid );
     if ( singleResourcePathRuleIsInvalidOrNotExists && singleResource.Url != null && ClientSessionManager.Instance.IsServerVersionMinimum( new RentaZoVersion( 4, 0, 22 ), singleResource.Url ) )
     {
      singleResourcePathRuleIsInvalidOrNotExists = !ClientResourceManager.Instance.GetServerResourceManager( singleResource.Url ).ResourceExists( "SegRules", singleResource.Guid );
     }
    }

    if ( singleResourcePathRuleIsInvalidOrNotExists )
    {
     // The deployed segmentation default must have the same language code as the language being
     // repaired.
     ResourceRef fallbackResource = ResourceManager.Instance.GetDeployedDefaultResource( "SegRules", delegate( ResourceInfo resInfo )
     {
      var segRuleResInfo = resInfo.GetAsResourceInfoWithLang();
      return ( segRuleResInfo.LanguageCode == lang );
     } );
     // With no matching deployed default the invalid reference is left in place and nothing is
     // marked for saving.
     if ( fallbackResource != null )
     {
      // The stale reference is removed before the fallback is added; when nothing was stored there
      // is nothing to remove.
      if ( singleResource != null )
      {
       segRulesConfig.RemoveFromProject( singleResource.Url, singleResource.Guid, lang );
      }

      segRulesConfig.AddToProject( fallbackResource, lang );

      needToSaveSegRulesConfig = true;
     }
    }

    ResourceRef singleQAResource = qaRulesConfig.GetSingleResource( lang );
    bool singleQAResourcePathRuleIsInvalidOrNotExists;
    if ( singleQAResource == null )
     singleQAResourcePathRuleIsInvalidOrNotExists = true;
    else
    {
     singleQAResourcePathRuleIsInvalidOrNotExists = !ResourceManager.Instance.ResourceExists( "QASettings", singleQAResource.Guid );
     if ( singleQAResourcePathRuleIsInvalidOrNotExists && singleQAResource.Url != null && ClientSessionManager.Instance.IsServerVersionMinimum( new RentaZoVersion( 4, 0, 22 ), singleQAResource.Url ) )
     {
      singleQAResourcePathRuleIsInvalidOrNotExists = !ClientResourceManager.Instance.GetServerResourceManager( singleQAResource.Url ).ResourceExists( "QASettings", singleQAResource.Guid );
     }
    }
    if ( singleQAResourcePathRuleIsInvalidOrNotExists )
    {
     // A null filter takes a deployed QA default regardless of language, so every repaired
     // language gets the same fallback.
     ResourceRef fallbackResource = ResourceManager.Instance.GetDeployedDefaultResource( "QASettings", null );
     if ( fallbackResource != null )
     {
      if ( singleQAResource != null )
      {
       qaRulesConfig.RemoveFromProject( singleQAResource.Url, singleQAResource.Guid, lang );
      }

      qaRulesConfig.AddToProject( fallbackResource, lang );
      needToSaveQARulesConfig = true;
     }
    }

    ResourceRef singleMTSettingsResource = mtConfig.GetSingleResource( lang );
    bool settingResourceIsInvalidOrNotExists;
    if ( singleMTSettingsResource == null )
     settingResourceIsInvalidOrNotExists = true;
    else
    {
     settingResourceIsInvalidOrNotExists = !ResourceManager.Instance.ResourceExists( "MTSettings", singleMTSettingsResource.Guid );
     // MT references are checked against the server only when the server meets
     // ServerMinVersions.MTOnServer instead of the 4.0.22 minimum.
     if ( settingResourceIsInvalidOrNotExists && singleMTSettingsResource.Url != null && ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.MTOnServer, singleMTSettingsResource.Url ) )
     {
      settingResourceIsInvalidOrNotExists = !ClientResourceManager.Instance.GetServerResourceManager( singleMTSettingsResource.Url ).ResourceExists( "MTSettings", singleMTSettingsResource.Guid );
     }
    }
    // For MT an invalid reference is only removed and no fallback is added; a language with no
    // reference is left as is.
    if ( settingResourceIsInvalidOrNotExists && singleMTSettingsResource != null )
    {

     mtConfig.RemoveFromProject( singleMTSettingsResource.Url, singleMTSettingsResource.Guid, lang );

     needToSaveMTConfig = true;
    }
   }

   if ( needToSaveSegRulesConfig )
   {
    segRulesConfig.SaveApplicationSettings();
   }

   if ( needToSaveQARulesConfig )
   {
    qaRulesConfig.SaveApplicationSettings();
   }

   if ( needToSaveMTConfig )
   {
    mtConfig.SaveApplicationSettings();
   }

   // TM settings have a single key, so this configuration is saved right after its one repair.
   var tmConfig = ProjectResourceRegistry.LoadDefaultResourcesConfig( "TMSettings", defaultResourcesMode, new List<string>() { TMSettingsManager.ProjectTMSettingsId } );
   ResourceRef tmSingleResource = tmConfig.GetSingleResource( TMSettingsManager.ProjectTMSettingsId );

   bool tmSettingResourceIsInvalidOrNotExists = false;
   if ( tmSingleResource == null )
    tmSettingResourceIsInvalidOrNotExists = true;
   else
   {
    tmSettingResourceIsInvalidOrNotExists = !ResourceManager.Instance.ResourceExists( "TMSettings", tmSingleResource.Guid );
    if ( tmSettingResourceIsInvalidOrNotExists && tmSingleResource.Url != null && ClientSessionManager.Instance.IsServerVersionMinimum( new RentaZoVersion( 4, 0, 22 ), tmSingleResource.Url ) )
    {
     tmSettingResourceIsInvalidOrNotExists = !ClientResourceManager.Instance.GetServerResourceManager( tmSingleResource.Url ).ResourceExists( "TMSettings", tmSingleResource.Guid );
    }
   }
   if ( tmSettingResourceIsInvalidOrNotExists )
   {
    ResourceRef fallbackResource = ResourceManager.Instance.GetDeployedDefaultResource( "TMSettings", null );
    if ( fallbackResource != null )
    {
     if ( tmSingleResource != null )
     {
      tmConfig.RemoveFromProject( tmSingleResource.Url, tmSingleResource.Guid, TMSettingsManager.ProjectTMSettingsId );
     }

     tmConfig.AddToProject( fallbackResource, TMSettingsManager.ProjectTMSettingsId );
     tmConfig.SaveApplicationSettings();
    }
   }


   // Corpus settings follow the same single-key pattern as TM settings.
   var corpusConfig = ProjectResourceRegistry.LoadDefaultResourcesConfig( "CorpusSettings", defaultResourcesMode, new List<string>() { CorpusSettingsManager.ProjectCorpusSettingsId } );
   ResourceRef corpusSingleResource = corpusConfig.GetSingleResource( CorpusSettingsManager.ProjectCorpusSettingsId );

   bool corpusSettingResourceIsInvalidOrNotExists = false;
   if ( corpusSingleResource == null )
    corpusSettingResourceIsInvalidOrNotExists = true;
   else
   {
    corpusSettingResourceIsInvalidOrNotExists = !ResourceManager.Instance.ResourceExists( "CorpusSettings", corpusSingleResource.Guid );
    if ( corpusSettingResourceIsInvalidOrNotExists && corpusSingleResource.Url != null && ClientSessionManager.Instance.IsServerVersionMinimum( new RentaZoVersion( 4, 0, 22 ), corpusSingleResource.Url ) )
    {
     corpusSettingResourceIsInvalidOrNotExists = !ClientResourceManager.Instance.GetServerResourceManager( corpusSingleResource.Url ).ResourceExists( "CorpusSettings", corpusSingleResource.Guid );
    }
   }
   if ( corpusSettingResourceIsInvalidOrNotExists )
   {
    ResourceRef fallbackResource = ResourceManager.Instance.GetDeployedDefaultResource( "CorpusSettings", null );
    if ( fallbackResource != null )
    {
     if ( corpusSingleResource != null )
     {
      corpusConfig.RemoveFromProject( corpusSingleResource.Url, corpusSingleResource.Guid, CorpusSettingsManager.ProjectCorpusSettingsId );
     }

     corpusConfig.AddToProject( fallbackResource, CorpusSettingsManager.ProjectCorpusSettingsId );
     corpusConfig.SaveApplicationSettings();
    }
   }

   // File and Folder rules share one configuration and one save flag, so a repair of either or
   // both causes one save.
   var exportPathConfig = ProjectResourceRegistry.LoadDefaultResourcesConfig( "PathRules", defaultResourcesMode, new List<string>() { "File", "Folder" } );
   bool needToSaveExportPathRules = false;

   ResourceRef fileExportSingleResource = exportPathConfig.GetSingleResource( "File" );

   bool fileExportSettingResourceIsInvalidOrNotExists = false;
   if ( fileExportSingleResource == null )
    fileExportSettingResourceIsInvalidOrNotExists = true;
   else
   {
    fileExportSettingResourceIsInvalidOrNotExists = !ResourceManager.Instance.ResourceExists( "PathRules", fileExportSingleResource.Guid );
    if ( fileExportSettingResourceIsInvalidOrNotExists && fileExportSingleResource.Url != null && ClientSessionManager.Instance.IsServerVersionMinimum( new RentaZoVersion( 4, 0, 22 ), fileExportSingleResource.Url ) )
    {
     fileExportSettingResourceIsInvalidOrNotExists = !ClientResourceManager.Instance.GetServerResourceManager( fileExportSingleResource.Url ).ResourceExists( "PathRules", fileExportSingleResource.Guid );
    }
   }
   if ( fileExportSettingResourceIsInvalidOrNotExists )
   {
    ResourceRef fallbackResource = ResourceManager.Instance.GetDeployedDefaultResource( "PathRules", delegate( ResourceInfo resInfo )
    {
     // The cast expects every deployed PathRules info to be an ExportPathResourceInfo; any other
     // type would throw InvalidCastException here.
     ExportPathResourceInfo exportPathResInfo = ( ExportPathResourceInfo ) resInfo;
     return ( exportPathResInfo.RuleType == ExportPathResourceInfo.ExportPathRuleType.File );
    } );
    if ( fallbackResource != null )
    { 
     if ( fileExportSingleResource != null )
     {
      exportPathConfig.RemoveFromProject( fileExportSingleResource.Url, fileExportSingleResource.Guid, "File" );
     }

     exportPathConfig.AddToProject( fallbackResource, "File" );
     needToSaveExportPathRules = true;
    }
   }

   // The Folder key goes through the same local check, then server check, then fallback as File,
   // using a Folder-type deployed default.
   ResourceRef folderExportSingleResource = exportPathConfig.GetSingleResource( "Folder" );

   bool fileExportFilterSettingResourceIsInvalidOrNotExists = false;
   if ( folderExportSingleResource == null )
    fileExportFilterSettingResourceIsInvalidOrNotExists = true;
   else
   {
    fileExportFilterSettingResourceIsInvalidOrNotExists = !ResourceManager.Instance.ResourceExists( "PathRules", folderExportSingleResource.Guid );
    if ( fileExportFilterSettingResourceIsInvalidOrNotExists && folderExportSingleResource.Url != null && ClientSessionManager.Instance.IsServerVersionMinimum( new RentaZoVersion( 4, 0, 22 ), folderExportSingleResource.Url ) )
    {
     fileExportFilterSettingResourceIsInvalidOrNotExists = !ClientResourceManager.Instance.GetServerResourceManager( folderExportSingleResource.Url ).ResourceExists( "PathRules", folderExportSingleResource.Guid );
    }
   }
   if ( fileExportFilterSettingResourceIsInvalidOrNotExists )
   {
    ResourceRef fallbackResource = ResourceManager.Instance.GetDeployedDefaultResource( "PathRules", delegate( ResourceInfo resInfo )
    {
     ExportPathResourceInfo exportPathResInfo = ( ExportPathResourceInfo ) resInfo;
     return ( exportPathResInfo.RuleType == ExportPathResourceInfo.ExportPathRuleType.Folder );
    } );
    if ( fallbackResource != null )
    {
     if ( folderExportSingleResource != null )
     {
      exportPathConfig.RemoveFromProject( folderExportSingleResource.Url, folderExportSingleResource.Guid, "Folder" );
     }

     exportPathConfig.AddToProject( fallbackResource, "Folder" );
     needToSaveExportPathRules = true;
    }
   }

   if ( needToSaveExportPathRules )
   {
    exportPathConfig.SaveApplicationSettings();
   }

   // LQA has no keys; an invalid reference is removed and saved at once, and no fallback is added.
   var lqaConfig = ProjectResourceRegistry.LoadDefaultResourcesConfig( "LQA", defaultResourcesMode, null );
   ResourceRef lqaSingleResource = lqaConfig.GetSingleResource();

   bool lqaSettingResourceIsInvalidOrNotExists = false;
   if ( lqaSingleResource == null )
    lqaSettingResourceIsInvalidOrNotExists = true;
   else
   {
    lqaSettingResourceIsInvalidOrNotExists = !ResourceManager.Instance.ResourceExists( "LQA", lqaSingleResource.Guid );
    if ( lqaSettingResourceIsInvalidOrNotExists && lqaSingleResource.Url != null && ClientSessionManager.Instance.IsServerVersionMinimum( new RentaZoVersion( 4, 0, 22 ), lqaSingleResource.Url ) )
    {
     lqaSettingResourceIsInvalidOrNotExists = !ClientResourceManager.Instance.GetServerResourceManager( lqaSingleResource.Url ).ResourceExists( "LQA", lqaSingleResource.Guid );
    }
   }
   if ( lqaSettingResourceIsInvalidOrNotExists && lqaSingleResource != null )
   {
    lqaConfig.RemoveFromProject( lqaSingleResource.Url, lqaSingleResource.Guid );

    lqaConfig.SaveApplicationSettings();
   }
  }
  #endregion Settings process

  #region dispose
  /// <summary>
  /// All three outputs are set to null first, so a null project or a project of neither known type
  /// returns nulls. General values come from the project's ids, subject and domain; TM schemes come
  /// from the project's TM list.
  /// </summary>
  private void getTMMetaData( IProject project, out GeneralMetaValues generalMetaValues, out TMMetaScheme[ ] tmMetas, out TMEntryMetadata prMetaValues )
  {
   tmMetas = null;
   prMetaValues = null;
   generalMetaValues = null;

   if ( project == null )
   {
    return;
   }

   // Built for any non-null project, before the project type is checked.
   generalMetaValues = new GeneralMetaValues( project.ProjectID, project.ClientID, project.Subject, project.Domain );
   if ( project is ProjectDocument )
   {
    ProjectDocument pd = project as ProjectDocument;
    prMetaValues = pd.TMMetaDefaultProps;
    if ( pd != null )
    {
     // The array has one slot per TM in the project, filled in the list's enumeration order.
     tmMetas = new TMMetaScheme[ pd.TMProjectInfos.Count ];
     int i = 0;
     foreach ( TMProjectInfo tmProjectInfo in pd.TMProjectInfos )
     {
      TMMetaScheme tmMeta = TMFunctions.GetMetaScheme( tmProjectInfo.GlobalInfo );
      tmMetas[ i ] = tmMeta;
      i++;
     }
    }
   }
   else if ( project is ServerProjectDocument )
   {
    ServerProjectDocument serverProjDoc = project as ServerProjectDocument;
    // For a server project the default TM meta values come from its detailed server info.
    prMetaValues = serverProjDoc.ServerProjectDetailedInfo.TMDefaultMetaValues;
    if ( serverProjDoc != null )
    {
     ProjectSettingInfos settings = serverProjDoc.GetProjectInfoBlock();
     tmMetas = new TMMetaScheme[ settings.ProjectTMList.Count ];
     int i = 0;
     foreach ( RentaZo.Networking.Common.HeavyResourceInfo hrInfo in settings.ProjectTMList )
     {
      // Each TM's global info is fetched from the project's server by guid, so this is one server
      // request per TM.
      TMGlobalInfo tmGI = TMFunctions.GetInfo( serverProjDoc.ServerURLForServerProject, hrInfo.Guid );
      TMMetaScheme tmMeta = TMFunctions.GetMetaScheme( tmGI );
      tmMetas[ i ] = tmMeta;
      i++;
     }
    }
   }
  }

  /// <summary>
  /// Pages are disposed from resourcePages, which also holds pages no longer in the layout. The
  /// active page is deactivated first. All of this happens only when disposing is true.
  /// </summary>
  protected override void Dispose( bool disposing )
  {
   if ( disposing )
   {
    if ( components != null )
    {
     components.Dispose();
    }
    if ( activeResourcePage != null )
    {
     activeResourcePage.OnDeactivated();
     activeResourcePage = null;
    }

    // Pages already taken out of the layout are not child controls any more, so disposing them
    // from this list is the only place they get disposed.
    foreach ( ResourceCenterPageBase resPage in resourcePages )
    {
     resPage.Dispose();
    }
   }

   // Runs whether or not disposing is true.
   base.Dispose( disposing );
  }
  #endregion dispose

  #region Component Designer generated code
  /// <summary> 
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
   this.lblLang = new System.Windows.Forms.Label();
   this.languageControl = new RentaZo.Controls.LanguageControl();
   this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
   this.pnlCatBg = new System.Windows.Forms.Panel();
   this.catsControl = new RentaZo.Controls.HorizontalCategorySelector();
   this.tlpLangControl = new System.Windows.Forms.TableLayoutPanel();
   this.tlpMain.SuspendLayout();
   this.pnlCatBg.SuspendLayout();
   this.tlpLangControl.SuspendLayout();
   this.SuspendLayout();
   // 
   // lblLang
   // 
   this.lblLang.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) | System.Windows.Forms.AnchorStyles.Left ) ) );
   this.lblLang.Location = new System.Drawing.Point( 3, 0 );
   this.lblLang.Name = "lblLang";
   this.lblLang.Size = new System.Drawing.Size( 55, 33 );
   this.lblLang.TabIndex = 3;
   this.lblLang.Text = "Language";
   this.lblLang.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
   // 
   // languageControl
   // 
   this.languageControl.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
               | System.Windows.Forms.AnchorStyles.Left ) ) );
   this.languageControl.Location = new System.Drawing.Point( 133, 6 );
   this.languageControl.Margin = new System.Windows.Forms.Padding( 72, 6, 3, 3 );
   this.languageControl.Name = "languageControl";
   this.languageControl.SendSelectedChangedEventIfLangSeparatorIsSelected = true;
   this.languageControl.Size = new System.Drawing.Size( 146, 24 );
   this.languageControl.SupportPreferredLanguages = true;
   this.languageControl.TabIndex = 2;
   // 
   // tlpMain
   // 
   this.tlpMain.ColumnCount = 1;
   this.tlpMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
   this.tlpMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 20F ) );
   this.tlpMain.Controls.Add( this.pnlCatBg, 0, 0 );
   this.tlpMain.Controls.Add( this.tlpLangControl, 0, 1 );
   this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
   this.tlpMain.Location = new System.Drawing.Point( 0, 0 );
   this.tlpMain.Name = "tlpMain";
   this.tlpMain.RowCount = 3;
   this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle() );
   this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle() );
   this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
   this.tlpMain.Size = new System.Drawing.Size( 572, 393 );
   this.tlpMain.TabIndex = 0;
   // 
   // pnlCatBg
   // 
   this.pnlCatBg.Anchor = ( ( System.Windows.Forms.AnchorStyles ) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
               | System.Windows.Forms.AnchorStyles.Right ) ) );
   this.pnlCatBg.BackColor = System.Drawing.SystemColors.Window;
   this.pnlCatBg.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
   this.tlpMain.SetColumnSpan( this.pnlCatBg, 2 );
   this.pnlCatBg.Controls.Add( this.catsControl );
   this.pnlCatBg.Location = new System.Drawing.Point( 3, 3 );
   this.pnlCatBg.Name = "pnlCatBg";
   this.pnlCatBg.Size = new System.Drawing.Size( 566, 40 );
   this.pnlCatBg.TabIndex = 0;
   // 
   // catsControl
   // 
   this.catsControl.BackColor = System.Drawing.SystemColors.Window;
   this.catsControl.DescriptionFontSize = 9.75F;
   this.catsControl.Dock = System.Windows.Forms.DockStyle.Fill;
   this.catsControl.IconNamePrefix = "Cats";
   this.catsControl.Location = new System.Drawing.Point( 0, 0 );
   this.catsControl.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
   this.catsControl.MaximumSize = new System.Drawing.Size( 10000, 58 );
   this.catsControl.Name = "catsControl";
   this.catsControl.Size = new System.Drawing.Size( 562, 36 );
   this.catsControl.TabIndex = 2;
   this.catsControl.TextHintColor = System.Drawing.SystemColors.ControlDarkDark;
   // 
   // tlpLangControl
   // 
   this.tlpLangControl.ColumnCount = 2;
   this.tlpLangControl.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
   this.tlpLangControl.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
   this.tlpLangControl.Controls.Add( this.languageControl, 1, 0 );
   this.tlpLangControl.Controls.Add( this.lblLang, 0, 0 );
   this.tlpLangControl.Dock = System.Windows.Forms.DockStyle.Fill;
   this.tlpLangControl.Location = new System.Drawing.Point( 0, 46 );
   this.tlpLangControl.Margin = new System.Windows.Forms.Padding( 0 );
   this.tlpLangControl.Name = "tlpLangControl";
   this.tlpLangControl.RowCount = 1;
   this.tlpLangControl.RowStyles.Add( new System.Windows.Forms.RowStyle() );
   this.tlpLangControl.Size = new System.Drawing.Size( 572, 30 );
   this.tlpLangControl.TabIndex = 0;
   // 
   // DefaultResourcesControl
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.AutoSize = true;
   this.Controls.Add( this.tlpMain );
   this.Name = "DefaultResourcesControl";
   this.Size = new System.Drawing.Size( 572, 393 );
   this.tlpMain.ResumeLayout( false );
   this.pnlCatBg.ResumeLayout( false );
   this.tlpLangControl.ResumeLayout( false );
   this.ResumeLayout( false );

  }
  #endregion Component Designer generated code
 }
}
