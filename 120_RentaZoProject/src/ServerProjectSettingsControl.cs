/*
 * Builds the settings pane for a server project. Categories are registered once, when Document is
 * assigned. Each category's page is built the first time getControlForCategory asks for it,
 * through createResourcesPages, and only then is a control returned. Shared resource pages are put
 * into server-project mode by giving each control the project's source language, target languages,
 * matching resource registry and server URL. The categoriesInitialized flag and the
 * initializedCategories set keep both steps from running twice. ReInitResourcePage reapplies
 * server mode to a page that already exists, and Validate and GetHelpContextId work from the
 * content source page and the selected category.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Project.ServerProject;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project;
using RentaZo.Translation;


namespace RentaZo.Project
{
    #region Settings category management
    /// <summary>
    /// The class is not partial, so catsSelector, resourcePages, panelSettingsContent, document and
    /// the shared page fields used below without a declaration here come from
    /// ProjectSettingsControlBase.
    /// </summary>
    public class ServerProjectSettingsControl : ProjectSettingsControlBase
    {
        #region Methods

        /// <summary>
        /// Initalizes a new instance of the <see cref="ServerProjectSettingsControl"/> class.
        /// </summary>
        public ServerProjectSettingsControl()
        {
            // Runs first, so the inherited catsSelector has its designer size and colour before
            // texts are localized.
            InitializeComponent();

            // Sets localized texts on this control using resources from the executing assembly,
            // after InitializeComponent has set up the layout.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Reapplies the server project behavior to the resource page of the given resource type.
        /// </summary>
        public void ReInitResourcePage(string resourceTypeName)
        {
            // Each case acts only when its page already exists. A page not yet built is skipped
            // without error, because createResourcesPages applies the same server behavior when it
            // builds that page later.
            switch (resourceTypeName)
            {
                case "SegRules": {
                        if (this.projectSegmentationSettingControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.projectSegmentationSettingControl, this.document.SegmentationRuleResources);
                        }
                        break;
                    }
                case "QASettings": {
                        if (this.projectQAConfigControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.projectQAConfigControl, this.document.QAConfigResources);
                        }
                        break;
                    }
                case "TMSettings": {
                        if (this.projectTMSettingsControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.projectTMSettingsControl, this.document.TMSettingsResources);
                        }
                        break;
                    }
                case "CorpusSettings": {
                        if (this.projectCorpusSettingsControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.projectCorpusSettingsControl, this.Document.CorpusSettingsResources);
                        }
                        break;
                    }
                case "VeldeVik": {
                        if (this.projectVeldeViklationSettingControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.projectVeldeViklationSettingControl, this.Document.VeldeViklationRuleResources);
                        }
                        break;
                    }
                case "IgnoreLists": {
                        if (this.ignoreListResourceControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.ignoreListResourceControl, this.Document.IgnoreListsResources);
                        }
                        break;
                    }
                case "NonTrans": {
                        if (this.projectNonTranslatableSettingControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.projectNonTranslatableSettingControl, this.Document.NonTranslatableRuleResources);
                        }
                        break;
                    }
                case "PathRules": {
                        if (this.projectExportPathSettingControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.projectExportPathSettingControl, this.Document.ExportPathRuleResources);
                        }
                        break;
                    }
                case "LQA": {
                        if (this.projectLQASettingControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.projectLQASettingControl, this.Document.LQAModelResources);
                        }
                        break;
                    }
                case "FontSubstitution": {
                        if (this.projectFontSubstitutionSettingsControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.projectFontSubstitutionSettingsControl, this.Document.FontSubstitutionResources);
                        }
                        break;
                    }
                case "MTSettings": {
                        if (this.projectMTSettingsResourceControl != null)
                        {
                            setServerProjectBehaviorForSettingsControl(this.projectMTSettingsResourceControl, this.Document.MTSettingsResources);
                        }
                        break;
                    }
                default:
                    // Unlike createResourcesPages, which ignores unknown ids, this throws
                    // ArgumentException naming the parameter, for example for "General" or
                    // "Communication".
                    throw new ArgumentException("Unexpected resource type (" + resourceTypeName + ")", "resourceTypeName");
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Typed view of the inherited document field. The getter's cast throws
        /// InvalidCastException if some other document type was stored there.
        /// </summary>
        public ServerProjectDocument Document
        {
            get
            {
                return (ServerProjectDocument)this.document;
            }
            set
            {
                // The field is stored before categories are built, because initializeCategories
                // reads Document.ServerProjectDetailedInfo through the getter.
                this.document = value;

                // Only the first assignment registers categories. Later assignments replace the
                // document, but categoriesInitialized stops the categories from being rebuilt, and
                // pages already created keep the document they were given.
                this.initializeCategories();
            }
        }
        #endregion
        #region Category and command management stuff
        #region Category Ids
        /// <summary>
        /// Category ids that this class adds itself. They are also keys in the help map of
        /// GetHelpContextId.
        /// </summary>
        private const string GENERAL_CATEGORY_ID = "General";
        private const string COMMUNICATION_CATEGORY_ID = "Communication";
        private const string CONTENT_SOURCE_CATEGORY_ID = "ContentSourceConnection";
        #endregion
        #region Resource controls

        /// <summary>
        /// Pages owned by this class. Each stays null until its category is first requested, and is
        /// then created once and reused.
        /// </summary>
        private ServerProjectGeneralSettingControl projectGeneralSettingControl;
        private ProjectForumControl forumControl;
        private SPContentSourceSettingsControl contentSourceSettingsControl;
        private IgnoreListResourceControl ignoreListResourceControl;
        /// <summary>
        /// Unlike the other page fields this one is protected, so derived classes can reach it.
        /// </summary>
        protected ServerProjectMTSettingsResourceControl projectMTSettingsResourceControl;
        #endregion

        #endregion // Category and resource control stuff

        #region ProjectSettingsControlBase overrides

        /// <summary>
        /// Registers the server-specific categories around those of the base class, once per
        /// control.
        /// </summary>
        protected override void initializeCategories()
        {
            // Stops a second call, for example after Document is assigned again, from adding
            // duplicate categories to catsSelector.
            if (this.categoriesInitialized)
            {
                return;
            }

            // Each AddCategory call passes an id, a ResFx resource string, a localized label and a
            // lowercase key. General and Communication are added before the base class's
            // categories.
            catsSelector.AddCategory(GENERAL_CATEGORY_ID, RentaZoResourceManager.Instance.GetResFxString("Project.GeneralSettingsCategory", null), RentaZoResourceManager.Instance.GetString("Project.Settings.Category.General"), "general");
            catsSelector.AddCategory(COMMUNICATION_CATEGORY_ID, RentaZoResourceManager.Instance.GetResFxString("Project.CommunicationCategory", null), RentaZoResourceManager.Instance.GetString("Project.Settings.Category.Communication"), "communication");
            // The content source category is offered only when the project's content source
            // connection info reports a connected project.
            if (Document.ServerProjectDetailedInfo.ContentSourceConnectionInfo.ProjectIsCCConnected) {
                catsSelector.AddCategory(CONTENT_SOURCE_CATEGORY_ID, RentaZoResourceManager.Instance.GetResFxString("Project.ContentSourceConnectionCategory", null), RentaZoResourceManager.Instance.GetString("Project.Settings.Category.ContentSourceConnection"), "contentsourceconnection");
            }

            // The base class adds its own categories here, between the server ones above and
            // IgnoreLists below.
            base.initializeCategories();
            // IgnoreLists is added after the base categories and also receives the "VeldeVik" id
            // as an extra argument. Its page is built by this class in createResourcesPages.
            catsSelector.AddCategory("IgnoreLists", RentaZoResourceManager.Instance.GetResFxString("Project.IgnoreListsCategory", null), RentaZoResourceManager.Instance.GetString("Project.Settings.Category.IgnoreLists"), "ignorelists", "VeldeVik");

            // Set only after every AddCategory call has run.
            this.categoriesInitialized = true;
        }

        #region Category initialization status flags
        /// <summary>
        /// Category ids for which createResourcesPages has finished. Each id is recorded once,
        /// whatever the case did.
        /// </summary>
        private HashSet<string> initializedCategories = new HashSet<string>();
        private bool categoriesInitialized = false;
        #endregion

        /// <summary>
        /// Builds or configures the page for one category id the first time it is needed. Pages
        /// built here are added to resourcePages and docked hidden inside panelSettingsContent.
        /// </summary>
        protected override void createResourcesPages(string categoryId)
        {
            // A repeated request for the same id returns here, so server behavior is never applied
            // twice to one control.
            if (this.initializedCategories.Contains(categoryId))
            {
                return;
            }

            // The base class handles the id first. The shared-resource cases below then pass the
            // inherited page fields on without checking them for null.
            base.createResourcesPages(categoryId);

            switch (categoryId)
            {
                case GENERAL_CATEGORY_ID: {
                        // Created only once. The page gets the document, is registered as a
                        // resource page, and is docked hidden in the content panel.
                        if (this.projectGeneralSettingControl == null) 
                        {
                            this.projectGeneralSettingControl = new ServerProjectGeneralSettingControl();
                            this.projectGeneralSettingControl.ProjectDocument = this.Document;

                            this.resourcePages.Add(this.projectGeneralSettingControl);
                            this.panelSettingsContent.Controls.Add(this.projectGeneralSettingControl);
                            this.projectGeneralSettingControl.Dock = DockStyle.Fill;
                            this.projectGeneralSettingControl.Visible = false;
                        }
                        break;
                    }
                case COMMUNICATION_CATEGORY_ID: {
                        // Follows the same create, register, dock and hide steps as the General
                        // page.
                        if (this.forumControl == null) 
                        {
                            this.forumControl = new ProjectForumControl();
                            this.forumControl.ProjectDocument = this.Document;

                            this.resourcePages.Add(this.forumControl);
                            this.panelSettingsContent.Controls.Add(this.forumControl);
                            this.forumControl.Dock = DockStyle.Fill;
                            this.forumControl.Visible = false;
                        }

                        break;
                    }
                case CONTENT_SOURCE_CATEGORY_ID: {
                        // For a project that is not content connected, no page is created. The id
                        // is still recorded at the end of the method, so a later request does not
                        // retry.
                        if (!this.Document.ServerProjectInfo.IsContentConnected)
                        {
                            break;
                        }

                        if (this.contentSourceSettingsControl == null)
                        {
                            this.contentSourceSettingsControl = new SPContentSourceSettingsControl();
                            this.contentSourceSettingsControl.ProjectDocument = this.Document;

                            this.resourcePages.Add(this.contentSourceSettingsControl);
                            this.panelSettingsContent.Controls.Add(this.contentSourceSettingsControl);
                            this.contentSourceSettingsControl.Dock = DockStyle.Fill;
                            this.contentSourceSettingsControl.Visible = false;
                        }

                        break;
                    }
                // For the shared categories from "SegRules" to "FontSubstitution", the page
                // already built by the base class is switched to server mode with the matching
                // registry from Document.
                case "SegRules": {
                        setServerProjectBehaviorForSettingsControl(this.projectSegmentationSettingControl, this.Document.SegmentationRuleResources);
                        break;
                    }
                case "QASettings": {
                        setServerProjectBehaviorForSettingsControl(this.projectQAConfigControl, this.Document.QAConfigResources);
                        break;
                    }
                case "TMSettings": {
                        setServerProjectBehaviorForSettingsControl(this.projectTMSettingsControl, this.Document.TMSettingsResources);
                        break;
                    }
                case "CorpusSettings": {
                        setServerProjectBehaviorForSettingsControl(this.projectCorpusSettingsControl, this.Document.CorpusSettingsResources);
                        break;
                    }
                case "VeldeVik": {
                        setServerProjectBehaviorForSettingsControl(this.projectVeldeViklationSettingControl, this.Document.VeldeViklationRuleResources);
                        break;
                    }
                case "IgnoreLists": {
                        // This class builds the ignore list page itself in compact mode, because
                        // the base class does not register this category.
                        if (this.ignoreListResourceControl == null) {
                            this.ignoreListResourceControl = new IgnoreListResourceControl(ResourceControlDisplayMode.Compact);
                            setServerProjectBehaviorForSettingsControl(this.ignoreListResourceControl, this.Document.IgnoreListsResources);
                            // Limits the page's commands to setting the primary list.
                            this.ignoreListResourceControl.ShowSetPrimaryCommandOnly();
                            this.resourcePages.Add(this.ignoreListResourceControl);
                            this.panelSettingsContent.Controls.Add(this.ignoreListResourceControl);

                            this.ignoreListResourceControl.Dock = DockStyle.Fill;
                            this.ignoreListResourceControl.Visible = false;
                        }

                        break;
                    }
                case "NonTrans": {
                        setServerProjectBehaviorForSettingsControl(this.projectNonTranslatableSettingControl, this.Document.NonTranslatableRuleResources);
                        break;
                    }
                case "PathRules": {
                        setServerProjectBehaviorForSettingsControl(this.projectExportPathSettingControl, this.Document.ExportPathRuleResources);
                        break;
                    }
                case "LQA": {
                        setServerProjectBehaviorForSettingsControl(this.projectLQASettingControl, this.Document.LQAModelResources);
                        break;
                    }
                case "FontSubstitution": {
                        setServerProjectBehaviorForSettingsControl(this.projectFontSubstitutionSettingsControl, this.Document.FontSubstitutionResources);
                        break;
                    }
                case "MTSettings": {
                        if (this.projectMTSettingsResourceControl == null) {
                            // Unlike the other pages, the MT settings control receives the
                            // document through its constructor, and is then given server behavior
                            // like the others.
                            this.projectMTSettingsResourceControl = new ServerProjectMTSettingsResourceControl(this.Document, ResourceControlDisplayMode.Compact);
                            setServerProjectBehaviorForSettingsControl(this.projectMTSettingsResourceControl, this.Document.MTSettingsResources);
                            
                            this.resourcePages.Add(this.projectMTSettingsResourceControl);
                            
                            this.panelSettingsContent.Controls.Add(this.projectMTSettingsResourceControl);
                            this.projectMTSettingsResourceControl.Dock = DockStyle.Fill;
                            this.projectMTSettingsResourceControl.Visible = false;
                        }

                        break;
                    }
                default:
                    break;
            }

            // Unknown ids fall through the default case and are recorded too, so any id is
            // processed at most once.
            this.initializedCategories.Add(categoryId);
        }
        /// <summary>
        /// Passes the project's source language, target language list, the given registry and the
        /// server URL from the detailed info to the control's SetServerProjectBehavior.
        /// </summary>
        private void setServerProjectBehaviorForSettingsControl(BasicResourceControl resourceControl, ProjectResourceRegistry projectResourceRegistry)
        {
            resourceControl.SetServerProjectBehavior(this.Document.SourceLang, this.Document.TargetLangList, projectResourceRegistry, this.Document.ServerProjectDetailedInfo.ServerUrl);
        }
        /// <summary>
        /// Returns the page to show for a category, building it on demand.
        /// </summary>
        protected override ResourceCenterPageBase getControlForCategory(string categoryId)
        {
            // Without a document no pages are built, so the cases below return whatever the fields
            // hold at that moment.
            if (this.document != null)
            {
                this.createResourcesPages(categoryId);
            }

            switch (categoryId)
            {
                case GENERAL_CATEGORY_ID: {
                        // The general page is refreshed from the document on every request, not
                        // only when it is first built.
                        this.projectGeneralSettingControl.UpdateControls();
                        return this.projectGeneralSettingControl;
                    }
                case COMMUNICATION_CATEGORY_ID: {
                        return this.forumControl;
                    }
                case CONTENT_SOURCE_CATEGORY_ID: {
                        // The content source page is refreshed before being returned, in the same
                        // way as the general page.
                        this.contentSourceSettingsControl.UpdateControls();
                        return this.contentSourceSettingsControl;
                    }
                case "IgnoreLists": {
                        return this.ignoreListResourceControl;
                    }
                case "MTSettings": {
                        return this.projectMTSettingsResourceControl;
                    }
                default: {
                        // Categories from the base class, and "SegRules" and the other shared ids,
                        // are resolved by the base class.
                        return base.getControlForCategory(categoryId);
                    }
            }
        }
        #endregion // PanesBase overrides

        /// <summary>
        /// Validates the content source settings page.
        /// </summary>
        public bool Validate() 
        {
            // Returns true when the content source page was never built, for example for a project
            // that is not content connected. Otherwise the result is that page's Validate.
            return this.contentSourceSettingsControl?.Validate() ?? true;
        }

        /// <summary>
        /// Returns the help page file name for the selected category.
        /// </summary>
        public string GetHelpContextId()
        {
            // Keys are category ids from this class and the base class. The dictionary is rebuilt
            // on every call.
            var helpContextMap = new Dictionary<string, string>
            {
                { "VeldeVik", "RentaZo-online-project-S-Auto-tr" },
                { COMMUNICATION_CATEGORY_ID, "RentaZo-online-project-S-Communi" },
                { CONTENT_SOURCE_CATEGORY_ID, "rentaZo-online-project-S-content" },
                { "PathRules", "RentaZo-online-project-S-Export-" },
                { "FontSubstitution", "RentaZo-online-project-S-Font-su" },
                { GENERAL_CATEGORY_ID, "RentaZo-online-project-S-General" },
                { "CorpusSettings", "RentaZo-online-project-S-LiveDoc" },
                { "LQA", "RentaZo-online-project-S-LQA-mod" },
                { "NonTrans", "RentaZo-online-project-S-Non-tra" },
                { "QASettings", "RentaZo-online-project-S-QA-sett" },
                { "SegRules", "RentaZo-online-project-S-Segment" },
                { "TMSettings", "RentaZo-online-project-S-TM-Sett" },
                { "MTSettings", "RentaZo-online-project-S-MT-S" }
            };

            var helpContextId = String.Empty;
            // Looks up the id currently selected in catsSelector.
            if (!helpContextMap.TryGetValue(this.catsSelector.SelectedCategoryId, out helpContextId))
            {
                // Used for any selected id that has no entry, including "IgnoreLists".
                helpContextId = "rentaZo-online-project-Settings";
            }
            
            // For example, "LQA" gives "RentaZo-online-project-S-LQA-mod.html", and an unmapped
            // id gives "rentaZo-online-project-Settings.html".
            return helpContextId + ".html";
        }

        #region Designer support - Help

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only disposes the designer's components container when called from Dispose and not
            // from a finalizer. The base then releases the rest.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // catsSelector
            // 
            this.catsSelector.BackColor = System.Drawing.Color.Transparent;
            this.catsSelector.MaximumSize = new System.Drawing.Size(10000, 58);
            this.catsSelector.Size = new System.Drawing.Size(616, 58);
            // 
            // ServerProjectSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Name = "ServerProjectSettingsControl";
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
    }
    #endregion // Settings category management
}
