/*
 * Edits the translation memory settings of a project template: naming rules and options for
 * working and master TMs, plus reference TMs picked by metadata match or from a hosted selector.
 * Initialize must run first; it stores the server URL and template and creates the handler that
 * Actualize depends on. The first Actualize call builds the selector and fills every control, and
 * later calls only refresh selector content and placeholder values. Event handlers write user
 * changes straight into projectTemplate.ProjectTMs. The reverse-lookup, metadata and naming-rule
 * handlers ignore events while initializing is set, so filling the controls does not overwrite the
 * template.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;

using Bridarix.Utils;

using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Project.ProjectTemplate.ResourceEditor;
using RentaZo.Project.Services.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    public partial class ProjectTemplateTMEditorControl : UserControl
    {
        /// <summary>
        /// Stays true until the end of the first Actualize. While it is true, the guarded handlers
        /// return early, so assigning checkbox values or naming rules from code does not write them
        /// back or trigger a refresh.
        /// </summary>
        private bool initializing = true;

        /// <summary>
        /// Remains null until the first Actualize. Actualize checks it to choose between full setup
        /// and a refresh.
        /// </summary>
        private ResourceSelectorControl tmSelectorControl;
        private string serverUrl;
        private RentaZo.TranslationEnvironment.ProjectTemplate.ProjectTemplateData projectTemplate;

        private ProjectTemplateTMHandler projectTemplateHandler;

        #region Initialization

        public ProjectTemplateTMEditorControl()
        {
            InitializeComponent();

            // In the designer, the localizer is skipped and the designer's texts are kept.
            if (DesignHelper.IsDesigning())
            {
                return;
            }
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Must be called before Actualize, because Actualize uses the handler created here.
        /// </summary>
        public void Initialize(string serverUrl, RentaZo.TranslationEnvironment.ProjectTemplate.ProjectTemplateData projectTemplate)
        {
            this.serverUrl = serverUrl;
            this.projectTemplate = projectTemplate;

            // initializing is still true here, so this assignment does not run the CheckedChanged
            // handler. That matters because the handler would call Actualize before
            // projectTemplateHandler exists.
            cbIncludeReverseLookupTMs.Checked = projectTemplate.ProjectTMs.IncludeReverseTMs;

            this.projectTemplateHandler = new ProjectTemplateTMHandler(projectTemplate, serverUrl);
        }

        public void Actualize()
        {
            // The handler receives the current reverse-lookup choice, so toggling the checkbox
            // changes which TMs the returned content includes.
            var data = projectTemplateHandler.Actualize(cbIncludeReverseLookupTMs.Checked);
            var placeholderResolver = projectTemplateHandler.GetPlaceholderResolver();

            if (tmSelectorControl == null)
            {
                tmSelectorControl = new ResourceSelectorControl(data.ContentInfo, ResourceSelectorSelectionMode.ZeroOrMore);
                tmSelectorControl.SelectionChanged += OnSelectionChanged;
                ehTranslationMemorySelector.Child = tmSelectorControl;

                // Both naming-rule controls get the same placeholder set. After that,
                // UpdatePlaceholders and UpdateLangCodesInNamingRule change only the values.
                var placeholders = ProjectTemplateTMHandler.GetAvailablePlaceholders(placeholderResolver);
                phcWorkingTMNamingRule.Initialize(projectTemplate.ProjectTMs.WorkingTMNamingRule, placeholders);
                phcMasterTMNamingRule.Initialize(projectTemplate.ProjectTMs.MasterTMNamingRule, placeholders);

                // If the options controls raise their change events on assignment, the unguarded
                // option handlers copy these values into ProjectTMs.
                SetTMOptions(data);
                UpdateLangCodesInNamingRule();
                // The metadata handler returns early during this call, so MetaMatchType is not
                // rebuilt from the four checkboxes while they are being filled.
                SetMetaDataCheckboxValues(data);
            }
            else
            {
                // The selector is reloaded only when the handler reports changed resources.
                // Otherwise the existing selection view is kept.
                if (data.IsResourceUpdated)
                {
                    tmSelectorControl.UpdateContent(data.ContentInfo);
                }

                UpdatePlaceholders(placeholderResolver);
            }

            // From here on, the guarded handlers apply user changes to the template.
            initializing = false;
        }

        private void SetTMOptions(ProjectTemplateDataBag data)
        {
            workingTMOptions.AllowMultipleTranslations = data.TMOptions.WorkingTMAllowMultipleTranslations;
            workingTMOptions.ContextType = data.TMOptions.WorkingTMContextType;

            masterTMOptions.AllowMultipleTranslations = data.TMOptions.MasterTMAllowMultipleTranslations;
            masterTMOptions.ContextType = data.TMOptions.MasterTMContextType;
        }

        private void SetMetaDataCheckboxValues(ProjectTemplateDataBag data)
        {
            cbTMProject.Checked = data.TemplateMetaDataSettings.IsSameProject;
            cbTMClient.Checked = data.TemplateMetaDataSettings.IsTheSameClient;
            cbTMSubject.Checked = data.TemplateMetaDataSettings.IsTheSameSubject;
            cbTMDomain.Checked = data.TemplateMetaDataSettings.IsTheSameDomain;
        }

        private void UpdatePlaceholders(PlaceholderResolver placeholderResolver)
        {
            // Each resolver entry is sent to both rule controls, using its key's string form as
            // the placeholder name.
            foreach (var placeholder in placeholderResolver)
            {
                phcWorkingTMNamingRule.UpdatePlaceholderValue(placeholder.Key.ToString(), placeholder.Value);
                phcMasterTMNamingRule.UpdatePlaceholderValue(placeholder.Key.ToString(), placeholder.Value);
            }
        }

        public void UnInit()
        {
            // Detaches the handler before the host is disposed, so the selector no longer calls
            // into this control.
            if (tmSelectorControl != null)
            {
                tmSelectorControl.SelectionChanged -= OnSelectionChanged;
            }

            ElementHostHelper.DisposeElementHost(ehTranslationMemorySelector);
            ehTranslationMemorySelector = null;
        }

        /// <summary>
        /// Fills the language placeholders in both rules. The 3-letter code comes from
        /// Language.LangCode, and the 2-letter code is derived from it.
        /// </summary>
        private void UpdateLangCodesInNamingRule()
        {
            var srcLanguage = new Language(projectTemplate.ProjectLanguages.SourceLanguage);
            string srcIso3 = srcLanguage.LangCode;
            string srcIso2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(srcIso3);

            phcWorkingTMNamingRule.UpdatePlaceholderValue("SrcLangIso2", srcIso2);
            phcWorkingTMNamingRule.UpdatePlaceholderValue("SrcLangIso3", srcIso3);

            phcMasterTMNamingRule.UpdatePlaceholderValue("SrcLangIso2", srcIso2);
            phcMasterTMNamingRule.UpdatePlaceholderValue("SrcLangIso3", srcIso3);

            // Only the first target language is used. With no target languages, both target
            // placeholders are set to empty strings.
            string firstIso3 = String.Empty;
            string firstIso2 = String.Empty;
            if (projectTemplate.ProjectLanguages.TargetLanguages.Count > 0)
            {
                Language firstTrgLanguage = new Language(projectTemplate.ProjectLanguages.TargetLanguages.First());
                firstIso3 = firstTrgLanguage.LangCode;
                firstIso2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(firstIso3);
            }

            phcWorkingTMNamingRule.UpdatePlaceholderValue("TMTrgLangIso2", firstIso2);
            phcWorkingTMNamingRule.UpdatePlaceholderValue("TMTrgLangIso3", firstIso3);

            phcMasterTMNamingRule.UpdatePlaceholderValue("TMTrgLangIso2", firstIso2);
            phcMasterTMNamingRule.UpdatePlaceholderValue("TMTrgLangIso3", firstIso3);
        }

        private void OnSelectionChanged(Guid resourceId, string language, bool isSelected)
        {
            // The shared ProjectTMs object is passed along, so the handler can apply the selection
            // change to the template directly.
            var data = new TranslationMemorySelectionData
            {
                IsSelected = isSelected,
                ProjectTMs = this.projectTemplate.ProjectTMs,
                ResourceId = resourceId
            };

            projectTemplateHandler.OnSelectionChanged(data, language);
        }

        private void cbIncludeReverseLookupTMs_CheckedChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }

            // A full Actualize reloads the content, because the reverse-lookup choice changes the
            // result set.
            Actualize();
        }

        /// <summary>
        /// All four metadata checkboxes share this handler. The flags are rebuilt from scratch:
        /// reset to None, then OR in each checked box. For example, Project and Domain checked
        /// gives Project | Domain, and nothing checked leaves None.
        /// </summary>
        private void cbTMMeta_CheckedChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }

            projectTemplate.ProjectTMs.MetaMatchType = TemplateResourceMetaMatchType.None;

            if (cbTMProject.Checked) 
            { 
                projectTemplate.ProjectTMs.MetaMatchType |= TemplateResourceMetaMatchType.Project; 
            }
            if (cbTMClient.Checked) 
            { 
                projectTemplate.ProjectTMs.MetaMatchType |= TemplateResourceMetaMatchType.Client; 
            }
            if (cbTMSubject.Checked) 
            { 
                projectTemplate.ProjectTMs.MetaMatchType |= TemplateResourceMetaMatchType.Subject; 
            }
            if (cbTMDomain.Checked) 
            {
                projectTemplate.ProjectTMs.MetaMatchType |= TemplateResourceMetaMatchType.Domain;
            }
        }

        private void phcWorkingTMNamingRule_NamingRuleChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }

            // The rule is stored trimmed, so leading and trailing spaces typed by the user are
            // dropped.
            projectTemplate.ProjectTMs.WorkingTMNamingRule = phcWorkingTMNamingRule.NamingRule.Trim();
        }

        private void phcMasterTMNamingRule_NamingRuleChanged(object sender, EventArgs e)
        {
            if (initializing)
            {
                return;
            }

            projectTemplate.ProjectTMs.MasterTMNamingRule = phcMasterTMNamingRule.NamingRule.Trim();
        }

        /// <summary>
        /// Unlike the naming-rule handlers, the four option handlers have no initializing guard.
        /// Each writes its value whenever the options control raises its event.
        /// </summary>
        private void workingTMOptions_AllowMultipleTranslationsChanged(object sender, EventArgs e)
        {
            projectTemplate.ProjectTMs.WorkingTMAllowMultipleTranslations = workingTMOptions.AllowMultipleTranslations;
        }

        private void workingTMOptions_ContextChanged(object sender, EventArgs e)
        {
            projectTemplate.ProjectTMs.WorkingTMContextType = workingTMOptions.ContextType;
        }

        private void masterTMOptions_AllowMultipleTranslationsChanged(object sender, EventArgs e)
        {
            projectTemplate.ProjectTMs.MasterTMAllowMultipleTranslations = masterTMOptions.AllowMultipleTranslations;
        }

        private void masterTMOptions_ContextChanged(object sender, EventArgs e)
        {
            projectTemplate.ProjectTMs.MasterTMContextType = masterTMOptions.ContextType;
        }

        #endregion
    }
}
