/*
 * Hosts a row of category tabs above a content panel and swaps in one template settings editor per
 * category. The constructor builds every editor up front, hidden and docked in the panel, and
 * registers the categories. Initialize then supplies the server URL and template data, which the
 * selection handler passes to whichever editor it shows. Each selection hides the current editor,
 * initializes the new one with its part of the template resources and remembers it in
 * selectedControl. Leaving the MT settings category is gated by a check supplied by the owner,
 * which can send the user back to it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    [NonLocalized]
    public partial class ProjectTemplateProjectSettingsControl : UserControl
    {
        /// <summary>
        /// Passed to each editor on selection; the QA editor reads a null or empty value as "list
        /// local resources".
        /// </summary>
        private String serverUrl;
        /// <summary>
        /// Template resource groups; the handler passes one member per category, such as QASettings
        /// to the QA editor, and the whole object to the language-independent editor.
        /// </summary>
        private TemplateLightResources projectLightResources;
        private TemplateContentSourceSettings contentSourceSettings;
        private TemplateProjectLanguages projectLanguages;
        private ProjectTemplateIgnoreListEditorControl ignoreListControl;
        private ProjectTemplateSegRuleEditorControl segRuleEditorControl;
        private ProjectTemplateQAEditorControl qaSettingsEditorControl;        
        private ProjectTemplateVeldeVikEditorControl veldeVikRuleControl;
        private ProjectTemplateLangIndependentResEditorControl langIndependentResEditorControl;
        private ProjectTemplateContentSourceSettingsControl contentSourceSettingsControl;
        private ProjectTemplateMTSettingsEditorControl mtSettingsEditorControl;
        /// <summary>
        /// Editor currently shown; it stays null until the first category selection, and Actualize
        /// uses that null to pick a starting category.
        /// </summary>
        private UserControl selectedControl;
        /// <summary>
        /// Supplied by the owner and called only when the user leaves the MT settings category;
        /// returning false keeps the user there.
        /// </summary>
        private Func<bool> checkSupportedMTLanguages; 
        /// <summary>
        /// Category shown before the current one. It starts null, so the first selection never runs
        /// the MT check, and it is updated only after that check passes.
        /// </summary>
        private String previousCategoryId;

        public String SelectedCategoryId
        {
            get
            {
                return catsSelector.SelectedCategoryId;
            }
            set
            {
                catsSelector.SelectedCategoryId = value;
            } 
        }

        /// <summary>
        /// Forwards to the MT editor; the selection handler also clears this flag when leaving MT
        /// settings passes the language check.
        /// </summary>
        public Boolean HasUnconfirmedMTSettingsChanges
        {
            set
            {
                mtSettingsEditorControl.HasUnconfirmedChanges = value;
            }
            get
            {
                return mtSettingsEditorControl.HasUnconfirmedChanges;
            }
        }

        public ProjectTemplateProjectSettingsControl(Func<bool> checkSupportedMTLanguages)
        {
            InitializeComponent();

            // At design time stop after the designer layout, so no editors or categories are
            // created and the editor fields stay null.
            if (DesignHelper.IsDesigning())
                return;

            this.checkSupportedMTLanguages = checkSupportedMTLanguages;

            // Each editor object is created once, added hidden and docked to fill the panel; the
            // category handler makes one visible at a time, so switching categories reuses these
            // objects instead of recreating them.
            ignoreListControl = new ProjectTemplateIgnoreListEditorControl();
            panelSettingsContent.Controls.Add(ignoreListControl);
            ignoreListControl.Visible = false;
            ignoreListControl.Dock = DockStyle.Fill;

            segRuleEditorControl = new ProjectTemplateSegRuleEditorControl();
            panelSettingsContent.Controls.Add(segRuleEditorControl);
            segRuleEditorControl.Visible = false;
            segRuleEditorControl.Dock = DockStyle.Fill;

            qaSettingsEditorControl = new ProjectTemplateQAEditorControl();
            panelSettingsContent.Controls.Add(qaSettingsEditorControl);
            qaSettingsEditorControl.Visible = false;
            qaSettingsEditorControl.Dock = DockStyle.Fill;

            mtSettingsEditorControl = new ProjectTemplateMTSettingsEditorControl();
            panelSettingsContent.Controls.Add(mtSettingsEditorControl);
            mtSettingsEditorControl.Visible = false;
            mtSettingsEditorControl.Dock = DockStyle.Fill;

            veldeVikRuleControl = new ProjectTemplateVeldeVikEditorControl();
            panelSettingsContent.Controls.Add(veldeVikRuleControl);
            veldeVikRuleControl.Visible = false;
            veldeVikRuleControl.Dock = DockStyle.Fill;

            langIndependentResEditorControl = new ProjectTemplateLangIndependentResEditorControl();
            panelSettingsContent.Controls.Add(langIndependentResEditorControl);
            langIndependentResEditorControl.Visible = false;
            langIndependentResEditorControl.Dock = DockStyle.Fill;

            contentSourceSettingsControl = new ProjectTemplateContentSourceSettingsControl();
            panelSettingsContent.Controls.Add(contentSourceSettingsControl);
            contentSourceSettingsControl.Visible = false;
            contentSourceSettingsControl.Dock = DockStyle.Fill;

            initializeCategories();
        }

        /// <summary>
        /// Only stores the data. Call it before any category is selected, because the selection
        /// handler reads these fields when it initializes an editor.
        /// </summary>
        public void Initialize(String serverUrl, TemplateLightResources projectLightResources, TemplateContentSourceSettings contentSourceSettings, TemplateProjectLanguages projectLanguages)
        {
            this.serverUrl = serverUrl;
            this.projectLightResources = projectLightResources;
            this.contentSourceSettings = contentSourceSettings;
            this.projectLanguages = projectLanguages;
        }

        /// <summary>
        /// Refreshes the editor on show from its data. Only the five editors checked below are
        /// refreshed here; with the language-independent or content source editor shown, nothing
        /// happens.
        /// </summary>
        public void Actualize()
        {
            if (selectedControl == null)
            {
                // Nothing has been shown yet, so pick the first category instead of refreshing.
                catsSelector.SelectedCategoryId = "SegRules";
                return;
            }

            if (selectedControl == ignoreListControl)
                ignoreListControl.Actualize();

            if (selectedControl == segRuleEditorControl)
                segRuleEditorControl.Actualize();

            if (selectedControl == qaSettingsEditorControl)
                qaSettingsEditorControl.Actualize();

            if (selectedControl == mtSettingsEditorControl)
                mtSettingsEditorControl.Actualize();

            if (selectedControl == veldeVikRuleControl)
                veldeVikRuleControl.Actualize();
        }

        /// <summary>
        /// The Contains checks make repeated calls with the same mode harmless. ForTranslators (the client view) drops
        /// the IgnoreLists category, and every other mode restores it.
        /// </summary>
        public void UpdateViewMode(ProjectTemplateViewModes viewMode)
        {
            contentSourceSettingsControl.UpdateViewMode(viewMode);

            if (viewMode == ProjectTemplateViewModes.ForTranslators)
            {
                if (catsSelector.ContainsCategory("IgnoreLists"))
                    catsSelector.RemoveCategory("IgnoreLists");
            }
            else
            {
                if (!catsSelector.ContainsCategory("IgnoreLists"))
                    catsSelector.AddCategory("IgnoreLists", ResourceUI.GetResourceCategoryName("IgnoreLists"), RentaZoResourceManager.Instance.GetString("Project.Settings.Category.IgnoreLists"), "ignorelists", "VeldeVik");
            }
        }

        public void UnInit()
        {
            ignoreListControl.UnInit();
            segRuleEditorControl.UnInit();
            qaSettingsEditorControl.UnInit();
            mtSettingsEditorControl.UnInit();
            veldeVikRuleControl.UnInit();
            langIndependentResEditorControl.UnInit();
        }

        #region event handlers

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Lays out by hand, overriding the designer positions: the selector spans the top at
            // full width and the panel fills the rest from 20 px below it. For a 640 x 480 control
            // and a 58 px selector, the panel starts at y = 78 and is sized 640 x 402.
            catsSelector.Location = new System.Drawing.Point(0, 0);
            catsSelector.Width = Width;

            panelSettingsContent.Location = new System.Drawing.Point(0, catsSelector.Bottom + 20);
            panelSettingsContent.Size = new System.Drawing.Size(Width - panelSettingsContent.Left, Height - panelSettingsContent.Top);
        }

        #endregion event handlers

        #region private helpers

        /// <summary>
        /// Registers six categories; IgnoreLists is not among them and appears only when
        /// UpdateViewMode adds it. The selection handler is attached last.
        /// </summary>
        private void initializeCategories()
        {
            catsSelector.AddCategory("SegRules", ResourceUI.GetResourceCategoryName("SegRules"), RentaZoResourceManager.Instance.GetTrickyString("Project.Settings.Category.TemplateSegRule"), "segrules");
            catsSelector.AddCategory("QASettings", ResourceUI.GetResourceCategoryName("QASettings"), RentaZoResourceManager.Instance.GetTrickyString("Project.Settings.Category.QA"), "qa");
            catsSelector.AddCategory("VeldeVik", ResourceUI.GetResourceCategoryName("VeldeVik"), RentaZoResourceManager.Instance.GetTrickyString("Project.Settings.Category.VeldeVik"), "veldevik");
            catsSelector.AddCategory("LangIndependentResources", ResourceUI.GetResourceCategoryName("LangIndependentResources"), RentaZoResourceManager.Instance.GetTrickyString("Project.Settings.Category.LangIndependentResources"), "langindependentresources");
            catsSelector.AddCategory("ContentSourceConnection", RentaZoResourceManager.Instance.GetResFxString("Project.ContentSourceConnectionCategory"), RentaZoResourceManager.Instance.GetString("Project.Settings.Category.ContentSourceConnection"), "contentsourceconnection");
            catsSelector.AddCategory("MTSettings", ResourceUI.GetResourceCategoryName("MTSettings"), RentaZoResourceManager.Instance.GetTrickyString("Project.Settings.Category.MTSettings"), "mtsettings");
            catsSelector.CategorySelected += catsSelector_CategorySelected;
        }
        #endregion private helpers
        
        /// <summary>
        /// Runs on each category selection: hides the old editor, applies the MT gate, then
        /// initializes and shows the editor for categoryId. Editors get Initialize on every
        /// selection, not only the first; the QA editor turns repeat calls into a refresh. An
        /// unknown id throws ApplicationException.
        /// </summary>
        private void catsSelector_CategorySelected(String categoryId)
        {
            if (selectedControl != null)
                selectedControl.Visible = false;

            // Only a move away from MT settings is gated; reselecting MT or moving between other
            // categories skips the check.
            if (previousCategoryId == "MTSettings" && categoryId != "MTSettings")
            {
                var confirmedLanguageSupport = checkSupportedMTLanguages();

                // Passing the check counts as confirming the MT changes, so the unconfirmed flag
                // is cleared.
                if (confirmedLanguageSupport)
                    mtSettingsEditorControl.HasUnconfirmedChanges = false;
                else
                {
                    // Send the selector back to MT settings and stop before previousCategoryId
                    // changes, so it still reads MTSettings; if the reselection comes back through
                    // this handler, the check is skipped and the MT editor, hidden above, is shown
                    // again.
                    catsSelector.SelectedCategoryId = "MTSettings";
                    return;
                }
            }

            previousCategoryId = categoryId;

            switch (categoryId)
            {
                case "IgnoreLists":
                    ignoreListControl.Initialize(serverUrl, projectLightResources.IgnoreLists, projectLanguages);
                    ignoreListControl.Visible = true;
                    selectedControl = ignoreListControl;
                    break;
                case "SegRules":
                    segRuleEditorControl.Initialize(serverUrl, projectLightResources.SegmentationRules, projectLanguages);
                    segRuleEditorControl.Visible = true;
                    selectedControl = segRuleEditorControl;
                    break;
                case "QASettings":
                    qaSettingsEditorControl.Initialize(serverUrl, projectLightResources.QASettings, projectLanguages);
                    qaSettingsEditorControl.Visible = true;
                    selectedControl = qaSettingsEditorControl;
                    break;
                case "MTSettings":
                    mtSettingsEditorControl.Initialize(serverUrl, projectLightResources.MTSettings, projectLanguages);
                    mtSettingsEditorControl.Visible = true;
                    selectedControl = mtSettingsEditorControl;
                    break;
                case "VeldeVik":
                    veldeVikRuleControl.Initialize(serverUrl, projectLightResources.VeldeVikRules, projectLanguages);
                    veldeVikRuleControl.Visible = true;
                    selectedControl = veldeVikRuleControl;
                    break;
                case "LangIndependentResources":
                    // This editor gets the whole template resource object rather than one list,
                    // and no language set.
                    langIndependentResEditorControl.Initialize(serverUrl, projectLightResources);
                    langIndependentResEditorControl.Visible = true;
                    selectedControl = langIndependentResEditorControl;
                    break;
                case "ContentSourceConnection":
                    // The content source editor works from contentSourceSettings alone, without
                    // the server URL.
                    contentSourceSettingsControl.Initialize(contentSourceSettings);
                    contentSourceSettingsControl.Visible = true;
                    selectedControl = contentSourceSettingsControl;
                    break;
                default:
                    throw new ApplicationException("Unexpected case");
            }
        }
    }
}
