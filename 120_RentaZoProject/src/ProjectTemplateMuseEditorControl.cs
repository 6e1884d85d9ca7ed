/*
 * Edits the Muse settings of a project template: a naming rule, which metadata fields Muses are
 * matched on, and a hand-picked list of Muses. Initialize only stores the server URL, template,
 * template name and online flag, so it must run before Actualize. The first Actualize fills the
 * controls from the template and builds the WPF selector; later calls only reload the selector
 * content and placeholder values. The checkbox, naming-rule and selector handlers write straight
 * back into projectTemplate.ProjectMuses. The muses dictionary, rebuilt by getMuseSelectorContent,
 * supplies the entries that onSelectionChanged adds to the template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx.Heavy.Manager;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Muse;
using RentaZo.Muse.Common;
using RentaZo.Muse.Lifecycle;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
    public partial class ProjectTemplateMuseEditorControl : UserControl
    {
        /// <summary>
        /// Set at the end of the first Actualize, so every later call takes the refresh branch
        /// instead of rebuilding the controls.
        /// </summary>
        bool initialized = false;
        /// <summary>
        /// True while the first Actualize copies template values into the controls. Setting
        /// cbMusesProject.Checked raises CheckedChanged while the other boxes are still unchecked,
        /// and without this guard MetaMatchType would be reset to Project alone before Client,
        /// Subject and Domain were read.
        /// </summary>
        private bool initializing = false;
        /// <summary>
        /// Created only when the server is the local computer or online Muses are supported;
        /// otherwise it stays null.
        /// </summary>
        private ResourceSelectorControl museSelectorControl;

        private string serverUrl;
        private ProjectTemplateData projectTemplate;
        /// <summary>
        /// Keyed by Muse Guid and holding both the template's own entries and candidate Muses.
        /// onSelectionChanged looks selected ids up here, so it must hold the current selector
        /// content.
        /// </summary>
        private readonly Dictionary<Guid, TemplateMuseResourceInfo> muses = new Dictionary<Guid, TemplateMuseResourceInfo>();

        private string templateName;

        private bool isOnlineMuseSupported;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectTemplateMuseEditorControl" /> class.
        /// </summary>
        public ProjectTemplateMuseEditorControl()
        {
            this.InitializeComponent();

            // In the designer there is no localization to apply, so the constructor stops after
            // building the controls.
            if (DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Initializes the specified server URL.
        /// </summary>
        /// <param name="prTemplate">The project template.</param>
        /// <param name="serverUrl">The server URL.</param>
        /// <param name="templatename">Name of the template.</param>
        /// <param name="isOnlineMuseSupported">If set to <c>true</c> online muses are supported.</param>
        public void Initialize(string serverUrl, ProjectTemplateData prTemplate, string templatename, bool isOnlineMuseSupported)
        {
            // Only stores values; no control is touched until Actualize, which reads
            // projectTemplate and would fail if this had not been called.
            this.serverUrl = serverUrl;
            this.projectTemplate = prTemplate;
            this.templateName = templatename;
            this.isOnlineMuseSupported = isOnlineMuseSupported;
        }

        public void Actualize()
        {
            // The resolver holds values taken from the template's metadata and name. The first
            // pass hands it to the placeholder descriptors, and a refresh pushes its entries into
            // the naming-rule control.
            var namingPh = new PlaceholderResolver(projectTemplate.ProjectLanguages.SourceLanguage, null, true);
            
            namingPh[ProjectTemplatePlaceholderType.Project] = projectTemplate.GenericProjectMeta.ProjectId;
            namingPh[ProjectTemplatePlaceholderType.Client] = projectTemplate.GenericProjectMeta.Client;
            namingPh[ProjectTemplatePlaceholderType.Domain] = projectTemplate.GenericProjectMeta.Domain;
            namingPh[ProjectTemplatePlaceholderType.Subject] = projectTemplate.GenericProjectMeta.Subject;
            namingPh[ProjectTemplatePlaceholderType.Template] = templateName;

            if (initialized)
            {
                // This is the same condition under which the selector was created, so
                // museSelectorControl is not null inside this block.
                if (Defines.IsMyComputerUrl(serverUrl) || isOnlineMuseSupported)
                {
                    this.museSelectorControl.UpdateContent(getMuseSelectorContent());

                    foreach (var item in namingPh)
                    {
                        // Each key is turned into its enum name, which the naming-rule control
                        // uses to identify the placeholder.
                        phcMusesNamingRule.UpdatePlaceholderValue(item.Key.ToString(), item.Value);
                    }
                }
            }
            else
            {
                initializing = true;

                phcMusesNamingRule.Initialize(projectTemplate.ProjectMuses.NamingRule, ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(
                       new List<ProjectTemplatePlaceholderType>() {
                        ProjectTemplatePlaceholderType.Project,
                        ProjectTemplatePlaceholderType.Client,
                        ProjectTemplatePlaceholderType.Domain,
                        ProjectTemplatePlaceholderType.Subject,
                        ProjectTemplatePlaceholderType.Template,
                        ProjectTemplatePlaceholderType.CurrentDate,
                        ProjectTemplatePlaceholderType.CurrentDateAndTime,
                        ProjectTemplatePlaceholderType.Time,
                        ProjectTemplatePlaceholderType.TimeZone,
                        ProjectTemplatePlaceholderType.SrcLangIso2,
                        ProjectTemplatePlaceholderType.SrcLangIso3,
                        ProjectTemplatePlaceholderType.TrgLangIso2,
                        ProjectTemplatePlaceholderType.TrgLangIso3,
                        ProjectTemplatePlaceholderType.ProjectName,
                        ProjectTemplatePlaceholderType.ProjectCreator,
                        ProjectTemplatePlaceholderType.ProjectDescription
                       }, namingPh));

                // The language placeholder values are set before the rule text is assigned.
                this.updateLangCodesInNamingRule();
                phcMusesNamingRule.Text = projectTemplate.ProjectMuses.NamingRule;

                // Each box is checked when its flag is set; for example, MetaMatchType
                // Project|Domain checks Project and Domain and leaves Client and Subject
                // unchecked.
                cbMusesProject.Checked = (projectTemplate.ProjectMuses.MetaMatchType & TemplateResourceMetaMatchType.Project) == TemplateResourceMetaMatchType.Project;
                cbMusesClient.Checked = (projectTemplate.ProjectMuses.MetaMatchType & TemplateResourceMetaMatchType.Client) == TemplateResourceMetaMatchType.Client;
                cbMusesSubject.Checked = (projectTemplate.ProjectMuses.MetaMatchType & TemplateResourceMetaMatchType.Subject) == TemplateResourceMetaMatchType.Subject;
                cbMusesDomain.Checked = (this.projectTemplate.ProjectMuses.MetaMatchType & TemplateResourceMetaMatchType.Domain) == TemplateResourceMetaMatchType.Domain;

                if (Defines.IsMyComputerUrl(serverUrl) || isOnlineMuseSupported)
                {
                    museSelectorControl = new ResourceSelectorControl(getMuseSelectorContent(), ResourceSelectorSelectionMode.ZeroOrMore);
                    museSelectorControl.SelectionChanged += onSelectionChanged;
                    ehMuses.Child = museSelectorControl;
                }
                else
                {
                    // For a remote server without online Muse support, the individual-selection
                    // header and the selector host are hidden, and no selector is created.
                    gpAddMusesIndividually.Visible = false;
                    ehMuses.Visible = false;
                }

                initialized = true;
                initializing = false;
            }
        }

        /// <summary>
        /// Detaches the selection handler and disposes the element host. ehMuses is null
        /// afterwards, and the first-time path of Actualize uses it.
        /// </summary>
        public void UnInit()
        {
            if (museSelectorControl != null)
            {
                museSelectorControl.SelectionChanged -= onSelectionChanged;
            }
            ElementHostHelper.DisposeElementHost(ehMuses);
            ehMuses = null;
        }

        /// <summary>
        /// Builds the selector's content and rebuilds muses along the way. Muses already in the
        /// template are added first and marked as selected, even if their languages no longer fit
        /// the template. Every other available Muse whose language pair fits the template is then
        /// added unselected. The result is grouped by target language.
        /// </summary>
        private ResourceSelectorContentInfo getMuseSelectorContent()
        {
            muses.Clear();
            var langResources = new Dictionary<string, List<ResourceSelectorResourceInfo>>();
            Dictionary<string, List<Guid>> selectedMusesByLang = new Dictionary<string, List<Guid>>();

            Dictionary<Guid, MuseInfo> allMuses = null;

            if (Defines.IsMyComputerUrl(serverUrl))
            {
                // Local Muses come from MuseManager; for a server, only published Muses are
                // listed.
                allMuses = MuseManager.Instance.GetInfoList(null).ToDictionary(m => m.Guid, m => m);
            }
            else
            {
                var serverMuses = MuseFunctions.ListRemoteMuses(serverUrl, new MuseListFilter() { IsPublished = true, LazyLanguageCheck = true });
                allMuses = serverMuses.ToDictionary(tm => tm.Guid, tm => tm);
            }

            // Template entries get their display name refreshed when the Muse is still listed. A
            // template that lists the same ResourceId twice makes the Add below throw, since
            // Dictionary.Add rejects duplicate keys.
            foreach (var tm in projectTemplate.ProjectMuses.Resources)
            {
                if (allMuses.ContainsKey(tm.ResourceId))
                {
                    tm.ResourceName = allMuses[tm.ResourceId].Name;
                }

                muses.Add(tm.ResourceId, tm);

                if (langResources.ContainsKey(tm.TargetLanguage))
                    langResources[tm.TargetLanguage].Add(new ResourceSelectorResourceInfo(tm.ResourceId, tm.ResourceName, null, false));
                else
                    langResources[tm.TargetLanguage] = new List<ResourceSelectorResourceInfo>() { new ResourceSelectorResourceInfo(tm.ResourceId, tm.ResourceName, null, false) };

                if (selectedMusesByLang.ContainsKey(tm.TargetLanguage))
                    selectedMusesByLang[tm.TargetLanguage].Add(tm.ResourceId);
                else
                    selectedMusesByLang[tm.TargetLanguage] = new List<Guid>() { tm.ResourceId };
            }

            foreach (var museInfo in allMuses.Values)
            {
                // A Muse is skipped only when a source language is set and its main code differs;
                // an empty source language accepts every Muse.
                if (!string.IsNullOrEmpty(projectTemplate.ProjectLanguages.SourceLanguage) && !mainLanguagesAreTheSame(projectTemplate.ProjectLanguages.SourceLanguage, museInfo.LangCodePair.SourceLangCode))
                    continue;

                // With no target languages every Muse passes; otherwise a Muse passes if it
                // matches any one of the targets.
                if (projectTemplate.ProjectLanguages.TargetLanguages.Count > 0 && !projectTemplate.ProjectLanguages.TargetLanguages.Any(l => mainLanguagesAreTheSame(l, museInfo.LangCodePair.TargetLangCode)))
                    continue;

                // Muses already taken from the template are skipped so they are not listed twice.
                if (!muses.ContainsKey(museInfo.Guid))
                {
                    muses.Add(museInfo.Guid, new TemplateMuseResourceInfo()
                    {
                        ResourceId = museInfo.Guid,
                        ResourceName = museInfo.Name,
                        SourceLanguage = museInfo.LangCodePair.SourceLangCode,
                        TargetLanguage = museInfo.LangCodePair.TargetLangCode,
                        Url = serverUrl

                    });

                    if (langResources.ContainsKey(museInfo.LangCodePair.TargetLangCode))
                    {
                        langResources[museInfo.LangCodePair.TargetLangCode].Add(new ResourceSelectorResourceInfo(museInfo.Guid, museInfo.Name, null, false));
                    }
                    else
                    {
                        langResources[museInfo.LangCodePair.TargetLangCode] = new List<ResourceSelectorResourceInfo>() { new ResourceSelectorResourceInfo(museInfo.Guid, museInfo.Name, null, false) };
                    }
                }
            }

            // Keeps only language groups that have resources, attaches each group's selected ids
            // (an empty list if none), and sorts the groups by language display name.
            var langInfos = langResources.Where(lr => lr.Value.Any()).Select(lr => new ResourceSelectorLanguageInfo(lr.Key, lr.Value, selectedMusesByLang.ContainsKey(lr.Key) ? selectedMusesByLang[lr.Key] : new List<Guid>())).OrderBy(lr => new Language(lr.LanguageCode).DisplayName).ToList();

            var info = new ResourceSelectorContentInfo(langInfos);

            return info;
        }

        /// <summary>
        /// Two codes count as the same language when LangCodeHelper reduces them to equal strings;
        /// for Chinese the helper keeps the full code.
        /// </summary>
        private bool mainLanguagesAreTheSame(string lang1, string lang2)
        {
            var main1 = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(lang1);
            var main2 = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(lang2);

            return main1 == main2;
        }

        /// <summary>
        /// Deselecting removes every template entry with that id. Selecting adds the entry object
        /// stored in muses for that id.
        /// </summary>
        private void onSelectionChanged(Guid resourceId, string lang, bool isSelected)
        {
            if (!isSelected)
            {
                projectTemplate.ProjectMuses.Resources.RemoveAll(r => r.ResourceId.Equals(resourceId));
            }
            else
            {
                projectTemplate.ProjectMuses.Resources.Add(muses[resourceId]);
            }
        }

        /// <summary>
        /// The flags are rebuilt from all four boxes each time, so the result does not depend on
        /// which box changed; for example, Project and Subject checked gives Project|Subject.
        /// </summary>
        private void cbMusesMeta_CheckedChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            projectTemplate.ProjectMuses.MetaMatchType = TemplateResourceMetaMatchType.None;

            if (cbMusesProject.Checked)
                projectTemplate.ProjectMuses.MetaMatchType |= TemplateResourceMetaMatchType.Project;
            if (cbMusesClient.Checked)
                projectTemplate.ProjectMuses.MetaMatchType |= TemplateResourceMetaMatchType.Client;
            if (cbMusesSubject.Checked)
                projectTemplate.ProjectMuses.MetaMatchType |= TemplateResourceMetaMatchType.Subject;
            if (cbMusesDomain.Checked)
                projectTemplate.ProjectMuses.MetaMatchType |= TemplateResourceMetaMatchType.Domain;
        }

        private void phcMusesNamingRule_NamingRuleChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            // The rule is saved with leading and trailing whitespace removed.
            projectTemplate.ProjectMuses.NamingRule = this.phcMusesNamingRule.NamingRule.Trim();
        }

        /// <summary>
        /// Sets the four language-code placeholders on the naming-rule control. The source code
        /// comes from Language.LangCode, with the two-letter form derived from it. Only the first
        /// target language is used, and both target values stay empty strings when the template has
        /// no targets.
        /// </summary>
        private void updateLangCodesInNamingRule()
        {
            var sourceLanguage = new Language(projectTemplate.ProjectLanguages.SourceLanguage);

            string srcLangIso3 = sourceLanguage.LangCode;
            string srcLangIso2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(srcLangIso3);

            phcMusesNamingRule.UpdatePlaceholderValue("SrcLangIso2", srcLangIso2);
            phcMusesNamingRule.UpdatePlaceholderValue("SrcLangIso3", srcLangIso3);


            var trgLangIso3 = string.Empty;
            var trgLangIso2 = string.Empty;

            if (projectTemplate.ProjectLanguages.TargetLanguages.Count > 0)
            {
                var targetLanguage = new Language(projectTemplate.ProjectLanguages.TargetLanguages.First());

                trgLangIso3 = targetLanguage.LangCode;
                trgLangIso2 = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(trgLangIso3);
            }

            phcMusesNamingRule.UpdatePlaceholderValue("TrgLangIso2", trgLangIso2);
            phcMusesNamingRule.UpdatePlaceholderValue("TrgLangIso3", trgLangIso3);
        }
    }
}
