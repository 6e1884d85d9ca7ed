/*
 * Shows a resource selector control, hosted through an ElementHost, that lets the user assign
 * "VeldeVik" resources to a project template per target language, in ZeroOrOne selection mode.
 * Initialize stores the server URL, the caller's list of assigned resources and the project
 * languages, then builds the selector content and subscribes to its selection events. Building
 * content merges the assigned resources with the resources listed locally and remotely, or on the
 * given server, and records each entry in a shared dictionary keyed by resource Guid and language.
 * Selection changes edit the caller's list in place. UnInit unsubscribes and disposes the host.
 */
using RentaZo.Common.ResFx;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;



namespace RentaZo.Project
{
    public class ProjectTemplateVeldeVikEditorControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set at the end of the first Initialize; later Initialize calls only refresh through
        /// Actualize and ignore their new arguments.
        /// </summary>
        private bool initialized = false;

        private string serverUrl;
        private ResourceSelectorControl resourceSelectorControl;

        /// <summary>
        /// The caller's list itself: onSelectionChanged adds and removes entries directly in it, so
        /// the caller sees every change.
        /// </summary>
        private List<TemplateLangDependentLightResourceInfo> projectResources;
        private TemplateProjectLanguages projectLanguages;

        /// <summary>
        /// Maps "guid-language" keys to resource entries; it is rebuilt on every content build so
        /// that onSelectionChanged can look up entries for exactly what the selector shows.
        /// </summary>
        private Dictionary<String, TemplateLangDependentLightResourceInfo> resources = new Dictionary<String, TemplateLangDependentLightResourceInfo>();

        private System.ComponentModel.IContainer components;
        private ElementHost ehResources;
        private System.Windows.Forms.Label lblLanguageWarning;

        public ProjectTemplateVeldeVikEditorControl()
        {
            InitializeComponent();
            // In the designer, localization is skipped and only the designer layout is built.
            if (Bridarix.Utils.DesignHelper.IsDesigning())
            {
                return;
            }

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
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

            // Must come after the fields are set, because building the content reads serverUrl,
            // projectResources and projectLanguages.
            resourceSelectorControl = new ResourceSelectorControl(getResourceSelectorContent(), ResourceSelectorSelectionMode.ZeroOrOne, null);
            resourceSelectorControl.SelectionChanged += new ResourceSelectorSelectionChangedEventHandler(onSelectionChanged);

            ehResources.Child = resourceSelectorControl;

            showHideLanguageWarning();

            initialized = true;
        }

        /// <summary>
        /// Relies on Initialize having created resourceSelectorControl.
        /// </summary>
        public void Actualize()
        {
            resourceSelectorControl.UpdateContent(getResourceSelectorContent());
            showHideLanguageWarning();
        }

        /// <summary>
        /// Leaves ehResources null, so showHideLanguageWarning would then fail; nothing may call
        /// Initialize or Actualize after this.
        /// </summary>
        public void UnInit()
        {
            if (resourceSelectorControl != null)
                resourceSelectorControl.SelectionChanged -= new ResourceSelectorSelectionChangedEventHandler(onSelectionChanged);

            ElementHostHelper.DisposeElementHost(ehResources);
            ehResources = null;
        }

        private void showHideLanguageWarning()
        {
            // Both controls sit at the same place; with no target languages there is nothing to
            // select, so only the warning label shows.
            if (projectLanguages.TargetLanguages.Count == 0)
            {
                lblLanguageWarning.Visible = true;
                ehResources.Visible = false;
            }
            else
            {
                lblLanguageWarning.Visible = false;
                ehResources.Visible = true;
            }
        }

        private ResourceSelectorContentInfo getResourceSelectorContent()
        {
            resources.Clear();

            Dictionary<string, List<ResourceSelectorResourceInfo>> resResources = new Dictionary<string, List<ResourceSelectorResourceInfo>>();
            Dictionary<string, List<Guid>> selectedResourcesByLang = new Dictionary<string, List<Guid>>();

            // Keyed by Guid, so duplicate Guids would make ToDictionary throw; the local branch of
            // getResourceInfos removes duplicates before returning.
            var resourceInfos = getResourceInfos().ToDictionary(r => r.Guid, r => r);

            // First pass: every assigned resource becomes an entry and is marked selected for its
            // language, with its name refreshed from the current listing when the Guid is still
            // listed.
            foreach (TemplateLangDependentLightResourceInfo resource in projectResources)
            {
                if (resourceInfos.ContainsKey(resource.ResourceId))
                    resource.ResourceName = resourceInfos[resource.ResourceId].Name;

                // Dictionary.Add throws if the assigned list holds the same Guid and language
                // twice.
                resources.Add(getResourceId(resource.ResourceId, resource.Language), resource);

                if (resResources.ContainsKey(resource.Language))
                {
                    // A URL equal to serverUrl is passed as null, so resources from the server
                    // being edited carry no separate location.
                    resResources[resource.Language].Add(new ResourceSelectorResourceInfo(resource.ResourceId, resource.ResourceName, resource.Url == serverUrl ? null : resource.Url, false));
                }
                else
                {
                    resResources.Add(resource.Language, new List<ResourceSelectorResourceInfo> { new ResourceSelectorResourceInfo(resource.ResourceId, resource.ResourceName, resource.Url == serverUrl ? null : resource.Url, false) });
                }

                if (selectedResourcesByLang.ContainsKey(resource.Language))
                {
                    if (!selectedResourcesByLang[resource.Language].Contains(resource.ResourceId))
                        selectedResourcesByLang[resource.Language].Add(resource.ResourceId);
                }
                else
                {
                    selectedResourcesByLang.Add(resource.Language, new List<Guid> { resource.ResourceId });
                }
            }

            // Second pass: each listed resource gets an unselected entry for every target language
            // it is not yet assigned to; for example, with targets de and fr and an assignment
            // only for de, just the fr entry is added.
            foreach (var resourceInfo in resourceInfos.Values)
            {
                foreach (string lang in projectLanguages.TargetLanguages)
                {
                    if (resources.ContainsKey(getResourceId(resourceInfo.Guid, lang)))
                        continue;

                    resources.Add(getResourceId(resourceInfo.Guid, lang), new TemplateLangDependentLightResourceInfo
                    {
                        ResourceId = resourceInfo.Guid,
                        ResourceName = resourceInfo.Name,
                        Language = lang,
                        Url = resourceInfo.Url != serverUrl ? resourceInfo.Url : null
                    });

                    if (resResources.ContainsKey(lang))
                    {
                        resResources[lang].Add(new ResourceSelectorResourceInfo(resourceInfo.Guid, resourceInfo.Name, resourceInfo.Url == serverUrl ? null : resourceInfo.Url, false));
                    }
                    else
                    {
                        resResources.Add(lang, new List<ResourceSelectorResourceInfo> { new ResourceSelectorResourceInfo(resourceInfo.Guid, resourceInfo.Name, resourceInfo.Url == serverUrl ? null : resourceInfo.Url, false) });
                    }

                    // Default resources are preselected in the selector, but they are not added to
                    // projectResources here; only a later selection event does that.
                    if (resourceInfo.IsDefault)
                    {
                        if (selectedResourcesByLang.ContainsKey(lang))
                        {
                            if (!selectedResourcesByLang[lang].Contains(resourceInfo.Guid))
                                selectedResourcesByLang[lang].Add(resourceInfo.Guid);
                        }
                        else
                        {
                            selectedResourcesByLang.Add(lang, new List<Guid> { resourceInfo.Guid });
                        }
                    }
                }
            }

            // Each language becomes one group with its entries and selected Guids, or an empty
            // list; groups are ordered by the language's display name.
            return new ResourceSelectorContentInfo(
                resResources
                    .Where(lr => lr.Value.Any())
                    .Select(lr => new ResourceSelectorLanguageInfo(lr.Key, lr.Value, selectedResourcesByLang.ContainsKey(lr.Key) ? selectedResourcesByLang[lr.Key] : new List<Guid>()))
                    .OrderBy(lr => new Language(lr.LanguageCode).DisplayName)
                    .ToList());
        }

        /// <summary>
        /// Without a server URL, local resources come first, and remote ones are appended only when
        /// HashSet.Add reports an unseen Guid. With a URL, the list comes from that server, and
        /// each item is tagged with a RemoteResourceInfo for it.
        /// </summary>
        private IEnumerable<ResourceInfo> getResourceInfos()
        {
            if (string.IsNullOrEmpty(serverUrl))
            {
                List<ResourceInfo> result = ResourceManager.Instance.ListResources("VeldeVik", (ResourceFilterInfo)null);
                HashSet<Guid> localResourceIds = new HashSet<Guid>(result.Select(r => r.Guid));

                // Server resources
                List<ResourceInfo> remote = ClientResourceManager.Instance.ListRemoteResources("VeldeVik");

                foreach (var item in remote)
                {
                    if (localResourceIds.Add(item.Guid))
                        result.Add(item);
                }
                return result;
            }

            var list = RemotingObjectFactory.GetServerServerResourceManager(serverUrl, RemotingGuiBehavior.Default)
                .ListResources("VeldeVik", (ResourceFilterInfo)null, ListingAccessLevel.ListOnly);

            list.ForEach(r => r.RemoteInfo = new RemoteResourceInfo(serverUrl));
            return list;
        }

        /// <summary>
        /// Deselecting removes every assigned entry with that Guid and language. Selecting appends
        /// the entry built for the current content, so the key must be in resources or the indexer
        /// throws.
        /// </summary>
        private void onSelectionChanged(Guid resourceId, string lang, bool isSelected)
        {
            if (!isSelected)
            {
                projectResources.RemoveAll(r => r.ResourceId.Equals(resourceId) && r.Language.Equals(lang));
                return;
            }

            projectResources.Add(resources[getResourceId(resourceId, lang)]);
        }

        /// <summary>
        /// Builds the key as the Guid's string form, a hyphen, then the language code, matching in
        /// both content passes and in selection handling.
        /// </summary>
        private string getResourceId(Guid resourceId, string language)
        {
            return $"{resourceId}-{language}";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components container is disposed here; the hosted selector is
            // released through UnInit.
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
            this.ehResources = new System.Windows.Forms.Integration.ElementHost();
            this.lblLanguageWarning = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ehResources
            // 
            this.ehResources.BackColor = System.Drawing.SystemColors.Window;
            this.ehResources.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehResources.Location = new System.Drawing.Point(0, 0);
            this.ehResources.Name = "ehResources";
            this.ehResources.Size = new System.Drawing.Size(550, 320);
            this.ehResources.TabIndex = 0;
            this.ehResources.Text = "elementHost1";
            this.ehResources.Child = null;
            // 
            // lblLanguageWarning
            // 
            this.lblLanguageWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLanguageWarning.Location = new System.Drawing.Point(0, 0);
            this.lblLanguageWarning.Name = "lblLanguageWarning";
            this.lblLanguageWarning.Size = new System.Drawing.Size(550, 100);
            this.lblLanguageWarning.TabIndex = 2;
            this.lblLanguageWarning.Text = "You have to specify the project\'s target languages if you wish to assign auto-tra" +
    "nslation rules.";
            // 
            // ProjectTemplateVeldeVikEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblLanguageWarning);
            this.Controls.Add(this.ehResources);
            this.Name = "ProjectTemplateVeldeVikEditorControl";
            this.Size = new System.Drawing.Size(550, 320);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
