/*
 * Lets the user assign machine-translation settings resources to each target language of a project
 * template. It does this through a WPF ResourceSelectorControl hosted in a WinForms ElementHost.
 * Initialize stores the server URL, the caller's resource list and the languages, then builds
 * selector content. That content merges the project's existing assignments with the global
 * "MTSettings" resources, read from the local ResourceManager or from the server. Selection events
 * edit the caller's projectResources list in place, so the caller's reference reflects every
 * change. Initialize must run before Actualize, and UnInit disposes the host, so neither may be
 * used after it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows;

using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.WPF.ProjectTemplate;
using RentaZo.Languages;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	public class ProjectTemplateMTSettingsEditorControl : UserControl
	{
		private bool initialized = false;
		private string serverUrl = null;	// null: local machine
		private ResourceSelectorControl resourceSelectorControl = null;

		private List<TemplateLangDependentLightResourceInfo> projectResources = null;
		private TemplateProjectLanguages projectLanguages = null;

		/// <summary>
		/// Lookup of every offered resource, keyed by the "guid-language" string from
		/// getResourceId; it is rebuilt on each content build and read by onSelectionChanged when
		/// an item is selected.
		/// </summary>
		private Dictionary<string, TemplateLangDependentLightResourceInfo> resources = new Dictionary<string, TemplateLangDependentLightResourceInfo>();

		/// <summary>
		/// Starts true and is set true on every selection change; nothing in this class resets it.
		/// </summary>
		public bool HasUnconfirmedChanges { get; set; } = true;

		public ProjectTemplateMTSettingsEditorControl()
		{
			InitializeComponent();

			if (DesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		public void Initialize(string serverUrl, List<TemplateLangDependentLightResourceInfo> projectResources, TemplateProjectLanguages projectLanguages)
		{
			// On a second call the new arguments are ignored and the content is rebuilt from the
			// values stored by the first call.
			if (this.initialized)
				this.Actualize();
			else
			{
				this.serverUrl = serverUrl;
				this.projectResources = projectResources;
				this.projectLanguages = projectLanguages;

				this.resourceSelectorControl = new ResourceSelectorControl(this.getResourceSelectorContent(), ResourceSelectorSelectionMode.ZeroOrOne, null);
				this.resourceSelectorControl.SelectionChanged += this.onSelectionChanged;

				this.ehResources.Child = this.resourceSelectorControl;

				this.showHideLanguageWarning();

				this.initialized = true;
			}
		}

		public void Actualize()
		{
			// Requires a prior Initialize, since resourceSelectorControl is only created there.
			this.resourceSelectorControl.UpdateContent(this.getResourceSelectorContent());
			this.showHideLanguageWarning();
		}

		public void UnInit()
		{
			if (this.resourceSelectorControl != null)
				this.resourceSelectorControl.SelectionChanged -= this.onSelectionChanged;
			// After this ehResources is null, so a later Actualize would fail when it reaches
			// showHideLanguageWarning.
			ElementHostHelper.DisposeElementHost(this.ehResources);
			this.ehResources = null;
		}

		private void showHideLanguageWarning()
		{
			// Exactly one of the two is visible: the warning when there are no target languages,
			// the resource host otherwise.
			this.lblLanguageWarning.Visible = (this.projectLanguages.TargetLanguages.Count == 0);
			this.ehResources.Visible = (this.projectLanguages.TargetLanguages.Count > 0);
		}

		/// <summary>
		/// Returns one entry per language that has at least one resource, sorted by language
		/// display name. Project-local resources appear even for languages that are not in
		/// TargetLanguages, because the first loop does not filter by language.
		/// </summary>
		private ResourceSelectorContentInfo getResourceSelectorContent()
		{
			Dictionary<string, List<ResourceSelectorResourceInfo>> resourceSelectorLanguages = new Dictionary<string, List<ResourceSelectorResourceInfo>>();
			Dictionary<string, List<Guid>> selectedResourcesByLang = new Dictionary<string, List<Guid>>();

			// Cleared so that keys from an earlier build cannot block the Add calls below.
			this.resources.Clear();

			// get global MT resource infos
			var allGlobalMTResources = this.getResourceInfos().ToDictionary(r => r.Guid, r => r);

			// project-local resources
			foreach (var resource in this.projectResources)
			{
				// project will probably override the resource name. Replace it afterwards.
				if (allGlobalMTResources.ContainsKey(resource.ResourceId))
					resource.ResourceName = allGlobalMTResources[resource.ResourceId].Name;

				// Add throws if projectResources holds the same resource id twice for one
				// language.
				this.resources.Add(getResourceId(resource.ResourceId, resource.Language), resource);

				// A resource on the current server is shown with a null URL, and only resources on
				// other servers keep theirs.
				if (resourceSelectorLanguages.ContainsKey(resource.Language))
					resourceSelectorLanguages[resource.Language].Add(new ResourceSelectorResourceInfo(resource.ResourceId, resource.ResourceName, resource.Url == this.serverUrl ? null : resource.Url, false));
				else
					resourceSelectorLanguages.Add(resource.Language, new List<ResourceSelectorResourceInfo> { new ResourceSelectorResourceInfo(resource.ResourceId, resource.ResourceName, resource.Url == this.serverUrl ? null : resource.Url, false) });

				// Every project-local assignment starts selected; a repeated id for the same
				// language is added once.
				if (selectedResourcesByLang.ContainsKey(resource.Language))
				{
					if (!selectedResourcesByLang[resource.Language].Contains(resource.ResourceId))
						selectedResourcesByLang[resource.Language].Add(resource.ResourceId);
				}
				else
					selectedResourcesByLang.Add(resource.Language, new List<Guid> { resource.ResourceId });
			}

			// global resources
			foreach (ResourceInfo resource in allGlobalMTResources.Values)
			{
				// filter out the languages we don't need
				foreach (string lang in this.projectLanguages.TargetLanguages)
				{
					string resourceId = getResourceId(resource.Guid, lang);
					// Project-local entries take precedence: with global G, languages de and fr,
					// and G already assigned for de, only G-fr is added here.
					if (this.resources.ContainsKey(resourceId))
						continue;

					this.resources.Add(resourceId, new TemplateLangDependentLightResourceInfo { ResourceId = resource.Guid, ResourceName = resource.Name, Language = lang, Url = (resource.Url != this.serverUrl) ? resource.Url : null });

					if (resourceSelectorLanguages.ContainsKey(lang))
						resourceSelectorLanguages[lang].Add(new ResourceSelectorResourceInfo(resource.Guid, resource.Name, resource.Url == this.serverUrl ? null : resource.Url, false));
					else
						resourceSelectorLanguages.Add(lang, new List<ResourceSelectorResourceInfo> { new ResourceSelectorResourceInfo(resource.Guid, resource.Name, resource.Url == this.serverUrl ? null : resource.Url, false) });

					// pre-select the global instance if it has IsDefault = true
					if (resource.IsDefault)
					{
						if (selectedResourcesByLang.ContainsKey(lang))
						{
							if (!selectedResourcesByLang[lang].Contains(resource.Guid))
								selectedResourcesByLang[lang].Add(resource.Guid);
						}
						else
							selectedResourcesByLang.Add(lang, new List<Guid> { resource.Guid });
					}
				}
			}

			// return resource selector content info
			return new ResourceSelectorContentInfo(resourceSelectorLanguages
				.Where(lr => lr.Value.Any())
				.Select(lr => new ResourceSelectorLanguageInfo(lr.Key, lr.Value, selectedResourcesByLang.ContainsKey(lr.Key) ? selectedResourcesByLang[lr.Key] : new List<Guid>()))
				.OrderBy(lr => (new Language(lr.LanguageCode)).DisplayName)
				.ToList());
		}

		/// <summary>
		/// Uses the local manager when serverUrl is null or empty, and the server's list when it
		/// meets the MTOnServer minimum version. Otherwise it returns an empty list, which leaves
		/// only the project-local entries.
		/// </summary>
		private IEnumerable<ResourceInfo> getResourceInfos()
		{
			if (string.IsNullOrEmpty(this.serverUrl))
				return ResourceManager.Instance.ListResources("MTSettings");

			if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.MTOnServer, this.serverUrl))
			{
				var mtSettings = RemotingObjectFactory.GetServerServerResourceManager(this.serverUrl).ListResources("MTSettings");
				// Tags each remote resource with the server it came from.
				mtSettings.ForEach(r => r.RemoteInfo = new RemoteResourceInfo(this.serverUrl));
				return mtSettings;
			}

			return new List<ResourceInfo>();
		}

		/// <summary>
		/// Deselecting removes every matching id and language pair from projectResources. Selecting
		/// appends the cached info built by getResourceSelectorContent and may show the GDPR
		/// warning.
		/// </summary>
		private void onSelectionChanged(Guid resourceId, string lang, bool isSelected)
		{
			this.HasUnconfirmedChanges = true;

			if (!isSelected)
			{
				this.projectResources.RemoveAll(r => r.ResourceId.Equals(resourceId) && r.Language.Equals(lang));
				return;
			}

			this.projectResources.Add(this.resources[getResourceId(resourceId, lang)]);
			ShowGDPRWarningForMTHelper.ShowGDPRWarningForMTIfNeeded(this.ParentForm);
		}

		private string getResourceId(Guid resourceId, string language)
		{
			// For example, a resource with id G and language "de" gives the key "G-de".
			return $"{resourceId}-{language}";
		}

		#region Designer code

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Integration.ElementHost ehResources;
		private Label lblLanguageWarning;

		/// <summary>
		/// Felszabadítja a használt erőforrásokat.
		/// </summary>
		/// <param name="disposing">Igaz, ha az felügyelt erőforrásokat fel kell szabadítani; egyébként hamis.</param>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; UnInit disposes the element host
			// separately.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Designer által támogatott metódus - ne módosítsa
		/// a metódus tartalmát a kódszerkesztővel.
		/// </summary>
		private void InitializeComponent()
		{
			this.ehResources = new System.Windows.Forms.Integration.ElementHost();
			this.lblLanguageWarning = new System.Windows.Forms.Label();

			this.SuspendLayout();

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

			// lblLanguageWarning
			// 
			this.lblLanguageWarning.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
			this.lblLanguageWarning.Location = new System.Drawing.Point(0, 0);
			this.lblLanguageWarning.Name = "lblLanguageWarning";
			this.lblLanguageWarning.Size = new System.Drawing.Size(550, 100);
			this.lblLanguageWarning.TabIndex = 2;
			this.lblLanguageWarning.Text = "You have to specify the project's target languages if you wish to assign MT settings.";

			// ProjectTemplateMTSettingsEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(lblLanguageWarning);
			this.Controls.Add(this.ehResources);
			this.Name = "ProjectTemplateMTSettingsEditorControl";
			this.Size = new System.Drawing.Size(550, 320);
			this.ResumeLayout(false);
		}

		#endregion

		#endregion
	}
}
