/*
 * Lets the user pick QA settings resources per target language for a project template, writing the
 * picks straight into the template's list. Initialize captures that list and the languages, builds
 * selector content from the template's current picks plus the QA resources available locally or on
 * a server, and hosts the selector in a WPF element host. Each content build also refills a lookup
 * from a resource-and-language key to its info object, which the selection handler uses to add
 * picks. Later Initialize calls and Actualize rebuild the content; UnInit detaches the handler and
 * disposes the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
    public partial class ProjectTemplateQAEditorControl : UserControl
    {
        #region private members
        /// <summary>
        /// Set at the end of the first Initialize; after that Initialize only refreshes and ignores
        /// its arguments.
        /// </summary>
        Boolean initialized;
        private String serverUrl;
        private ResourceSelectorControl resourceSelectorControl;
        /// <summary>
        /// Keyed by getResourceId; cleared and refilled on every content build, so it matches what
        /// the selector currently shows.
        /// </summary>
        private Dictionary<String, TemplateLangDependentLightResourceInfo> resources = new Dictionary<String, TemplateLangDependentLightResourceInfo>();
        /// <summary>
        /// The caller's list, captured on the first Initialize and changed in place by
        /// onSelectionChanged.
        /// </summary>
        private List<TemplateLangDependentLightResourceInfo> projectResources;
        private TemplateProjectLanguages projectLanguages;
        #endregion

        #region constructor

        public ProjectTemplateQAEditorControl()
        {
            InitializeComponent();

            if (DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        #endregion constructor

        #region public methods
        /// <summary>
        /// Must run before Actualize, which uses the selector created here.
        /// </summary>
        public void Initialize(String serverUrl, List<TemplateLangDependentLightResourceInfo> projectResources, TemplateProjectLanguages projectLanguages)
        {
            //actualize
            if (initialized)
            {
                Actualize();
                return;
            }

            this.serverUrl = serverUrl;
            this.projectResources = projectResources;
            this.projectLanguages = projectLanguages;

            // ZeroOrMore lets a language be left with no QA resource at all.
            resourceSelectorControl = new ResourceSelectorControl(getResourceSelectorContent(), ResourceSelectorSelectionMode.ZeroOrMore);
            resourceSelectorControl.SelectionChanged += onSelectionChanged;
            ehResources.Child = resourceSelectorControl;

            showHideLanguageWarning();

            initialized = true;
        }

        public void Actualize()
        {
            resourceSelectorControl.UpdateContent(getResourceSelectorContent());
            showHideLanguageWarning();
        }

        public void UnInit()
        {
            // Call this last: the host is disposed and set to null, and the selector is no longer
            // reachable.
            if (resourceSelectorControl != null)
                resourceSelectorControl.SelectionChanged -= onSelectionChanged;

            ElementHostHelper.DisposeElementHost(ehResources);
            ehResources = null;
        }
        #endregion public methods

        #region private methods
        private void showHideLanguageWarning()
        {
            // Exactly one of the two is visible: the warning when there are no target languages,
            // the resource host otherwise.
            lblLanguageWarning.Visible = projectLanguages.TargetLanguages.Count == 0;
            ehResources.Visible = projectLanguages.TargetLanguages.Count > 0;
        }

        private ResourceSelectorContentInfo getResourceSelectorContent()
        {
            resources.Clear();

            var langRes = new Dictionary<String, List<ResourceSelectorResourceInfo>>();

            var selectedResourcesByLang = new Dictionary<String, List<Guid>>();

            // Keyed by Guid; ToDictionary throws on a repeated Guid, which the local branch of
            // getResourceInfos avoids by merging.
            var serverResources = getResourceInfos().ToDictionary(r => r.Guid, r => r);

            // we got these from the server, let's check the names
            foreach (var projectRes in projectResources)
            {
                // Server names replace stored names; a template resource the server no longer
                // lists keeps its stored name and is still shown.
                if (serverResources.ContainsKey(projectRes.ResourceId))
                    projectRes.ResourceName = serverResources[projectRes.ResourceId].Name;

                resources.Add(getResourceId(projectRes.ResourceId, projectRes.Language), projectRes);
                // Dictionary.Add throws for a language already added, so the template list is
                // expected to hold at most one entry per language. A resource on the current
                // server gets a null URL.
                langRes.Add(projectRes.Language, new List<ResourceSelectorResourceInfo>() { new ResourceSelectorResourceInfo(projectRes.ResourceId, projectRes.ResourceName, projectRes.Url == serverUrl ? null : projectRes.Url, false) });
                selectedResourcesByLang.Add(projectRes.Language, new List<Guid>() { projectRes.ResourceId });
            }

            // Offers every listed resource for every target language. With targets de and fr, a
            // template pick A for de and server resources A and default B: de offers A and B with
            // A selected, fr offers A and B with B preselected.
            foreach (var res in serverResources.Values)
            {
                foreach (var lang in projectLanguages.TargetLanguages)
                {
                    if (!resources.ContainsKey(getResourceId(res.Guid, lang)))
                    {
                        resources.Add(getResourceId(res.Guid, lang), new TemplateLangDependentLightResourceInfo
                        {
                            ResourceId = res.Guid,
                            ResourceName = res.Name,
                            Language = lang,
                            Url = res.Url != serverUrl ? res.Url : null
                        });
                        if (langRes.ContainsKey(lang))
                            langRes[lang].Add(new ResourceSelectorResourceInfo(res.Guid, res.Name, res.Url == serverUrl ? null : res.Url, false));
                        else
                            langRes.Add(lang, new List<ResourceSelectorResourceInfo>() { new ResourceSelectorResourceInfo(res.Guid, res.Name, res.Url == serverUrl ? null : res.Url, false) });
                        // A default is preselected only when the language has no pick yet, from
                        // the template or an earlier default.
                        if (res.IsDefault && !selectedResourcesByLang.ContainsKey(lang))
                            selectedResourcesByLang.Add(lang, new List<Guid>() { res.Guid });
                    }
                }
            }

            // A language kept without a project resource or a default gets an empty selection.
            // Languages are ordered by display name.
            return new ResourceSelectorContentInfo(langRes.Where(lr => lr.Value.Any()).Select(lr => new ResourceSelectorLanguageInfo(lr.Key, lr.Value,
                selectedResourcesByLang.ContainsKey(lr.Key) ? selectedResourcesByLang[lr.Key] : new List<Guid>())).OrderBy(lr => new Language(lr.LanguageCode).DisplayName).ToList());
        }

        private IEnumerable<ResourceInfo> getResourceInfos()
        {
            // Without a server URL, list local QA settings and merge in remote ones; HashSet.Add
            // returns false for a Guid already seen, so a local entry wins over a remote
            // duplicate.
            if (String.IsNullOrEmpty(serverUrl))
            {
                List<ResourceInfo> resources = ResourceManager.Instance.ListResources("QASettings", (ResourceFilterInfo)null);
                HashSet<Guid> resourcesIds = new HashSet<Guid>(resources.Select(r => r.Guid));

                // and the online server resources, too, if any
                foreach (var remoteRes in ClientResourceManager.Instance.ListRemoteResources("QASettings"))
                {
                    if (resourcesIds.Add(remoteRes.Guid))
                        resources.Add(remoteRes);
                }

                return resources;
            }
            else
            {
                // With a server URL, list only that server's resources and tag each with that
                // server's remote info.
                List<ResourceInfo> resources = RemotingObjectFactory.GetServerServerResourceManager(serverUrl).ListResources("QASettings", (ResourceFilterInfo)null, RentaZo.Common.ResFx.ListingAccessLevel.ListOnly);
                resources.ForEach(r => r.RemoteInfo = new RemoteResourceInfo(serverUrl));
                return resources;
            }
        }

        /// <summary>
        /// Deselecting removes every template entry with that id and language; selecting adds the
        /// info object built for that key, so the key must come from the latest content build.
        /// </summary>
        private void onSelectionChanged(Guid resourceId, String lang, Boolean isSelected)
        {
            if (!isSelected)
                projectResources.RemoveAll(r => r.ResourceId.Equals(resourceId) && r.Language.Equals(lang));
            else
                projectResources.Add(resources[getResourceId(resourceId, lang)]);
        }

        /// <summary>
        /// Joins the Guid and the language code with a hyphen, such as a Guid followed by "-de-DE".
        /// </summary>
        private String getResourceId(Guid resourceId, String language)
        {
            return String.Format("{0}-{1}", resourceId, language);
        }
        #endregion private methods
    }
}
