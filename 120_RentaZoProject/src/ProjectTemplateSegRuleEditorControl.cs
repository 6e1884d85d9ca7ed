using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
    /// <summary>Written from its callers (no part holds it): the project settings' segmentation rules page, one rule set per project language (source and targets).</summary>
    public class ProjectTemplateSegRuleEditorControl : UserControl
    {
        private bool initialized;
        private string serverUrl;
        private ElementHost ehResources;
        private ResourceSelectorControl resourceSelectorControl;
        private Dictionary<string, TemplateLangDependentLightResourceInfo> resources = new Dictionary<string, TemplateLangDependentLightResourceInfo>();
        private List<TemplateLangDependentLightResourceInfo> projectResources;
        private TemplateProjectLanguages projectLanguages;

        public ProjectTemplateSegRuleEditorControl()
        {
            ehResources = new ElementHost { Dock = DockStyle.Fill, BackColor = System.Drawing.SystemColors.Window };
            Controls.Add(ehResources);
        }

        public void Initialize(string serverUrl, List<TemplateLangDependentLightResourceInfo> projectResources, TemplateProjectLanguages projectLanguages)
        {
            if (initialized)
            {
                Actualize();
                return;
            }

            this.serverUrl = serverUrl;
            this.projectResources = projectResources;
            this.projectLanguages = projectLanguages;

            resourceSelectorControl = new ResourceSelectorControl(getResourceSelectorContent(), ResourceSelectorSelectionMode.ExactlyOne);
            resourceSelectorControl.SelectionChanged += onSelectionChanged;
            ehResources.Child = resourceSelectorControl;

            initialized = true;
        }

        public void Actualize()
        {
            resourceSelectorControl.UpdateContent(getResourceSelectorContent());
        }

        public void UnInit()
        {
            if (resourceSelectorControl != null)
                resourceSelectorControl.SelectionChanged -= onSelectionChanged;

            ElementHostHelper.DisposeElementHost(ehResources);
            ehResources = null;
        }

        private IEnumerable<string> getProjectLanguages()
        {
            var langs = new List<string>();
            if (!string.IsNullOrEmpty(projectLanguages.SourceLanguage))
                langs.Add(projectLanguages.SourceLanguage);
            langs.AddRange(projectLanguages.TargetLanguages.Where(l => !langs.Contains(l)));
            return langs;
        }

        private ResourceSelectorContentInfo getResourceSelectorContent()
        {
            resources.Clear();

            var langRes = new Dictionary<string, List<ResourceSelectorResourceInfo>>();
            var selectedResourcesByLang = new Dictionary<string, List<Guid>>();
            var serverResources = getResourceInfos().ToDictionary(r => r.Guid, r => r);

            foreach (var projectRes in projectResources)
            {
                if (serverResources.ContainsKey(projectRes.ResourceId))
                    projectRes.ResourceName = serverResources[projectRes.ResourceId].Name;

                resources[getResourceId(projectRes.ResourceId, projectRes.Language)] = projectRes;
                if (!langRes.ContainsKey(projectRes.Language))
                    langRes.Add(projectRes.Language, new List<ResourceSelectorResourceInfo>());
                langRes[projectRes.Language].Add(new ResourceSelectorResourceInfo(projectRes.ResourceId, projectRes.ResourceName, projectRes.Url == serverUrl ? null : projectRes.Url, false));
                if (!selectedResourcesByLang.ContainsKey(projectRes.Language))
                    selectedResourcesByLang.Add(projectRes.Language, new List<Guid>());
                selectedResourcesByLang[projectRes.Language].Add(projectRes.ResourceId);
            }

            foreach (var res in serverResources.Values)
            {
                foreach (var lang in getProjectLanguages())
                {
                    if (resources.ContainsKey(getResourceId(res.Guid, lang)))
                        continue;

                    resources.Add(getResourceId(res.Guid, lang), new TemplateLangDependentLightResourceInfo
                    {
                        ResourceId = res.Guid,
                        ResourceName = res.Name,
                        Language = lang,
                        Url = res.Url != serverUrl ? res.Url : null
                    });
                    if (!langRes.ContainsKey(lang))
                        langRes.Add(lang, new List<ResourceSelectorResourceInfo>());
                    langRes[lang].Add(new ResourceSelectorResourceInfo(res.Guid, res.Name, res.Url == serverUrl ? null : res.Url, false));
                    if (res.IsDefault && !selectedResourcesByLang.ContainsKey(lang))
                        selectedResourcesByLang.Add(lang, new List<Guid>() { res.Guid });
                }
            }

            return new ResourceSelectorContentInfo(langRes.Where(lr => lr.Value.Any()).Select(lr => new ResourceSelectorLanguageInfo(lr.Key, lr.Value,
                selectedResourcesByLang.ContainsKey(lr.Key) ? selectedResourcesByLang[lr.Key] : new List<Guid>())).OrderBy(lr => new Language(lr.LanguageCode).DisplayName).ToList());
        }

        private IEnumerable<ResourceInfo> getResourceInfos()
        {
            if (string.IsNullOrEmpty(serverUrl))
            {
                List<ResourceInfo> list = ResourceManager.Instance.ListResources("SegRules", (ResourceFilterInfo)null);
                HashSet<Guid> ids = new HashSet<Guid>(list.Select(r => r.Guid));
                foreach (var remoteRes in ClientResourceManager.Instance.ListRemoteResources("SegRules"))
                {
                    if (ids.Add(remoteRes.Guid))
                        list.Add(remoteRes);
                }
                return list;
            }

            List<ResourceInfo> result = RemotingObjectFactory.GetServerServerResourceManager(serverUrl).ListResources("SegRules", (ResourceFilterInfo)null, ListingAccessLevel.ListOnly);
            result.ForEach(r => r.RemoteInfo = new RemoteResourceInfo(serverUrl));
            return result;
        }

        private void onSelectionChanged(Guid resourceId, string lang, bool isSelected)
        {
            if (!isSelected)
                projectResources.RemoveAll(r => r.ResourceId.Equals(resourceId) && r.Language.Equals(lang));
            else
                projectResources.Add(resources[getResourceId(resourceId, lang)]);
        }

        private string getResourceId(Guid resourceId, string language)
        {
            return string.Format("{0}-{1}", resourceId, language);
        }
    }
}
