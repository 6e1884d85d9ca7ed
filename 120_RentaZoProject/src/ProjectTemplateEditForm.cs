/*
 * A Windows Forms dialog for editing one project template resource. Nearly all data, change
 * tracking and help are handled by an embedded editor control, and the form only forwards to it.
 * The constructor rejects templates the running version cannot edit. It then localizes the texts
 * and loads the template into the control. On save, the base class calls validateContent and
 * customValidationOK. These run language-assignment, ICR auto-assign and MT-language checks, plus
 * a server-side warning about affected customer portal services. MT support is checked locally for
 * templates on this computer and through the server's MT manager otherwise.
 */
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.CommonControls;
using RentaZo.Controls.ResFx;
using RentaZo.Networking.Common.CustomerPortal;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectTemplate.ResourceEditor;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.GUI;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Gui.CommonControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;

namespace RentaZo.Project
{
	
	/// <summary>
	/// Edit form for one template; it is bound to one resourceInfo for its whole life.
	/// </summary>
	[DesignerCategory("Form")]
	public class ProjectTemplateEditForm : ResourceEditFormBase
	{
		private IContainer components;

		/// <summary>
		/// Owns the edited ProjectTemplateData, so ResourceData, HasChanges and validation all read
		/// their state from it.
		/// </summary>
		private ProjectTemplateResourceEditorControl projectTemplateEditorControl;

		private LinkLabelEx linkLblPreview;
		
		/// <summary>
		/// The help page name goes to the base class, and handleCommit is called by the base class
		/// when a save is committed.
		/// </summary>
		public ProjectTemplateEditForm(ResourceInfo resourceInfo, ProjectTemplateData resource, ResourceEditSaveDelegate handleCommit) : base(resourceInfo, handleCommit, "Edit-project-template.html")
		{
			InitializeComponent();
			projectTemplateEditorControl.SetContainerForm(this);
			// In the designer, nothing past this point runs, so the version checks, localization
			// and data loading are all skipped.
			bool isDesigning = DesignHelper.IsDesigning();
			if (!isDesigning)
			{
				// The template is rejected when it has a version above V0, a non-null
				// forwardCompatibleElements, and predefined values for at least one of the four
				// fields. A V0 template, or one with none of these predefined values, passes this
				// check.
				bool isFromTheFuture = resource != null && ((resource.Version > ProjectTemplateData.Versions.V0 && resource.GenericProjectMeta.forwardCompatibleElements != null) && (ProjectTemplateData.ArePredefinedValuesPresent(resource, "PredefinedValuesForProjectId") || ProjectTemplateData.ArePredefinedValuesPresent(resource, "PredefinedValuesForDomain") || ProjectTemplateData.ArePredefinedValuesPresent(resource, "PredefinedValuesForSubject") || ProjectTemplateData.ArePredefinedValuesPresent(resource, "PredefinedValuesForClient")));
				if (isFromTheFuture)
				{
					throw new ResourceCorruptException(resourceInfo.Guid, null, default(ExceptionMessageSources), "NpftTemplateSelectorControl.TemplateFromTheFuture.Text", null);
				}
				// A second reason to reject: a minimum edit version is stored and the current
				// version does not meet it. A null requirement or a null resource passes.
				bool requiresNewerVersion = resource != null && resource.EditTemplateMinRequiredVersion != null && !resource.EditTemplateMinRequiredVersion.IsMinimumRequirementMetBy(MinRequiredVersionCurrentVersionHelper.CurrentRentaZoVersion);
				if (requiresNewerVersion)
				{
					throw new ResourceCorruptException(resourceInfo.Guid, null, default(ExceptionMessageSources), "NpftTemplateSelectorControl.TemplateFromTheFuture.Text", null);
				}
				// Texts are localized before Initialize, so the control is filled only after its
				// labels are set.
				ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
				projectTemplateEditorControl.Initialize(resourceInfo.Url, resourceInfo as ProjectTemplateResourceInfo, resource);
				base.EnableExtraValidationOnEdit();
			}
		}
		
		/// <summary>
		/// The base close handling runs first, and then the editor control is released.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			projectTemplateEditorControl.UnInit();
		}
		
		/// <summary>
		/// CheckSupportedMTLanguages casts this value to ProjectTemplateData, so the control's Data
		/// must be of that type.
		/// </summary>
		public override IDataWithTimestamp ResourceData
		{
			get
			{
				return projectTemplateEditorControl.Data;
			}
		}
		
		protected override bool HasChanges()
		{
			return projectTemplateEditorControl.HasChanges();
		}
		
		/// <summary>
		/// Only a change of languages counts as a change to the resource info. Other template edits
		/// do not.
		/// </summary>
		public override bool ResourceInfoChanged
		{
			get
			{
				return projectTemplateEditorControl.LanguagesChanged();
			}
		}
		
		/// <summary>
		/// The checks run in order and stop at the first failure. Language assignments and custom
		/// executables come first, then ICR auto-assign, then MT languages.
		/// </summary>
		protected override bool validateContent()
		{
			bool assignmentsInvalid = !projectTemplateEditorControl.CheckLanguagesAssignmentsAndCustomExecutables();
			bool result;
			if (assignmentsInvalid)
			{
				result = false;
			}
			else
			{
				bool icrAutoAssignInvalid = !projectTemplateEditorControl.ValidateIcrAutoAssign();
				if (icrAutoAssignInvalid)
				{
					result = false;
				}
				else
				{
					// The MT check runs only when there are unconfirmed MT settings changes. For
					// example, valid assignments with no MT change give true without contacting
					// any service.
					result = (!projectTemplateEditorControl.HasUnconfirmedMTSettingsChanges || CheckSupportedMTLanguages());
				}
			}
			return result;
		}
		
		/// <summary>
		/// This may ask the server and show a Yes/No dialog, so the save goes ahead only if this
		/// returns true.
		/// </summary>
		protected override bool customValidationOK()
		{
			return CheckSuspicousCustomerPortalServices();
		}
		
		protected override void ShowHelp()
		{
			projectTemplateEditorControl.ShowHelp();
		}
		
		private void linkLblPreview_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (ProjectTemplateOverviewDisplayForm projectTemplateOverviewDisplayForm = new ProjectTemplateOverviewDisplayForm())
			{
				// Both wins when ShowAllProperties is set. Otherwise a local template
				// shows Local and a server template shows Online. The last flag is true only
				// on a server that supports ICR in templates.
				projectTemplateOverviewDisplayForm.SetContent(projectTemplateEditorControl.Data.SaveAsStaticHTML(resourceInfo.Name, projectTemplateEditorControl.ShowAllProperties ? ProjectTemplateViewModes.Both : (Defines.IsMyComputerUrl(resourceInfo.Url) ? ProjectTemplateViewModes.Local : ProjectTemplateViewModes.Online), true, Defines.IsMyComputerUrl(resourceInfo.Url) || ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.PackageResourcesIndependently, resourceInfo.Url), !Defines.IsMyComputerUrl(resourceInfo.Url) && ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.IcrInProjectTemplates, resourceInfo.Url)));
				projectTemplateOverviewDisplayForm.ShowDialog(this);
			}
		}
		
		/// <summary>
		/// Returns true unless the server lists affected customer portal services and the user then
		/// declines the warning.
		/// </summary>
		private bool CheckSuspicousCustomerPortalServices()
		{
			ProjectTemplateResourceInfo projectTemplateResourceInfo = resourceInfo as ProjectTemplateResourceInfo;
			// With no URL, or a server below RentaZo82, the customer portal query is skipped and
			// validation passes.
			bool serverCheckNotNeeded = resourceInfo.Url == null || !ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.RentaZo82, resourceInfo.Url);
			bool result;
			if (serverCheckNotNeeded)
			{
				result = true;
			}
			else
			{
				// The query uses the Guid and languages from resourceInfo, not from the editor
				// control's current data.
				IServerProjectManager serverProjectManager = RemotingObjectFactory.GetServerProjectManager(resourceInfo.Url, default(RemotingGuiBehavior));
				CustomerPortalService[] affectedServices = serverProjectManager.ListCustomerPortalServicesAffectedByTemplateChange(new TemplateChange
				{
					Guid = projectTemplateResourceInfo.Guid,
					SourceLanguage = projectTemplateResourceInfo.SourceLanguage,
					TargetLanguages = projectTemplateResourceInfo.TargetLanguages.ToArray<string>()
				});
				bool noneAffected = !affectedServices.Any<CustomerPortalService>();
				if (noneAffected)
				{
					result = true;
				}
				else
				{
					result = this.ShowSuspiciousPricesWarning(affectedServices);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Only the name and id of each service are shown. Any answer other than Yes, including
		/// closing the dialog, returns false.
		/// </summary>
		private bool ShowSuspiciousPricesWarning(CustomerPortalService[] services)
		{
			string caption = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.SuspiciousCustomerPortalServices.Caption");
			string text = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.SuspiciousCustomerPortalServices.Text");
			string details = RentaZoResourceManager.Instance.GetString("ProjectTemplateEditForm.SuspiciousCustomerPortalServices.Details");
			SuspiciousCPServiceDisplayHelper[] suspiciousServices = (from service in services
			select new SuspiciousCPServiceDisplayHelper
			{
				Name = service.Name,
				Id = service.Id
			}).ToArray<SuspiciousCPServiceDisplayHelper>();
			return ExtendedDialog.Show(this, text, caption, resourceInfo.Url, suspiciousServices, details, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.None) == MessageBoxResult.Yes;
		}
		
		/// <summary>
		/// Returns true when there are no target languages, or when a remote server is below 9.2.0
		/// or cannot be checked. It also returns true when every MT setting's language pair is
		/// supported. Otherwise the user is shown the problems and true means they pressed OK.
		/// </summary>
		public bool CheckSupportedMTLanguages()
		{
			ProjectTemplateData projectTemplateData = (ProjectTemplateData)this.ResourceData;
			bool noTargetLanguages = !projectTemplateData.ProjectLanguages.TargetLanguages.Any<string>();
			bool result;
			if (noTargetLanguages)
			{
				result = true;
			}
			else
			{
				List<TemplateLangDependentLightResourceInfo> mtSettings = projectTemplateData.ProjectLightResorces.MTSettings;
				string sourceLangCode = projectTemplateData.ProjectLanguages.SourceLanguage;
				bool isLocal = resourceInfo.IsLocal();
				// Collects every query result under its key. A key hit by several MT settings gets
				// one entry per setting.
				Dictionary<string, List<SupportedLanguageQueryResult>> globalResult = new Dictionary<string, List<SupportedLanguageQueryResult>>();
				Dictionary<string, List<ValueTuple<string, string>>> unsupportedPluginLangCombinations = new Dictionary<string, List<ValueTuple<string, string>>>();
				// For a local template, each MT setting is queried on its own with a one-entry
				// language-to-resource map. Results are then merged by key.
				if (isLocal)
				{
					ClientMTManager clientMTManager = new ClientMTManager(ClientMTRegistry.Instance);
					foreach (TemplateLangDependentLightResourceInfo mtSetting in mtSettings)
					{
						Dictionary<string, SupportedLanguageQueryResult> languageSupportRequestResult = clientMTManager.GetLanguageSupportRequestResult(sourceLangCode, new Dictionary<string, Guid>
						{
							{
								mtSetting.Language,
								mtSetting.ResourceId
							}
						});
						Dictionary<string, List<ValueTuple<string, string>>> pluginUnsupportedCombinations = clientMTManager.GetUnsupportedPluginLangCombinations(sourceLangCode, new Dictionary<string, Guid>
						{
							{
								mtSetting.Language,
								mtSetting.ResourceId
							}
						});
						foreach (KeyValuePair<string, SupportedLanguageQueryResult> keyValuePair in languageSupportRequestResult)
						{
							bool isNewKey = !globalResult.ContainsKey(keyValuePair.Key);
							if (isNewKey)
							{
								globalResult.Add(keyValuePair.Key, new List<SupportedLanguageQueryResult>
								{
									keyValuePair.Value
								});
							}
							else
							{
								globalResult[keyValuePair.Key].Add(keyValuePair.Value);
							}
							// Plugin restrictions are checked only for results reported as
							// Supported. For example, with source "en" and a setting for "de", if
							// key K lists ("en","de") as unsupported, then ("en","de") is recorded
							// under K.
							bool hasPluginRestrictions = keyValuePair.Value.Status == SupportedLanguageQueryResult.ResultStatus.Supported && pluginUnsupportedCombinations.ContainsKey(keyValuePair.Key);
							if (hasPluginRestrictions)
							{
								List<ValueTuple<string, string>> unsupportedLanguages = pluginUnsupportedCombinations[keyValuePair.Key];
								bool pairUnsupported = unsupportedLanguages.Any((ValueTuple<string, string> langPair) => langPair.Item1.Equals(sourceLangCode) && langPair.Item2.Equals(mtSetting.Language));
								if (pairUnsupported)
								{
									bool isNewPlugin = !unsupportedPluginLangCombinations.ContainsKey(keyValuePair.Key);
									if (isNewPlugin)
									{
										unsupportedPluginLangCombinations.Add(keyValuePair.Key, new List<ValueTuple<string, string>>());
									}
									unsupportedPluginLangCombinations[keyValuePair.Key].Add(new ValueTuple<string, string>(sourceLangCode, mtSetting.Language));
								}
							}
						}
					}
				}
				else
				{
					string url = resourceInfo.Url;
					// CheckServerMinVersion turns any exception into false, so an unreachable
					// server also skips the MT check and passes.
					bool serverTooOld = !this.CheckServerMinVersion(url, new RentaZoVersion(9, 2, 0));
					if (serverTooOld)
					{
						result = true;
						return result;
					}
					IServerProjectMTManager serverMachineTranslationManager = RemotingObjectFactory.GetServerMachineTranslationManager(url);
					// All MT settings go in one call as a language-to-resource map. ToDictionary
					// throws if two settings share the same language.
					Dictionary<string, List<ValueTuple<string, string>>> serverUnsupportedCombinations = serverMachineTranslationManager.GetUnsupportedPluginLangCombinations(sourceLangCode, (from setting in mtSettings
					select setting).ToDictionary((TemplateLangDependentLightResourceInfo setting) => setting.Language, (TemplateLangDependentLightResourceInfo setting) => setting.ResourceId));
					// Both result dictionaries are filled by reference here, so the decision below
					// works the same for local and remote templates.
					MTLanguageSupportChecker.CheckRmoteMTSupportedLanguages(ref globalResult, serverUnsupportedCombinations, projectTemplateData.ProjectLanguages.TargetLanguages.Count<string>(), ref unsupportedPluginLangCombinations);
				}
				List<string> serviceErrors = new List<string>();
				// Passes only when every collected result is Supported and no plugin combination
				// was recorded. With no MT settings, globalResult is empty and this is true.
				bool allSupported = globalResult.All((KeyValuePair<string, List<SupportedLanguageQueryResult>> rl) => rl.Value.All((SupportedLanguageQueryResult r) => r.Status == SupportedLanguageQueryResult.ResultStatus.Supported)) && unsupportedPluginLangCombinations.Count == 0;
				if (allSupported)
				{
					result = true;
				}
				else
				{
					// The error lines are joined with newlines into the localized message before
					// the dialog is shown.
					serviceErrors = MTLanguageSupportChecker.GetUnSupportedLanugagesErrorMessageLines(serviceErrors, globalResult, unsupportedPluginLangCombinations);
					string text = string.Format(RentaZoResourceManager.Instance.GetString("MT.UnsupportedLanguages.Change.Message"), string.Join(Environment.NewLine, serviceErrors));
					result = (UnsupportedLanguagesDialog.ShowEdit(text) == DialogResult.OK);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Any exception from the version query is swallowed and counted as "not minimum".
		/// </summary>
		private bool CheckServerMinVersion(string serverAddress, RentaZoVersion requiredVersion)
		{
			bool result;
			try
			{
				result = ClientSessionManager.Instance.IsServerVersionMinimum(requiredVersion, serverAddress);
			}
			catch
			{
				result = false;
			}
			return result;
		}
		
		protected override void Dispose(bool disposing)
		{
			// Disposes the component container only on an explicit dispose, then always lets the
			// base class clean up.
			bool disposeComponents = disposing && this.components != null;
			if (disposeComponents)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Lays out the editor control to fill the form and the preview link at the bottom left.
		/// Setting the link's child index to 0 last puts it in front of the editor in the z-order.
		/// </summary>
		private void InitializeComponent()
		{
			this.linkLblPreview = new LinkLabelEx();
			this.projectTemplateEditorControl = new ProjectTemplateResourceEditorControl();
			this.SuspendLayout();
			this.linkLblPreview.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			this.linkLblPreview.AutoSize = true;
			this.linkLblPreview.Font = new global::System.Drawing.Font("Verdana", 8.25f);
			this.linkLblPreview.ForeColor = global::System.Drawing.Color.FromArgb(0, 0, 192);
			this.linkLblPreview.LinkBehavior = LinkBehavior.NeverUnderline;
			this.linkLblPreview.LinkColor = global::System.Drawing.Color.FromArgb(0, 0, 192);
			this.linkLblPreview.Location = new global::System.Drawing.Point(4, 616);
			this.linkLblPreview.Name = "linkLblPreview";
			this.linkLblPreview.Size = new global::System.Drawing.Size(210, 13);
			this.linkLblPreview.TabIndex = 9;
			this.linkLblPreview.TabStop = true;
			this.linkLblPreview.Text = "Preview full list of template settings";
			this.linkLblPreview.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLblPreview.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLblPreview_LinkClicked);
			this.projectTemplateEditorControl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.projectTemplateEditorControl.AutoSize = true;
			this.projectTemplateEditorControl.Location = new global::System.Drawing.Point(4, 4);
			this.projectTemplateEditorControl.Margin = new Padding(0);
			this.projectTemplateEditorControl.MinimumSize = new global::System.Drawing.Size(890, 570);
			this.projectTemplateEditorControl.Name = "projectTemplateEditorControl";
			this.projectTemplateEditorControl.Size = new global::System.Drawing.Size(898, 603);
			this.projectTemplateEditorControl.TabIndex = 7;
			base.AcceptButton = null;
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new global::System.Drawing.Size(906, 647);
			base.Controls.Add(this.linkLblPreview);
			base.Controls.Add(this.projectTemplateEditorControl);
			base.MaximizeBox = true;
			this.MinimumSize = new global::System.Drawing.Size(914, 700);
			base.Name = "ProjectTemplateEditForm";
			this.Text = "Edit project template";
			base.Controls.SetChildIndex(this.projectTemplateEditorControl, 0);
			base.Controls.SetChildIndex(this.linkLblPreview, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
