/*
 * Hosts a WPF resource selector inside a WinForms control so the user can pick ignore lists per
 * project language, and writes each pick straight back into the caller's project resource list.
 * Initialize stores the server URL, the caller's list and the project languages, then builds the
 * selector from the result of getResourceSelectorContent. That method merges the project's
 * assigned lists with the available ignore lists, which come either from the local and remote
 * managers or from a server. Selection events then add entries to or remove entries from the
 * caller's list. UnInit detaches the handler and disposes the host.
 */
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
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    public class ProjectTemplateIgnoreListEditorControl : UserControl
    {
        /// <summary>
        /// Set once Initialize has built the selector; later Initialize calls only refresh and
        /// ignore their arguments.
        /// </summary>
        private bool initialized = false;
        private string serverUrl;
        private ResourceSelectorControl resourceSelectorControl;
        private List<TemplateLangDependentLightResourceInfo> projectResources;
        private TemplateProjectLanguages projectLanguages;
        private System.ComponentModel.IContainer components = null;
        private ElementHost ehResources;
        private Label lblLanguageWarning;
        /// <summary>
        /// Maps every resource currently offered in the selector to the entry that is added to
        /// projectResources when it is selected. It is rebuilt on each content build.
        /// </summary>
        private Dictionary<Guid, TemplateLangDependentLightResourceInfo> resources = new Dictionary<Guid, TemplateLangDependentLightResourceInfo>();

        public ProjectTemplateIgnoreListEditorControl()
        {
            InitializeComponent();
            // In the designer, localization is skipped and only the layout is created.
            if (Bridarix.Utils.DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// projectResources is not copied, so selection changes edit the caller's list in place.
        /// </summary>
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
            resourceSelectorControl = new ResourceSelectorControl(getResourceSelectorContent(), ResourceSelectorSelectionMode.ZeroOrMore);
            resourceSelectorControl.SelectionChanged += onSelectionChanged;
            ehResources.Child = resourceSelectorControl;
            showHideLanguageWarning();
            initialized = true;
        }

        /// <summary>
        /// Requires a prior Initialize, because resourceSelectorControl is created there.
        /// </summary>
        public void Actualize()
        {
            resourceSelectorControl.UpdateContent(getResourceSelectorContent());
            showHideLanguageWarning();
        }

        public void UnInit()
        {
            if (resourceSelectorControl != null)
            {
                resourceSelectorControl.SelectionChanged -= onSelectionChanged;
            }
            // After this ehResources is null, so Actualize and showHideLanguageWarning, which
            // dereference it, must not run again.
            ElementHostHelper.DisposeElementHost(ehResources);
            ehResources = null;
        }

        private void resourceListController_InfoListChanged(object sender, EventArgs e)
        {
            if (resourceSelectorControl == null)
            {
                resourceSelectorControl = new ResourceSelectorControl(getResourceSelectorContent(), ResourceSelectorSelectionMode.ZeroOrMore);
                resourceSelectorControl.SelectionChanged += onSelectionChanged;
                ehResources.Child = resourceSelectorControl;
            }
            else
            {
                resourceSelectorControl.UpdateContent(getResourceSelectorContent());
            }

            showHideLanguageWarning();
        }

        private void showHideLanguageWarning()
        {
            // The two visibilities are exact complements. With no targets and an empty source, the
            // warning shows and the selector hides. With one target, or with a source set, the
            // selector shows instead.
            lblLanguageWarning.Visible = projectLanguages.TargetLanguages.Count == 0 && string.IsNullOrEmpty(projectLanguages.SourceLanguage);
            ehResources.Visible = projectLanguages.TargetLanguages.Count > 0 || !string.IsNullOrEmpty(projectLanguages.SourceLanguage);
        }

        private ResourceSelectorContentInfo getResourceSelectorContent()
        {
            // First, every project resource is added as selected under its own language. Then any
            // listed ignore list whose language is the source or a target, and which is not yet
            // known, is added unselected. For example, suppose the source is de and the project
            // has A(de), while the listing has A(de), B(de, default) and C(en, default), with en a
            // target. The result is de: A, B with only A selected, and en: C selected.
            resources.Clear();
            var langResources = new Dictionary<string, List<ResourceSelectorResourceInfo>>();
            var selectedResourcesByLang = new Dictionary<string, List<Guid>>();
            // ToDictionary throws if the listing contains the same Guid twice.
            var infoList = getResourceInfos().ToDictionary(r => r.Guid, r => r);
            foreach (var tplLightResInfo in projectResources)
            {
                if (infoList.ContainsKey(tplLightResInfo.ResourceId))
                {
                    // Refreshes the stored name from the current listing. A list that no longer
                    // exists keeps its old name.
                    tplLightResInfo.ResourceName = infoList[tplLightResInfo.ResourceId].Name;
                }

                // Throws on a duplicate ResourceId in projectResources, because this dictionary is
                // keyed by Guid only.
                resources.Add(tplLightResInfo.ResourceId, tplLightResInfo);

                // A URL equal to serverUrl becomes null, so only resources from another location
                // carry a URL.
                var resource = new ResourceSelectorResourceInfo(tplLightResInfo.ResourceId, tplLightResInfo.ResourceName, tplLightResInfo.Url == serverUrl ? null : tplLightResInfo.Url, false);
                List<ResourceSelectorResourceInfo> resList;
                if (langResources.TryGetValue(tplLightResInfo.Language, out resList))
                {
                    resList.Add(resource);
                }
                else
                {
                    langResources.Add(tplLightResInfo.Language, new List<ResourceSelectorResourceInfo>(1) { resource });
                }

                List<Guid> selectedList;
                if (selectedResourcesByLang.TryGetValue(tplLightResInfo.Language, out selectedList))
                {
                    selectedList.Add(tplLightResInfo.ResourceId);
                }
                else
                {
                    selectedResourcesByLang.Add(tplLightResInfo.Language, new List<Guid>(1) { tplLightResInfo.ResourceId });
                }
            }

            // The cast throws unless every listed item is a ResourceInfoWithLang.
            foreach (ResourceInfoWithLang r in infoList.Values)
            {
                if ((!string.IsNullOrEmpty(projectLanguages.SourceLanguage) && projectLanguages.SourceLanguage.Equals(r.LanguageCode)) || (projectLanguages.TargetLanguages.Count > 0 && projectLanguages.TargetLanguages.Contains(r.LanguageCode)))
                {
                    if (!resources.ContainsKey(r.Guid))
                    {
                        resources.Add(r.Guid, new TemplateLangDependentLightResourceInfo
                        {
                            ResourceId = r.Guid,
                            ResourceName = r.Name,
                            Language = r.LanguageCode,
                            Url = r.Url == serverUrl ? null : r.Url
                        });

                        if (langResources.ContainsKey(r.LanguageCode))
                        {
                            langResources[r.LanguageCode].Add(new ResourceSelectorResourceInfo(r.Guid, r.Name, r.Url == serverUrl ? null : r.Url, false));
                        }
                        else
                        {
                            langResources.Add(r.LanguageCode, new List<ResourceSelectorResourceInfo>
                            {
                                new ResourceSelectorResourceInfo(r.Guid, r.Name, r.Url == serverUrl ? null : r.Url, false)
                            });
                        }

                        // A default list is preselected only when its language has no selection
                        // yet, so existing project choices win over defaults.
                        if (r.IsDefault && !selectedResourcesByLang.ContainsKey(r.LanguageCode))
                        {
                            selectedResourcesByLang.Add(r.LanguageCode, new List<Guid> { r.Guid });
                        }
                    }
                }
            }

            // Languages are ordered by display name, and a language missing from
            // selectedResourcesByLang gets an empty selection.
            return new ResourceSelectorContentInfo(
                langResources.Where(lr => lr.Value.Any()).Select(
                    lr => new ResourceSelectorLanguageInfo(
                        lr.Key, 
                        lr.Value, 
                        selectedResourcesByLang.ContainsKey(lr.Key) ? selectedResourcesByLang[lr.Key] : new List<Guid>())).OrderBy(lr => new Language(lr.LanguageCode).DisplayName).ToList());
        }

        private IEnumerable<ResourceInfo> getResourceInfos()
        {
            // An empty serverUrl means local context. Local lists come first, and a remote list is
            // appended only when its Guid is new, because HashSet.Add returns false for
            // duplicates.
            if (string.IsNullOrEmpty(serverUrl))
            {
                var list = ResourceManager.Instance.ListResources("IgnoreLists", (ResourceFilterInfo)null);
                var locals = new HashSet<Guid>(list.Select(r => r.Guid));

                foreach (var remote in ClientResourceManager.Instance.ListRemoteResources("IgnoreLists"))
                {
                    if (locals.Add(remote.Guid))
                    {
                        list.Add(remote);
                    }
                }
                return list;
            }

            // Server listings use management access, and each entry is stamped with the server as
            // its remote origin.
            var res = RemotingObjectFactory.GetServerServerResourceManager(serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Instance).ListResources("IgnoreLists", (ResourceFilterInfo)null, ListingAccessLevel.Management);
            res.ForEach(r => r.RemoteInfo = new RemoteResourceInfo(serverUrl));
            return res;
        }

        private void onSelectionChanged(Guid resourceId, string lang, bool isSelected)
        {
            // Deselecting removes every entry that matches both the id and the language.
            if (!isSelected)
            {
                projectResources.RemoveAll(r => r.ResourceId.Equals(resourceId) && r.Language.Equals(lang));
                return;
            }
            // The entry is looked up by Guid alone, so the language stored on that entry is used
            // rather than the lang argument.
            projectResources.Add(resources[resourceId]);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ehResources = new ElementHost();
            lblLanguageWarning = new Label();
            SuspendLayout();
            // 
            // ehResources
            // 
            ehResources.BackColor = System.Drawing.SystemColors.Window;
            ehResources.Dock = DockStyle.Fill;
            ehResources.Location = new System.Drawing.Point(0, 0);
            ehResources.Name = "ehResources";
            ehResources.Size = new System.Drawing.Size(550, 320);
            ehResources.TabIndex = 0;
            ehResources.Text = "elementHost1";
            ehResources.Child = null;
            // 
            // lblLanguageWarning
            // 
            lblLanguageWarning.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblLanguageWarning.Location = new System.Drawing.Point(0, 0);
            lblLanguageWarning.Name = "lblLanguageWarning";
            lblLanguageWarning.Size = new System.Drawing.Size(550, 100);
            lblLanguageWarning.TabIndex = 1;
            lblLanguageWarning.Text = "You have to specify the project's languages if you wish to assign ignore lists.";
            // 
            // ProjectTemplateIgnoreListEditorControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(lblLanguageWarning);
            Controls.Add(ehResources);
            Name = "ProjectTemplateIgnoreListEditorControl";
            Size = new System.Drawing.Size(550, 320);
            ResumeLayout(false);
        }
    }
}
