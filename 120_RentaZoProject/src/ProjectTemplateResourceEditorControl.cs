/*
 * Hosts a category-driven editor for one project template: a left-hand category selector chooses
 * which of nine docked sub-editors fills the main panel, and all sub-editors edit the same
 * ProjectTemplateData instance. The constructor builds and hides the sub-editors, and Initialize
 * hands each one the data and keeps a clone for change detection. The CategoryChanged handler
 * hides the panel being left and refreshes and shows the one being entered, but refuses to leave
 * Settings or People when their checks fail. Before saving, callers can run
 * CheckLanguagesAssignmentsAndCustomExecutables, which walks through several confirmation prompts
 * and may reset people assignments. The show-all toggle switches the view-aware sub-editors
 * between a local- or online-only view and a combined one, and hides or shows categories depending
 * on whether a server URL is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;
using RentaZo.Controls.WPF.CategorySelector;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Gui;

namespace RentaZo.Project
{
    /// <summary>
    /// The sub-editor fields are assigned only in the constructor, after the design-time checks, so
    /// in the designer they stay null.
    /// </summary>
    public class ProjectTemplateResourceEditorControl : UserControl
    {
        /// <summary>
        /// Supplies the gradient colours for the category panel and is created in the constructor.
        /// </summary>
        private readonly MainTabColorScheme colorScheme;
        /// <summary>
        /// Server the template belongs to. UpdateShowAllPropertiesState treats an empty value as a
        /// local template and then hides the online settings category in the reduced view.
        /// </summary>
        private string serverUrl;
        /// <summary>
        /// Live template being edited. Every sub-editor receives this same instance, so their edits
        /// appear here and in Data.
        /// </summary>
        private ProjectTemplateData data;
        /// <summary>
        /// Clone taken in Initialize. HasChanges and LanguagesChanged compare the live data against
        /// it.
        /// </summary>
        private ProjectTemplateData originalData;
        private readonly ProjectTemplateNameLangEditorControl nameLangEditorControl;
        private readonly ProjectTemplateOnlineProjectSettingsEditorControl onlineProjectSettingsEditorControl;
        private readonly ProjectTemplateTMEditorControl tmEditorControl;
        private readonly ProjectTemplateTBEditorControl tbEditorControl;
        private readonly ProjectTemplateLiveDocEditorControl liveDocEditorControl;
        private readonly ProjectTemplateMuseEditorControl museEditorControl;
        private readonly ProjectTemplateProjectSettingsControl projectSettingsControl;
        private readonly ProjectTemplateUserEditorControl userEditorControl;
        private readonly ProjectTemplateAutomatedActionEditorControl automatedActionEditorControl;
        /// <summary>
        /// Host form set by SetContainerForm. It is cast to ProjectTemplateEditForm whenever the MT
        /// language check runs, so it must be that type and already set by then.
        /// </summary>
        private Form containerForm;
        /// <summary>
        /// Computed once per Initialize. When it is false on a server template, the Muses category
        /// appears only in the show-all view.
        /// </summary>
        private bool isOnlineMuseSupported;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlCatTop;
        private System.Windows.Forms.Label lblTabPageTitle;
        private System.Windows.Forms.Panel pnlCatMain;
        private RentaZo.Controls.GradientPanel gpCategories;
        private System.Windows.Forms.ImageList ilShowAllProperties;
        private RentaZo.Controls.CommonControls.DPIAwarePictureBox pbShowAllProperties;
        private System.Windows.Forms.ToolTip toolTip;
        private RentaZo.Controls.WPF.CategorySelector.MainCatSelectorControl mainCatsCtrl;
        private System.Windows.Forms.TableLayoutPanel tlpCategories;
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        /// <summary>
        /// Toggled by the picture box click and reset to false by Initialize.
        /// </summary>
        public bool ShowAllProperties { get; private set; }
        public bool HasUnconfirmedMTSettingsChanges
        {
            // Set by the settings sub-editor, and cleared by the category handler once the MT
            // language check passes on leaving Settings.
            get { return projectSettingsControl.HasUnconfirmedMTSettingsChanges; }
        }

        public enum ViewMode
        {
            Local, Online, All
        }

        /// <summary>
        /// Builds the layout. Outside the designer, it then sizes the category column for the
        /// screen DPI and creates the nine sub-editors, each docked to fill pnlCatMain and hidden
        /// until its category is selected.
        /// </summary>
        public ProjectTemplateResourceEditorControl()
        {
            InitializeComponent();
            this.pbShowAllProperties.Cursor = CursorsEx.Hand;
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // Both design-time checks return before the sub-editors are created, so the designer
            // shows only the bare layout.
            if (DesignHelper.IsDesigning())
                return;
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return;

            // The category column is 198 pixels at 96 DPI and scales linearly. At 144 DPI the
            // factor is 1.5, which gives 297 pixels for the selector's minimum, maximum and width
            // and for the gradient panel's width.
            float dpiX;
            using (Graphics graphics = CreateGraphics())
                dpiX = graphics.DpiX / 96f;
            int size = (int)(198 * dpiX);
            this.mainCatsCtrl.MaximumSize = new Size(size, mainCatsCtrl.MaximumSize.Height);
            this.mainCatsCtrl.MinimumSize = new Size(size, mainCatsCtrl.MinimumSize.Height);
            this.mainCatsCtrl.Width = size;
            this.gpCategories.Width = size;

            nameLangEditorControl = new ProjectTemplateNameLangEditorControl();
            pnlCatMain.Controls.Add(nameLangEditorControl);
            nameLangEditorControl.Visible = false;
            nameLangEditorControl.Dock = DockStyle.Fill;


            onlineProjectSettingsEditorControl = new ProjectTemplateOnlineProjectSettingsEditorControl();
            pnlCatMain.Controls.Add(onlineProjectSettingsEditorControl);
            onlineProjectSettingsEditorControl.Visible = false;
            onlineProjectSettingsEditorControl.Dock = DockStyle.Fill;

            tmEditorControl = new ProjectTemplateTMEditorControl();
            pnlCatMain.Controls.Add(tmEditorControl);
            tmEditorControl.Visible = false;
            tmEditorControl.Dock = DockStyle.Fill;

            tbEditorControl = new ProjectTemplateTBEditorControl();
            pnlCatMain.Controls.Add(tbEditorControl);
            tbEditorControl.Visible = false;
            tbEditorControl.Dock = DockStyle.Fill;

            liveDocEditorControl = new ProjectTemplateLiveDocEditorControl();
            pnlCatMain.Controls.Add(liveDocEditorControl);
            liveDocEditorControl.Visible = false;
            liveDocEditorControl.Dock = DockStyle.Fill;

            museEditorControl = new ProjectTemplateMuseEditorControl();
            pnlCatMain.Controls.Add(museEditorControl);
            museEditorControl.Visible = false;
            museEditorControl.Dock = DockStyle.Fill;

            // The callback reads containerForm when it is invoked, not when it is created.
            // SetContainerForm therefore only has to run before the settings editor triggers the
            // callback.
            projectSettingsControl = new ProjectTemplateProjectSettingsControl(() => ((ProjectTemplateEditForm)containerForm).CheckSupportedMTLanguages());
            pnlCatMain.Controls.Add(projectSettingsControl);
            projectSettingsControl.Visible = false;
            projectSettingsControl.Dock = DockStyle.Fill;

            userEditorControl = new ProjectTemplateUserEditorControl();
            pnlCatMain.Controls.Add(userEditorControl);
            userEditorControl.Visible = false;
            userEditorControl.Dock = DockStyle.Fill;

            automatedActionEditorControl = new ProjectTemplateAutomatedActionEditorControl();
            pnlCatMain.Controls.Add(automatedActionEditorControl);
            automatedActionEditorControl.Visible = false;
            automatedActionEditorControl.Dock = DockStyle.Fill;

            // The handler receives the category being left, while mainCatsCtrl.SelectedCategory
            // already holds the newly selected one.
            this.mainCatsCtrl.Initialize(MainCatSelectorType.ProjectTemplateManagement);

            this.mainCatsCtrl.CategoryChanged += new MainCatSelectorControl.CategoryChangedHandler(mainCatsCtrl_CategoryChanged);

            colorScheme = new MainTabColorScheme();
            gpCategories.BackStartColor = colorScheme.ContentLightBgTop;
            gpCategories.BackEndColor = colorScheme.ContentLightBgBottom;

            this.pbShowAllProperties.CustomImageHandling = true;
        }

        /// <summary>
        /// Also forwards the form to the automated-action editor.
        /// </summary>
        public void SetContainerForm(Form containerForm)
        {
            this.containerForm = containerForm;
            automatedActionEditorControl.SetContainerForm(containerForm);
        }

        /// <summary>
        /// Binds every sub-editor to the given server and data. It must run before HasChanges,
        /// LanguagesChanged or the pre-save check, since those dereference data and originalData.
        /// </summary>
        public void Initialize(string serverUrl, ProjectTemplateResourceInfo resourceInfo, ProjectTemplateData data)
        {
            this.serverUrl = serverUrl;
            this.data = data;

            // The snapshot is taken before any sub-editor sees the data, so it reflects the state
            // on entry.
            this.originalData = data.Clone();

            this.nameLangEditorControl.Initialize(serverUrl, resourceInfo, data);
            this.onlineProjectSettingsEditorControl.Initialize(serverUrl, data.OnlineProjectSettings);
            this.tmEditorControl.Initialize(serverUrl, data);
            this.tbEditorControl.Initialize(serverUrl, data, resourceInfo.Name);
            this.liveDocEditorControl.Initialize(serverUrl, data, resourceInfo.Name);
            // Online Muses need three things: a URL other than the local-computer one, a valid
            // active session for it, and a server at or above the OnlineMuse minimum version. If
            // any of the three fails, the flag stays false.
            this.isOnlineMuseSupported =
                (!Defines.IsMyComputerUrl(serverUrl)) &&
                ClientSessionManager.Instance.HasValidActiveSession(serverUrl) &&
                ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.OnlineMuse, serverUrl);
            this.museEditorControl.Initialize(serverUrl, data, resourceInfo.Name, isOnlineMuseSupported);
            this.projectSettingsControl.Initialize(serverUrl, data.ProjectLightResorces, data.ContentSourceSettings, data.ProjectLanguages);
            this.userEditorControl.Initialize(serverUrl, data);
            automatedActionEditorControl.Initialize(serverUrl, data, resourceInfo.Name);

            // Passing Overview as the previous category skips the MT-settings and People checks.
            // The handler then hides the overview panel and shows whichever category the selector
            // has selected, setting the title.
            mainCatsCtrl_CategoryChanged(MainCatSelectorCategories.Overview);

            // Always starts in the reduced view. UpdateShowAllPropertiesState then picks Local or
            // Online mode from serverUrl.
            this.ShowAllProperties = false;
            UpdateShowAllPropertiesState();
        }

        /// <summary>
        /// Releases the sub-editors listed here, disposes the category selector and then forces a
        /// garbage collection.
        /// </summary>
        public void UnInit()
        {
            this.onlineProjectSettingsEditorControl.UnInit();
            this.tmEditorControl.UnInit();
            this.tbEditorControl.UnInit();
            this.liveDocEditorControl.UnInit();
            this.museEditorControl.UnInit();
            this.projectSettingsControl.UnInit();
            this.userEditorControl.UnInit();
            this.mainCatsCtrl.Dispose();

            GC.Collect();
        }

        /// <summary>
        /// Refreshes the minimum required versions on every read before returning the live
        /// instance. It returns null if Initialize has not run.
        /// </summary>
        public ProjectTemplateData Data
        {
            get
            {
                data?.SetMinRequiredVersions();
                return data;
            }
        }

        /// <summary>
        /// Compares against the snapshot from Initialize. Calling it before Initialize throws a
        /// NullReferenceException because data is null.
        /// </summary>
        public bool HasChanges()
        {
            return data.HasChanges(originalData);
        }

        /// <summary>
        /// Compares only ProjectLanguages with the snapshot.
        /// </summary>
        public bool LanguagesChanged()
        {
            return data.ProjectLanguages.HasChanges(originalData.ProjectLanguages);
        }

        /// <summary>
        /// Runs the pre-save checks in order, and any of them can stop the save. They cover pending
        /// custom-executable edits, the total size of embedded custom code, language changes that
        /// affect people assignments, and target-language placeholders in the TM and Muse naming
        /// rules. It returns true only if every prompt shown was accepted, and it can modify data
        /// by resetting the people matrix.
        /// </summary>
        public bool CheckLanguagesAssignmentsAndCustomExecutables()
        {
            // OK continues with the next check, while Cancel aborts the whole check.
            if (automatedActionEditorControl.HasPendingChanges())
            {
                string caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.CustomExecutablePendingChanges.Caption");
                string message = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.CustomExecutablePendingChanges.Message");
                if (MessageBox.Show(this.ParentForm, message, caption,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    return false;
                }
            }

            // Sums the UTF-8 byte count of every embedded Base64 file, from both the custom-code
            // actions and the separate custom-code settings dictionary. Base64 text is ASCII, so
            // each count equals the string's length.
            int totalbytesSize = 0;
            foreach (KeyValuePair<int, List<AutomatedActionInfo>> kvp in data.AutomatedActions.Actions)
            {
                // Only ExecuteCustomCode actions are inspected for embedded file content; other
                // action types are skipped.
                foreach (AutomatedActionInfo customExecAction in kvp.Value.Where(a => a.Type == AutomatedActionTypes.ExecuteCustomCode))
                {
                    MidProjectExecuteCustomCodeSettings settings = customExecAction.Settings as MidProjectExecuteCustomCodeSettings;
                    // Null or empty content adds nothing to the total.
                    if (!string.IsNullOrEmpty(settings.CustomCodeExecutionSettings.Base64EncodedFileContent))
                    {
                        totalbytesSize += Encoding.UTF8.GetByteCount(settings.CustomCodeExecutionSettings.Base64EncodedFileContent);
                    }
                }
            }

            // Second source of embedded files, also keyed by int, counted into the same total as
            // the actions.
            foreach (KeyValuePair<int, List<CustomCodeExecutionSettings>> kvp in data.AutomatedActions.CustomCodeExecutionSettings)
            {
                foreach (CustomCodeExecutionSettings settings in kvp.Value)
                {
                    if (!string.IsNullOrEmpty(settings.Base64EncodedFileContent))
                    {
                        totalbytesSize += Encoding.UTF8.GetByteCount(settings.Base64EncodedFileContent);
                    }
                }
            }

            // 20MB
            if (totalbytesSize > 20 * 1024 * 1024)
            {
                // The limit is 20 × 1024 × 1024 = 20,971,520 bytes. For example, two 12 MB Base64
                // payloads total 25,165,824 bytes and trigger the prompt. Yes continues despite
                // the size, while No aborts.
                string caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.TooLargeCustomExecutables.Caption");
                string message = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.TooLargeCustomExecutables.Message");
                if (MessageBox.Show(this.ParentForm, message, caption,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
            }

            // The language-change prompt is considered only when project users or auto-assign
            // entries exist; with neither, language edits pass without a question.
            if (data.Users.ProjectUsers.Count > 0 || data.Users.AutoAssignInfo.Count > 0)
            {

                if (WasSourceOrTargetLanguageUpdated(out string caption, out string message))
                {
                    // Yes clears the people matrix and continues, No keeps the existing
                    // assignments and continues, and Cancel aborts.
                    DialogResult choice = MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (choice == DialogResult.Cancel)
                        return false;

                    if (choice == DialogResult.Yes)
                    {
                        data.ResetPeopleMatrix();
                    }
                }
            }

            // The naming-rule checks run only with two or more target languages.
            if (data.ProjectLanguages.TargetLanguages.Count > 1)
            {
                // A non-empty working or master TM rule that contains neither the ISO2 nor the
                // ISO3 target-language placeholder triggers the prompt, and an empty rule is
                // skipped. Both rules are tested in one condition, so at most one TM prompt is
                // shown.
                if ((!string.IsNullOrEmpty(data.ProjectTMs.WorkingTMNamingRule) &&
                    (!data.ProjectTMs.WorkingTMNamingRule.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TMTrgLangIso2))) &&
                      !data.ProjectTMs.WorkingTMNamingRule.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TMTrgLangIso3))) ||
                    (!string.IsNullOrEmpty(data.ProjectTMs.MasterTMNamingRule) &&
                        (!data.ProjectTMs.MasterTMNamingRule.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TMTrgLangIso2))) &&
                      !data.ProjectTMs.MasterTMNamingRule.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TMTrgLangIso3))))
                {
                    string caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.NotAmbiguousTMNamingRule.Caption");
                    string message = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.NotAmbiguousTMNamingRule.Message");
                    DialogResult choice = MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (choice == DialogResult.No)
                        return false;
                }

                // Applies the same placeholder test to the Muse naming rule, with its own prompt.
                // A No on either prompt aborts.
                if (!string.IsNullOrEmpty(data.ProjectMuses.NamingRule) &&
                    (!data.ProjectMuses.NamingRule.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.MuseTrgLangIso2))) &&
                    (!data.ProjectMuses.NamingRule.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.MuseTrgLangIso3))))
                {
                    string caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.NotAmbiguousMuseNamingRule.Caption");
                    string message = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.NotAmbiguousMuseNamingRule.Message");
                    DialogResult choice = MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (choice == DialogResult.No)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the same validation the category handler uses when leaving People.
        /// </summary>
        public bool ValidateIcrAutoAssign()
        {
            return userEditorControl.ValidateIcrAutoAssign();
        }

        /// <summary>
        /// Decides which language-change warning applies and returns its localized caption and
        /// message. Both outputs are empty strings when it returns false. A language edit counts
        /// only if its timestamp compares greater than the last change to project users.
        /// </summary>
        private bool WasSourceOrTargetLanguageUpdated(out string caption, out string message)
        {
            caption = "";
            message = "";

            // The combined case is tested first, so a source change together with a lost target
            // produces the single combined message rather than the source-only one.
            if (nameLangEditorControl.SourceLanguageLastChanged > userEditorControl.ProjectUsersLastChanged
                && nameLangEditorControl.TargetLanguagesLastChanged > userEditorControl.ProjectUsersLastChanged)
            {
                // A null source language and an empty one are treated as equal.
                if ((nameLangEditorControl.OriginalSourceLanguage ?? string.Empty) != (data.ProjectLanguages.SourceLanguage ?? string.Empty))
                {
                    // The test is true only when some original target language is now missing;
                    // adding targets alone doesn't count. For example, with original targets {de,
                    // fr}, a new set {de, it} matches because fr is gone, while {de, fr, it} does
                    // not.
                    if (!nameLangEditorControl.OriginalTargetLanguages.All(data.ProjectLanguages.TargetLanguages.Contains))
                    {
                        caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.SourceAndTargetLanguageChanged.Caption");
                        message = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.SourceAndTargetLanguageChanged.Message");
                        return true;
                    }
                }
            }

            // Reached when the combined case didn't match, for example when the source changed but
            // all original targets remain, or when the targets were edited before the last user
            // change.
            if (nameLangEditorControl.SourceLanguageLastChanged > userEditorControl.ProjectUsersLastChanged)
            {
                if ((nameLangEditorControl.OriginalSourceLanguage ?? string.Empty) != (data.ProjectLanguages.SourceLanguage ?? string.Empty))
                {
                    caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.SourceLanguageChanged.Caption");
                    message = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.SourceLanguageChanged.Message");
                    return true;
                }
            }

            // Target-only case, using the same missing-target test as above.
            if (nameLangEditorControl.TargetLanguagesLastChanged > userEditorControl.ProjectUsersLastChanged)
            {
                if (!nameLangEditorControl.OriginalTargetLanguages.All(data.ProjectLanguages.TargetLanguages.Contains))
                {
                    caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.TargetLanguageChanged.Caption");
                    message = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.TargetLanguageChanged.Message");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Opens the help page for the selected category. The automated-actions editor supplies its
        /// own help.
        /// </summary>
        public void ShowHelp()
        {
            if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.AutomatedActions)
            {
                automatedActionEditorControl.ShowHelp();
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.ReferenceDocuments)
            {
                HelpHelper.ShowHelp("Edit-template-LiveDocs.html");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.Muses)
            {
                HelpHelper.ShowHelp("Edit-template-Muses.html");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.OnlineProjectSettings)
            {
                HelpHelper.ShowHelp("Edit-template-Online-project-settings.html");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.People)
            {
                HelpHelper.ShowHelp("Edit-template-People.html");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.Settings)
            {
                HelpHelper.ShowHelp("Edit-template-Settings.html");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.TermBases)
            {
                HelpHelper.ShowHelp("Edit-template-Term-bases.html");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.TranslationMemories)
            {
                HelpHelper.ShowHelp("Edit-template-Translation-memories.html");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.Overview)
            {
                HelpHelper.ShowHelp("Edit-project-template.html");
            }
            else
            {
                // Categories without a mapping are logged and fall back to the overview help page.
                Log.WriteError($"In {nameof(ProjectTemplateResourceEditorControl)}.{nameof(ShowHelp)} hit default else clause with category {mainCatsCtrl.SelectedCategory}");
                HelpHelper.ShowHelp("Edit-project-template.html");
            }
        }

        /// <summary>
        /// Leaving Settings is refused when the MT sub-page is open and its language check fails,
        /// and leaving People is refused when ICR auto-assign validation fails. In both cases the
        /// handler selects the old category again and returns before anything is hidden, so the old
        /// panel stays visible.
        /// </summary>
        void mainCatsCtrl_CategoryChanged(MainCatSelectorCategories previousCategory)
        {
            // The MT check runs only if the MT settings sub-page was the one open in Settings.
            if (previousCategory == MainCatSelectorCategories.Settings && projectSettingsControl.SelectedCategoryId == "MTSettings")
            {
                if (!((ProjectTemplateEditForm)containerForm).CheckSupportedMTLanguages())
                {
                    mainCatsCtrl.SelectedCategory = MainCatSelectorCategories.Settings;
                    return;
                }
                else
                {
                    // A passed check counts as confirmation, so HasUnconfirmedMTSettingsChanges
                    // reports false afterwards.
                    this.projectSettingsControl.HasUnconfirmedMTSettingsChanges = false;
                }
            }

            // Hides only the panel for the category being left. When Initialize passes Overview,
            // this hides a panel that is already hidden.
            if (previousCategory == MainCatSelectorCategories.Overview)
                this.nameLangEditorControl.Visible = false;
            else if (previousCategory == MainCatSelectorCategories.OnlineProjectSettings)
                this.onlineProjectSettingsEditorControl.Visible = false;
            else if (previousCategory == MainCatSelectorCategories.ReferenceDocuments)
                this.liveDocEditorControl.Visible = false;
            else if (previousCategory == MainCatSelectorCategories.TranslationMemories)
                this.tmEditorControl.Visible = false;
            else if (previousCategory == MainCatSelectorCategories.TermBases)
                this.tbEditorControl.Visible = false;
            else if (previousCategory == MainCatSelectorCategories.Muses)
                this.museEditorControl.Visible = false;
            else if (previousCategory == MainCatSelectorCategories.Settings)
                this.projectSettingsControl.Visible = false;
            else if (previousCategory == MainCatSelectorCategories.People)
            {
                // Validation runs before hiding, so a failure leaves the People panel visible and
                // reselected.
                if (!userEditorControl.ValidateIcrAutoAssign())
                {
                    mainCatsCtrl.SelectedCategory = MainCatSelectorCategories.People;
                    return;
                }
                this.userEditorControl.Visible = false;
            }
            else if (previousCategory == MainCatSelectorCategories.AutomatedActions)
                automatedActionEditorControl.Visible = false;

            // Actualize runs before the panel is made visible, so the panel shows refreshed
            // content. Each branch also sets the matching localized page title.
            if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.Overview)
            {
                this.nameLangEditorControl.Actualize();
                this.nameLangEditorControl.Visible = true;
                this.lblTabPageTitle.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.PageTitle.NameAndLang");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.OnlineProjectSettings)
            {
                this.onlineProjectSettingsEditorControl.Actualize();
                this.onlineProjectSettingsEditorControl.Visible = true;
                this.lblTabPageTitle.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.PageTitle.OnlineProjectSettings");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.ReferenceDocuments)
            {
                this.liveDocEditorControl.Actualize();
                this.liveDocEditorControl.Visible = true;
                this.lblTabPageTitle.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.PageTitle.LiveDocs");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.TranslationMemories)
            {
                this.tmEditorControl.Actualize();
                this.tmEditorControl.Visible = true;
                this.lblTabPageTitle.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.PageTitle.TM");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.TermBases)
            {
                this.tbEditorControl.Actualize();
                this.tbEditorControl.Visible = true;
                this.lblTabPageTitle.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.PageTitle.TB");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.Muses)
            {
                this.museEditorControl.Actualize();
                this.museEditorControl.Visible = true;
                this.lblTabPageTitle.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.PageTitle.Muse");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.Settings)
            {
                this.projectSettingsControl.Actualize();
                this.projectSettingsControl.Visible = true;
                this.lblTabPageTitle.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.PageTitle.Settings");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.People)
            {
                this.userEditorControl.Actualize();
                this.userEditorControl.Visible = true;
                this.lblTabPageTitle.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.PageTitle.People");
            }
            else if (mainCatsCtrl.SelectedCategory == MainCatSelectorCategories.AutomatedActions)
            {
                automatedActionEditorControl.Actualize();
                automatedActionEditorControl.Visible = true;
                lblTabPageTitle.Text = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditor.PageTitle.AutomatedActions");
            }
        }

        private void pbShowAllProperties_Click(object sender, EventArgs e)
        {
            // Flips between the reduced and the full view.
            ShowAllProperties = !ShowAllProperties;
            UpdateShowAllPropertiesState();
        }

        /// <summary>
        /// In the full view, the four view-aware editors get Both and any hidden category is shown
        /// again. In the reduced view, local templates (empty serverUrl) hide OnlineProjectSettings
        /// and use Local, while server templates hide Muses when online Muses are unsupported and
        /// use Online. The tooltip describes what the next click will do.
        /// </summary>
        private void UpdateShowAllPropertiesState()
        {
            if (ShowAllProperties)
            {
                // Image 0 marks the full view and image 1 marks the reduced one.
                this.pbShowAllProperties.Image = ilShowAllProperties.Images[0];
                nameLangEditorControl.UpdateViewMode(ProjectTemplateViewModes.Both);
                this.projectSettingsControl.UpdateViewMode(ProjectTemplateViewModes.Both);
                this.automatedActionEditorControl.UpdateViewMode(ProjectTemplateViewModes.Both);
                this.userEditorControl.UpdateViewMode(ProjectTemplateViewModes.Both);
                if (string.IsNullOrEmpty(serverUrl))
                {
                    this.mainCatsCtrl.ShowCategory(MainCatSelectorCategories.OnlineProjectSettings);
                    this.toolTip.SetToolTip(this.pbShowAllProperties, RentaZoResourceManager.Instance.GetString("ProjectTemplateResourceEditorControl.ShowHideProperties.HideOnlineProperties"));
                }
                else
                {
                    if (!isOnlineMuseSupported)
                    {
                        this.mainCatsCtrl.ShowCategory(MainCatSelectorCategories.Muses);
                    }
                    this.toolTip.SetToolTip(this.pbShowAllProperties, RentaZoResourceManager.Instance.GetString("ProjectTemplateResourceEditorControl.ShowHideProperties.HideLocalProperties"));
                }
            }
            else
            {
                this.pbShowAllProperties.Image = ilShowAllProperties.Images[1];
                if (string.IsNullOrEmpty(serverUrl))
                {
                    this.mainCatsCtrl.HideCategory(MainCatSelectorCategories.OnlineProjectSettings);
                    nameLangEditorControl.UpdateViewMode(ProjectTemplateViewModes.Local);
                    this.projectSettingsControl.UpdateViewMode(ProjectTemplateViewModes.Local);
                    this.automatedActionEditorControl.UpdateViewMode(ProjectTemplateViewModes.Local);
                    this.userEditorControl.UpdateViewMode(ProjectTemplateViewModes.Local);
                    this.toolTip.SetToolTip(this.pbShowAllProperties, RentaZoResourceManager.Instance.GetString("ProjectTemplateResourceEditorControl.ShowHideProperties.ShowOnlineProperties"));
                }
                else
                {
                    if (!isOnlineMuseSupported)
                    {
                        this.mainCatsCtrl.HideCategory(MainCatSelectorCategories.Muses);
                    }
                    nameLangEditorControl.UpdateViewMode(ProjectTemplateViewModes.Online);
                    this.projectSettingsControl.UpdateViewMode(ProjectTemplateViewModes.Online);
                    this.automatedActionEditorControl.UpdateViewMode(ProjectTemplateViewModes.Online);
                    this.userEditorControl.UpdateViewMode(ProjectTemplateViewModes.Online);
                    this.toolTip.SetToolTip(this.pbShowAllProperties, RentaZoResourceManager.Instance.GetString("ProjectTemplateResourceEditorControl.ShowHideProperties.ShowLocalProperties"));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the category handler before the designer components and the base control
            // are disposed.
            mainCatsCtrl.CategoryChanged -= mainCatsCtrl_CategoryChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectTemplateResourceEditorControl));
            this.ilShowAllProperties = new System.Windows.Forms.ImageList(this.components);
            this.pbShowAllProperties = new RentaZo.Controls.CommonControls.DPIAwarePictureBox();
            this.gpCategories = new RentaZo.Controls.GradientPanel();
            this.mainCatsCtrl = new RentaZo.Controls.WPF.CategorySelector.MainCatSelectorControl();
            this.pnlCatMain = new System.Windows.Forms.Panel();
            this.pnlCatTop = new System.Windows.Forms.Panel();
            this.lblTabPageTitle = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.tlpCategories = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pbShowAllProperties)).BeginInit();
            this.gpCategories.SuspendLayout();
            this.pnlCatTop.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.tlpCategories.SuspendLayout();
            this.SuspendLayout();
            // 
            // ilShowAllProperties
            // 
            this.ilShowAllProperties.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilShowAllProperties.ImageStream")));
            this.ilShowAllProperties.TransparentColor = System.Drawing.Color.Transparent;
            this.ilShowAllProperties.Images.SetKeyName(0, "resfilter_base.png");
            this.ilShowAllProperties.Images.SetKeyName(1, "resfilter_closed.png");
            // 
            // pbShowAllProperties
            // 
            this.pbShowAllProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbShowAllProperties.BackColor = System.Drawing.Color.Transparent;
            this.pbShowAllProperties.CenterImage = false;
            this.pbShowAllProperties.CustomImageHandling = true;
            this.pbShowAllProperties.Location = new System.Drawing.Point(663, 3);
            this.pbShowAllProperties.Name = "pbShowAllProperties";
            this.pbShowAllProperties.Size = new System.Drawing.Size(20, 20);
            this.pbShowAllProperties.TabIndex = 11;
            this.pbShowAllProperties.TabStop = false;
            this.pbShowAllProperties.Click += new System.EventHandler(this.pbShowAllProperties_Click);
            // 
            // gpCategories
            // 
            this.gpCategories.BackEndColor = System.Drawing.SystemColors.Control;
            this.gpCategories.BackStartColor = System.Drawing.SystemColors.Control;
            this.gpCategories.Controls.Add(this.mainCatsCtrl);
            this.gpCategories.Dock = System.Windows.Forms.DockStyle.Left;
            this.gpCategories.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.Vertical;
            this.gpCategories.GradientOrientation = System.Windows.Forms.Orientation.Vertical;
            this.gpCategories.Location = new System.Drawing.Point(3, 3);
            this.gpCategories.Name = "gpCategories";
            this.gpCategories.Size = new System.Drawing.Size(198, 564);
            this.gpCategories.TabIndex = 0;
            // 
            // mainCatsCtrl
            // 
            this.mainCatsCtrl.BackColor = System.Drawing.Color.Transparent;
            this.mainCatsCtrl.Dock = System.Windows.Forms.DockStyle.Left;
            this.mainCatsCtrl.Location = new System.Drawing.Point(0, 0);
            this.mainCatsCtrl.MaximumSize = new System.Drawing.Size(198, 0);
            this.mainCatsCtrl.MinimumSize = new System.Drawing.Size(198, 0);
            this.mainCatsCtrl.Name = "mainCatsCtrl";
            this.mainCatsCtrl.Size = new System.Drawing.Size(198, 564);
            this.mainCatsCtrl.TabIndex = 0;
            // 
            // pnlCatMain
            // 
            this.pnlCatMain.BackColor = System.Drawing.Color.Transparent;
            this.tlpCategories.SetColumnSpan(this.pnlCatMain, 2);
            this.pnlCatMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCatMain.Location = new System.Drawing.Point(3, 49);
            this.pnlCatMain.Name = "pnlCatMain";
            this.pnlCatMain.Size = new System.Drawing.Size(680, 518);
            this.pnlCatMain.TabIndex = 8;
            // 
            // pnlCatTop
            // 
            this.pnlCatTop.BackColor = System.Drawing.Color.Transparent;
            this.pnlCatTop.Controls.Add(this.lblTabPageTitle);
            this.pnlCatTop.Location = new System.Drawing.Point(3, 3);
            this.pnlCatTop.Name = "pnlCatTop";
            this.pnlCatTop.Size = new System.Drawing.Size(640, 40);
            this.pnlCatTop.TabIndex = 7;
            // 
            // lblTabPageTitle
            // 
            this.lblTabPageTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTabPageTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTabPageTitle.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblTabPageTitle.Location = new System.Drawing.Point(0, 0);
            this.lblTabPageTitle.Name = "lblTabPageTitle";
            this.lblTabPageTitle.Size = new System.Drawing.Size(640, 40);
            this.lblTabPageTitle.TabIndex = 3;
            this.lblTabPageTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.gpCategories, 0, 0);
            this.tlpMain.Controls.Add(this.tlpCategories, 1, 0);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 1;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Size = new System.Drawing.Size(890, 570);
            this.tlpMain.TabIndex = 12;
            // 
            // tlpCategories
            // 
            this.tlpCategories.ColumnCount = 2;
            this.tlpCategories.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpCategories.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpCategories.Controls.Add(this.pnlCatMain, 0, 1);
            this.tlpCategories.Controls.Add(this.pnlCatTop, 0, 0);
            this.tlpCategories.Controls.Add(this.pbShowAllProperties, 1, 0);
            this.tlpCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpCategories.Location = new System.Drawing.Point(204, 0);
            this.tlpCategories.Margin = new System.Windows.Forms.Padding(0);
            this.tlpCategories.Name = "tlpCategories";
            this.tlpCategories.RowCount = 2;
            this.tlpCategories.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpCategories.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpCategories.Size = new System.Drawing.Size(686, 570);
            this.tlpCategories.TabIndex = 1;
            // 
            // ProjectTemplateResourceEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpMain);
            this.MinimumSize = new System.Drawing.Size(890, 570);
            this.Name = "ProjectTemplateResourceEditorControl";
            this.Size = new System.Drawing.Size(890, 570);
            ((System.ComponentModel.ISupportInitialize)(this.pbShowAllProperties)).EndInit();
            this.gpCategories.ResumeLayout(false);
            this.pnlCatTop.ResumeLayout(false);
            this.tlpMain.ResumeLayout(false);
            this.tlpCategories.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
