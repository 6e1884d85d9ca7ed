/*
 * Holds a project template's settings (metadata, flags, languages, online settings, heavy and
 * light resources, content source, users and automated actions) and renders them as a
 * self-contained static XHTML overview page. Serialization works both through XML attributes and
 * through binary serialization hooks, and a deserialization callback fills the term base section
 * from an older field layout. Each HTML builder writes one or more collapsible category blocks,
 * and GetFirstPart and GetLastPart open and close the page around them. The builders turn section
 * data into TemplateOptionGroup lists, and GetGroupRow turns each group into table rows.
 * SetMinRequiredVersions scans the configured features and stores the lowest versions needed to
 * use and to edit the template.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.ProjectTemplate.HeavyResources;
using RentaZo.TranslationEnvironment.ProjectTemplate.HeavyResources.Html;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.ProjectTemplate.LightResources;
using RentaZo.TranslationEnvironment.ProjectTemplate.LightResources.Html;
using RentaZo.TranslationEnvironment.ProjectTemplate.Online;
using RentaZo.TranslationEnvironment.ProjectTemplate.Online.Html;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using HttpUtility = System.Web.HttpUtility;
using RentaZo.GCInterfaces;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using StringBuilder = System.Text.StringBuilder;
using System.Runtime.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Marked for binary serialization and also laid out for XmlSerializer; each section is a
	/// separate object that supplies its own Clone, HasChanges and GetOptionsAsHtml, and this class
	/// mostly delegates to them in a fixed order.
	/// </summary>
	[Serializable]
	public class ProjectTemplateData : IDataWithTimestamp
	{
		/// <summary>
		/// Numbered schema levels for stored templates; the level in the Version field is passed to
		/// AutomatedActions when rendering, so options can depend on which level the template was
		/// saved with.
		/// </summary>
		public static class Versions
		{
			public static readonly int V0 = 0;
			public static readonly int V1 = 1;
			public static readonly int V2 = 2;

		}

		/// <summary>
		/// Level that CreateDefault stamps on new templates; static, so it is not part of any
		/// stored instance.
		/// </summary>
		[NonSerialized]
		public static readonly int CurrentVersion = Versions.V2;

		/// <summary>
		/// Has no serialization attributes, so both binary and XML serialization include it by
		/// default, unlike forwardCompatibleElements below.
		/// </summary>
		public XmlElement[] __forwardCompatibleElements;

		/// <summary>
		/// XmlAnyElement makes XmlSerializer collect any XML elements it does not map to a member
		/// into this array, and NonSerialized keeps it out of binary streams.
		/// </summary>
		[NonSerialized]
		[XmlAnyElement]
		public XmlElement[] forwardCompatibleElements;
		/// <summary>
		/// Required by IDataWithTimestamp; Clone copies it, HasChanges does not compare it.
		/// </summary>
		public DateTime Timestamp { get; set; }

		public TemplateGenericProjectMeta GenericProjectMeta;
		public TemplateOnlineProjectSettings OnlineProjectSettings;
		
		/// <summary>
		/// Returns the instance itself as the payload of the timestamped-data interface.
		/// </summary>
		public object Data
		{
			get { return this; }
		}

		public TemplateGenericProjectFlags GenericProjectFlags;
		public TemplateProjectLanguages ProjectLanguages;
		public TemplateTranslationMemoryResources ProjectTMs;
		
		/// <summary>
		/// Older term base section kept for binary streams only; XmlIgnore keeps it out of XML, and
		/// onDeserializedMethod converts it into ProjectTBsEx when the newer field is absent.
		/// </summary>
		[XmlIgnore]
		public TemplateHeavyResources<TemplateTBResourceInfo> ProjectTBs;

		/// <summary>
		/// Current term base section; it is written to XML under the element name ProjectTBs, and
		/// OptionalField lets binary streams without it still load, leaving it null until the
		/// deserialization callback fills it.
		/// </summary>
		[OptionalField]
		[XmlElement("ProjectTBs")]
		public TemplateTermBaseResources ProjectTBsEx;

		public TemplateHeavyResources<TemplateCorpusResourceInfo> ProjectCorpora;
		public TemplateHeavyResources<TemplateMuseResourceInfo> ProjectMuses;
		public TemplateLightResources ProjectLightResorces;
		
		public TemplateContentSourceSettings ContentSourceSettings;

		public TemplateUsers Users;
		public TemplateAutomatedActions AutomatedActions;

		/// <summary>
		/// Schema level from Versions; OptionalField means a binary stream without it loads as 0,
		/// which equals V0.
		/// </summary>
		[OptionalField]
		public int Version;

		/// <summary>
		/// Field initializers do not run during binary deserialization, so a stream lacking this
		/// optional field leaves it at its type's default rather than NotSpecified;
		/// SetMinRequiredVersions overwrites it.
		/// </summary>
		[OptionalField]
		public MinRequiredVersion UseTemplateMinRequiredVersion = MinRequiredVersion.NotSpecified;

		[OptionalField]
		public MinRequiredVersion EditTemplateMinRequiredVersion = MinRequiredVersion.NotSpecified;

		/// <summary>
		/// Leaves every member at its default; CreateDefault and Clone use it and then fill each
		/// section themselves.
		/// </summary>
		private ProjectTemplateData()
		{
		}

		/// <summary>
		/// Stores each section as given; Timestamp, ProjectTBs and both minimum-version fields are
		/// left at their defaults, and projectTBs goes into ProjectTBsEx.
		/// </summary>
		public ProjectTemplateData(
			TemplateGenericProjectMeta genericProjectMeta, TemplateGenericProjectFlags genericProjectFalgs,
			TemplateProjectLanguages projectLanguages,
			TemplateOnlineProjectSettings onlineProjectSettings,
			TemplateTranslationMemoryResources projectTMs, TemplateTermBaseResources projectTBs,
			TemplateHeavyResources<TemplateCorpusResourceInfo> projectCorpora, TemplateHeavyResources<TemplateMuseResourceInfo> projectMuses,
			TemplateLightResources projectLightResorces,
			TemplateContentSourceSettings contentSourceSettings,
			TemplateUsers usersAndDeadlines, TemplateAutomatedActions automatedActions,
			int version)
		{
			this.GenericProjectMeta = genericProjectMeta;
			this.GenericProjectFlags = genericProjectFalgs;
			this.ProjectLanguages = projectLanguages;
			this.OnlineProjectSettings = onlineProjectSettings;
			this.ProjectTMs = projectTMs;
			this.ProjectTBsEx = projectTBs;
			this.ProjectCorpora = projectCorpora;
			this.ProjectMuses = projectMuses;
			this.ProjectLightResorces = projectLightResorces;
			this.ContentSourceSettings = contentSourceSettings;
			this.Users = usersAndDeadlines;
			this.AutomatedActions = automatedActions;
			this.Version = version;
		}

		/// <summary>
		/// Runs after binary deserialization: when the stream had no ProjectTBsEx, a new term base
		/// section is built from the legacy ProjectTBs values, so ProjectTBs must be present in
		/// that case; AddMissingLanguages is forced to true in the migrated copy.
		/// </summary>
		[OnDeserialized]
		private void onDeserializedMethod(StreamingContext context)
		{
			if (this.ProjectTBsEx == null)
			{
				this.ProjectTBsEx = new TemplateTermBaseResources()
					{
						NamingRule = this.ProjectTBs.NamingRule,
						MetaMatchType = this.ProjectTBs.MetaMatchType,
						Resources = this.ProjectTBs.Resources,
						ExcludeAutomaticallyAddedTBsFromQA = this.ProjectTBs.ExcludeAutomaticallyAddedTBsFromQA,
						AddMissingLanguages = true
					};
			}
		}

		/// <summary>
		/// Builds a template with a new empty object for every section and the current schema
		/// level, then asks the default resource registry for the light resources that have a
		/// client default.
		/// </summary>
		public static ProjectTemplateData CreateDefault()
		{
			ProjectTemplateData pt = new ProjectTemplateData()
			{
				GenericProjectMeta = new TemplateGenericProjectMeta(),
				GenericProjectFlags = new TemplateGenericProjectFlags(),
				ProjectLanguages = new TemplateProjectLanguages(),
				OnlineProjectSettings = new TemplateOnlineProjectSettings(),
				ProjectTMs = new TemplateTranslationMemoryResources(),
				ProjectTBsEx = new TemplateTermBaseResources(),
				ProjectCorpora = new TemplateHeavyResources<TemplateCorpusResourceInfo>(),
				ProjectMuses = new TemplateHeavyResources<TemplateMuseResourceInfo>(),
				ProjectLightResorces = new TemplateLightResources(),
				ContentSourceSettings = new TemplateContentSourceSettings(),
				Users = new TemplateUsers(),
				AutomatedActions = new TemplateAutomatedActions(),
				Version = CurrentVersion
			};

			// Each lookup returns null unless the registry yields exactly one resource for the
			// type and object id, so any of these light resource slots can remain null on a fresh
			// template.
			pt.ProjectLightResorces.TMSettings = getDefaultTemplateLightResourceInfo("TMSettings", "project");
			pt.ProjectLightResorces.CorpusSettings = getDefaultTemplateLightResourceInfo("CorpusSettings", "project");
			// A null object id makes getDefaultResourceRef query without an object id list.
			pt.ProjectLightResorces.LQASettings = getDefaultTemplateLightResourceInfo("LQA", null);

			pt.ProjectLightResorces.FontSubstitution = getDefaultTemplateLightResourceInfo("FontSubstitution", null);
			pt.ProjectLightResorces.FileExportPathRule = getDefaultTemplateLightResourceInfo("PathRules", "File");
			pt.ProjectLightResorces.FolderExportPathRule = getDefaultTemplateLightResourceInfo("PathRules", "Folder");
			
			return pt;
		}

		/// <summary>
		/// Clones section by section, so every section must be non-null or the matching Clone call
		/// fails; the legacy ProjectTBs is not carried over, since ProjectTBsEx holds the current
		/// data.
		/// </summary>
		public ProjectTemplateData Clone()
		{
			ProjectTemplateData obj = new ProjectTemplateData();
			obj.Timestamp = this.Timestamp;
			obj.GenericProjectMeta = this.GenericProjectMeta.Clone();
			obj.GenericProjectFlags = this.GenericProjectFlags.Clone();
			obj.ProjectLanguages = this.ProjectLanguages.Clone();
			obj.OnlineProjectSettings = this.OnlineProjectSettings.Clone();
			obj.ProjectTMs = this.ProjectTMs.Clone();
			obj.ProjectTBsEx = this.ProjectTBsEx.Clone();
			obj.ProjectCorpora = this.ProjectCorpora.Clone();
			obj.ProjectMuses = this.ProjectMuses.Clone();
			obj.ProjectLightResorces = this.ProjectLightResorces.Clone();
			obj.ContentSourceSettings = this.ContentSourceSettings.Clone();
			obj.Users = this.Users.Clone();
			obj.AutomatedActions = this.AutomatedActions.Clone();
			obj.Version = this.Version;
			obj.UseTemplateMinRequiredVersion = this.UseTemplateMinRequiredVersion;
			obj.EditTemplateMinRequiredVersion = this.EditTemplateMinRequiredVersion;
			
			return obj;
		}

		/// <summary>
		/// Reports a change as soon as one section's own HasChanges is true, checking in
		/// declaration order and stopping at the first hit; Timestamp, Version and the
		/// minimum-version fields are not compared, and originalData must not be null.
		/// </summary>
		public bool HasChanges(ProjectTemplateData originalData)
		{
			return GenericProjectMeta.HasChanges(originalData.GenericProjectMeta) ||
					GenericProjectFlags.HasChanges(originalData.GenericProjectFlags) ||
					ProjectLanguages.HasChanges(originalData.ProjectLanguages) ||
					OnlineProjectSettings.HasChanges(originalData.OnlineProjectSettings) ||
					ProjectTMs.HasChanges(originalData.ProjectTMs) ||
					ProjectTBsEx.HasChanges(originalData.ProjectTBsEx) ||
					ProjectCorpora.HasChanges(originalData.ProjectCorpora) ||
					ProjectMuses.HasChanges(originalData.ProjectMuses) ||
					ProjectLightResorces.HasChanges(originalData.ProjectLightResorces) ||
					ContentSourceSettings.HasChanges(originalData.ContentSourceSettings) ||
					Users.HasChanges(originalData.Users) ||
					AutomatedActions.HasChanges(originalData.AutomatedActions);
		}

		/// <summary>
		/// Clears all automatic assignments, drops every user who is neither project manager nor
		/// terminologist, and empties the language roles of those who stay; for users A (manager),
		/// B (translator) and C (terminologist), A and C remain with no language roles.
		/// </summary>
		public void ResetPeopleMatrix ()
		{
			this.Users.AutoAssignInfo.Clear();
			// RemoveAll runs before the loop so only the kept users are visited when roles are
			// cleared.
			this.Users.ProjectUsers.RemoveAll(u => !u.IsProjectManager && !u.IsTerminologist);
			foreach (TemplateUserInfo ui in this.Users.ProjectUsers)
			{
				ui.LanguagesAndRoles.Clear();
			}
		}

		/// <summary>
		/// Looks in the XML elements that GenericProjectMeta captured as unmapped for one whose
		/// name equals predefFieldName; when that array is null the result is false.
		/// </summary>
		public static bool ArePredefinedValuesPresent(ProjectTemplateData currTemplates, string predefFieldName)
		{
			bool preDefFieldFound =  false;
			if (currTemplates.GenericProjectMeta.forwardCompatibleElements != null)
			{
				XmlElement predefinedFields = currTemplates.GenericProjectMeta.forwardCompatibleElements.FirstOrDefault(u => u.Name == predefFieldName);
				// True only for a found element that is not written in self-closing form and has
				// non-empty inner XML; an empty element such as one written as a single
				// self-closing tag counts as absent.
				preDefFieldFound = predefinedFields != null
						&& !predefinedFields.IsEmpty
						&& !string.IsNullOrEmpty(predefinedFields.InnerXml);
			}

			return preDefFieldFound;
		}

		/// <summary>
		/// Same lookup as getDefaultTemplateLightResourceInfo but with the language used as the
		/// object id and stored on the result; returns null when no single default exists.
		/// </summary>
		public static TemplateLangDependentLightResourceInfo GetDefaultLangDependentTemplateLightResourceInfo(string resourceType, string language)
		{
			ResourceRef resourceRef = getDefaultResourceRef(resourceType, language);
			if (resourceRef == null)
			{
				return null;
			}
			return new TemplateLangDependentLightResourceInfo()
			{
				ResourceId = resourceRef.Guid,
				ResourceName = resourceRef.Name,
				Language = language
			};
		}

		/// <summary>
		/// Wraps the single default resource reference in a light resource entry holding its Guid
		/// and name, or returns null when getDefaultResourceRef finds none.
		/// </summary>
		private static TemplateLightResourceInfo getDefaultTemplateLightResourceInfo(string resourceType, string objectId)
		{
			ResourceRef resourceRef = getDefaultResourceRef(resourceType, objectId);
			if (resourceRef == null)
			{
				return null;
			}
			return new TemplateLightResourceInfo()
			{
				ResourceId = resourceRef.Guid,
				ResourceName = resourceRef.Name
			};
		}

		/// <summary>
		/// Loads the client default resource configuration for a resource type, optionally narrowed
		/// to one object id, and returns its reference only when the result is unambiguous.
		/// </summary>
		private static ResourceRef getDefaultResourceRef(string resourceType, string objectId)
		{
			// Stays null when no object id is given, so both registry calls receive null instead
			// of an empty list.
			List<string> objectIds = null;
			if (objectId != null)
			{
				objectIds = new List<string>()
				{
					objectId
				};
			}

			List<ResourceListForObject> assignedResources = ProjectResourceRegistry.LoadDefaultResourcesConfig(resourceType, DefaultResourcesMode.ClientDefaultResources, objectIds).GetAsResourceListForObject(objectIds);

			// Anything other than exactly one object list holding exactly one resource yields
			// null; for example, two default resources configured for the type give no default at
			// all.
			if (assignedResources == null || assignedResources.Count != 1 || assignedResources[0].Resources == null || assignedResources[0].Resources.Count != 1)
			{
				return null;
			}

			return assignedResources.First().Resources.First();
		}

		/// <summary>
		/// Builds the full overview page from the template's own values: a placeholder resolver is
		/// filled from the metadata, each category block is built, and the blocks are concatenated
		/// between header and footer in a fixed order.
		/// </summary>
		public string SaveAsStaticHTML(string resourceName, ProjectTemplateViewModes viewMode, bool addCss, bool packageResourcesIndependently = true, bool showIcrSettings = true)
		{
			PlaceholderResolver phResolver = new PlaceholderResolver(ProjectLanguages.SourceLanguage, ProjectLanguages.TargetLanguages, true);
			phResolver[ProjectTemplatePlaceholderType.Template] = resourceName;

			// A placeholder is set only when the template field is non-empty, so empty fields
			// leave that placeholder at whatever the resolver holds.
			if (!string.IsNullOrEmpty(GenericProjectMeta.Client))
			{
				phResolver[ProjectTemplatePlaceholderType.Client] = GenericProjectMeta.Client;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.ProjectId))
			{
				phResolver[ProjectTemplatePlaceholderType.Project] = GenericProjectMeta.ProjectId;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.Domain))
			{
				phResolver[ProjectTemplatePlaceholderType.Domain] = GenericProjectMeta.Domain;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.Subject))
			{
				phResolver[ProjectTemplatePlaceholderType.Subject] = GenericProjectMeta.Subject;
			}
			// Set last so the naming rule is resolved through the resolver after the template,
			// client, project, domain and subject entries are already in it.
			if (!string.IsNullOrEmpty(GenericProjectMeta.NamingRule))
			{
				phResolver[ProjectTemplatePlaceholderType.ProjectName] = phResolver.GetReplacedString(GenericProjectMeta.NamingRule);
			}

			// Title and page heading come from resourceName; addViewLink is false, so no link to a
			// separate overview page is written.
			StringBuilder header = GetFirstPart(resourceName, addCss, false);

			StringBuilder nameAndMetaInformation = GetHTMLForNameAndMetaInfo(phResolver);

			// Workflow, checkout and communication sections are skipped for the AsRentaZo6 view,
			// and online content-source options are hidden there too.
			StringBuilder workflowOptions = null;
			if (viewMode != ProjectTemplateViewModes.Local)
			{
				workflowOptions = GetHTMLForOnlineSettings(packageResourcesIndependently, showIcrSettings);
			}

			StringBuilder heavyResourceOptions = GetHTMLForHeavyResourceOptions(phResolver);

			StringBuilder userAssignmentOptions = GetHTMLForUserAssingment();

			StringBuilder lightResourcesOptions = GetHTMLForLightResources();

			// Online content source options are shown for every view mode except Local.
			StringBuilder contentSourceSettings = GetHTMLForContentSourceConnection(viewMode != ProjectTemplateViewModes.Local);

			StringBuilder automatedActions = GetHTMLForAutomatedActions(phResolver, false, viewMode);

			StringBuilder footer = GetLastPart();

			// Sections are appended in the order of the page; the workflow section is added under
			// the same condition that built it, so in Local mode it is neither built nor written.
			StringBuilder allHTML = new StringBuilder();
			allHTML.Append(header);
			allHTML.Append(nameAndMetaInformation);

			if (viewMode != ProjectTemplateViewModes.Local)
			{
				allHTML.Append(workflowOptions);
			}
			
			allHTML.Append(heavyResourceOptions);
			allHTML.Append(userAssignmentOptions);
			allHTML.Append(lightResourcesOptions);
			allHTML.Append(contentSourceSettings);
			allHTML.Append(automatedActions);
			allHTML.Append(footer);
			
			return allHTML.ToString();
		}

		/// <summary>
		/// Builds the overview for a concrete project instead of the template: shown values come
		/// from projectSpecificValues, while the template's own metadata decides which placeholders
		/// are set, and every online section is always included.
		/// </summary>
		public string SaveAsStaticHTMLForAutopilot(ProjectSpecificValueContainer projectSpecificValues)
		{
			PlaceholderResolver phResolver = new PlaceholderResolver(projectSpecificValues.SourceLanguageCode, projectSpecificValues.TargetLanguageCodes, true);
			phResolver[ProjectTemplatePlaceholderType.Template] = projectSpecificValues.TemplateResourceName;

			// The check uses the template's field but stores the project's value; if the template
			// has no client, the project's ClientId is not placed in the resolver even when
			// present.
			if (!string.IsNullOrEmpty(GenericProjectMeta.Client))
			{
				phResolver[ProjectTemplatePlaceholderType.Client] = projectSpecificValues.ClientId;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.ProjectId))
			{
				phResolver[ProjectTemplatePlaceholderType.Project] = projectSpecificValues.ProjectId;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.Domain))
			{
				phResolver[ProjectTemplatePlaceholderType.Domain] = projectSpecificValues.Domain;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.Subject))
			{
				phResolver[ProjectTemplatePlaceholderType.Subject] = projectSpecificValues.Subject;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.NamingRule))
			{
				// The project name is used as given, not resolved from the naming rule as in
				// SaveAsStaticHTML.
				phResolver[ProjectTemplatePlaceholderType.ProjectName] = projectSpecificValues.ProjectName;
			}
			
			// CSS is always embedded and the header carries a link to the template overview page.
			StringBuilder header = GetFirstPart(projectSpecificValues.TemplateResourceName, true, true);

			StringBuilder nameAndMetaInformation = GetHTMlForNameAndMetaInfoForAutopilot(projectSpecificValues);

			// Both workflow flags are true here, so independent resource packaging and the
			// settings tied to showIcrSettings are always rendered.
			StringBuilder workflowOptions = GetHTMLForOnlineSettings(true, true);
			
			StringBuilder heavyResourceOptions = GetHTMLForHeavyResourceOptionsForAutopilot(projectSpecificValues);

			StringBuilder userAssignmentOptions = GetHTMLForUserAssingmentForAutopilot(projectSpecificValues);

			StringBuilder lightResourcesOptions = GetHTMLForLightResources();

			StringBuilder contentSourceSettings = GetHTMLForContentSourceConnection(true);

			// Automated actions render in Online view mode and start collapsed.
			StringBuilder automatedActions = GetHTMLForAutomatedActions(phResolver, false, ProjectTemplateViewModes.Online);
			
			StringBuilder footer = GetLastPart();

			StringBuilder allHTML = new StringBuilder();
			allHTML.Append(header);
			allHTML.Append(nameAndMetaInformation);
			allHTML.Append(workflowOptions);
			allHTML.Append(heavyResourceOptions);
			allHTML.Append(userAssignmentOptions);
			allHTML.Append(lightResourcesOptions);
			allHTML.Append(contentSourceSettings);
			allHTML.Append(automatedActions);
			allHTML.Append(footer);

			return allHTML.ToString();
		}
		
		/// <summary>
		/// Builds a page holding only the automated actions category, using the same
		/// project-specific placeholder values as the autopilot overview.
		/// </summary>
		public string SaveAutomatedActionsAsStaticHTML(ProjectSpecificValueContainer projectSpecificValues)
		{
			PlaceholderResolver phResolver = new PlaceholderResolver(projectSpecificValues.SourceLanguageCode, projectSpecificValues.TargetLanguageCodes, true);
			phResolver[ProjectTemplatePlaceholderType.Template] = projectSpecificValues.TemplateResourceName;

			if (!string.IsNullOrEmpty(GenericProjectMeta.Client))
			{
				phResolver[ProjectTemplatePlaceholderType.Client] = projectSpecificValues.ClientId;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.ProjectId))
			{
				phResolver[ProjectTemplatePlaceholderType.Project] = projectSpecificValues.ProjectId;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.Domain))
			{
				phResolver[ProjectTemplatePlaceholderType.Domain] = projectSpecificValues.Domain;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.Subject))
			{
				phResolver[ProjectTemplatePlaceholderType.Subject] = projectSpecificValues.Subject;
			}
			if (!string.IsNullOrEmpty(GenericProjectMeta.NamingRule))
			{
				phResolver[ProjectTemplatePlaceholderType.ProjectName] = projectSpecificValues.ProjectName;
			}

			// Header written inline rather than through GetFirstPart: the title is empty, CSS is
			// always included, and no page-title block is written, but the categories div is still
			// opened for the footer to close.
			StringBuilder header = new StringBuilder();

			header.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			header.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
			header.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\"><head>\r\n" +
				"<meta http-equiv=\"content-type\" content=\"application/xhtml+xml; charset=UTF-8\" />");
			header.Append("<title></title>");
			header.AppendLine("<style type=\"text/css\">\r\n<!--\r\n");
			header.AppendLine(LoadOverviewStyle());
			header.AppendLine("-->\r\n</style>");
			header.AppendLine("<script language=\"javascript\">");
			header.AppendLine(LoadOverviewScripts());
			header.AppendLine("</script>");
			header.AppendLine("</head>");
			header.AppendLine("<body>");
			header.AppendLine("<div class=\"categories\">");

			// openCategory is true, so the single category is rendered expanded; with no actions
			// the body holds only an empty categories div.
			StringBuilder automatedActions = GetHTMLForAutomatedActions(phResolver, true, ProjectTemplateViewModes.Online);

			StringBuilder footer = new StringBuilder();
			footer.AppendLine("</div>");
			footer.AppendLine("</body>");
			footer.AppendLine("</html>");

			StringBuilder allHTML = new StringBuilder();
			allHTML.Append(header);
			allHTML.Append(automatedActions);
			allHTML.Append(footer);

			return allHTML.ToString();
		}
		
		/// <summary>
		/// Reads the stylesheet embedded in this assembly; the resource must exist, because a
		/// missing one gives a null stream and the StreamReader constructor throws on null.
		/// </summary>
		private string LoadOverviewStyle()
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();

			using (Stream stream = executingAssembly.GetManifestResourceStream("RentaZo.TranslationEnvironment.ProjectTemplate.OverviewStyle.css"))
			{
				using (StreamReader sr = new StreamReader(stream))
				{
					string styleString = sr.ReadToEnd();
					return styleString;
				}
			}
		}

		/// <summary>
		/// Reads the embedded script that the category headers' onclick, onmouseover and onmouseout
		/// handlers call; same rule as the stylesheet about the resource having to exist.
		/// </summary>
		private string LoadOverviewScripts()
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();

			using (Stream stream = executingAssembly.GetManifestResourceStream("RentaZo.TranslationEnvironment.ProjectTemplate.OverviewScripts.js"))
			{
				using (StreamReader sr = new StreamReader(stream))
				{
					string scriptString = sr.ReadToEnd();
					return scriptString;
				}
			}
		}

		/// <summary>
		/// Turns an embedded PNG into a data URI so the icons travel inside the HTML instead of as
		/// separate files.
		/// </summary>
		private string GetCategoryIconAsBase64String(string categoryIconName)
		{
			string resuorceName = string.Format("RentaZo.TranslationEnvironment.ProjectTemplate.OverviewImages.{0}", categoryIconName);

			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			using (Stream stream = executingAssembly.GetManifestResourceStream(resuorceName))
			{
				// The buffer is sized from the stream length and filled by one Read call before
				// encoding.
				byte[] imageFile = new byte[stream.Length];
				stream.Read(imageFile, 0, imageFile.Length);
				return string.Format("data:image/png;base64,{0}", Convert.ToBase64String(imageFile));
			}
		}

		/// <summary>
		/// Writes the XHTML prolog, head and the opening body markup, and leaves the categories div
		/// open; GetLastPart closes it together with body and html.
		/// </summary>
		private StringBuilder GetFirstPart(string resourceName, bool addCss, bool addViewLink)
		{
			StringBuilder header = new StringBuilder();

			header.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			header.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
			header.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\"><head>\r\n" +
				"<meta http-equiv=\"content-type\" content=\"application/xhtml+xml; charset=UTF-8\" />");
			header.Append("<title>");
			// Localized label and template name are joined before encoding, and the encoded result
			// is reused for both the title and the visible heading.
			string fullTemplateName = HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("TemplateOptions.TemplateName") + resourceName);
			header.Append(fullTemplateName);
			header.AppendLine("</title>");
			if (addCss)
			{
				header.AppendLine("<style type=\"text/css\">\r\n<!--\r\n");
				header.AppendLine(LoadOverviewStyle());
				header.AppendLine("-->\r\n</style>");
			}
			header.AppendLine("<script language=\"javascript\">");
			header.AppendLine(LoadOverviewScripts());
			header.AppendLine("</script>");
			header.AppendLine("</head>");
			header.AppendLine("<body>");

			header.AppendLine("<div class=\"page-title\">");
			header.AppendLine(fullTemplateName);
			// Link target is a relative address, resolved against wherever the page is served
			// from.
			if (addViewLink)
			{
				string viewTemplate = HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("TemplateOptions.ViewTemplateOverview"));
				header.Append(string.Format("&nbsp;<a href=\"template_overview\">{0}</a>", viewTemplate));
			}
			header.AppendLine("</div>");
			header.AppendLine("<div class=\"categories\">");
			
			return header;
		}

		/// <summary>
		/// One category block for metadata, flags and languages; each block uses a header/content
		/// id pair that the script functions receive, so ids must stay unique in the page.
		/// </summary>
		private StringBuilder GetHTMLForNameAndMetaInfo(PlaceholderResolver phResolver)
		{
			StringBuilder nameAndMetaInformation = new StringBuilder();
			
			nameAndMetaInformation.AppendLine("<div class=\"category\">");
			nameAndMetaInformation.AppendLine("   <div id=\"headerNameAndLanguages\" class=\"header\"");
			nameAndMetaInformation.AppendLine("        onclick=\"categoryClicked('headerNameAndLanguages', 'contentNameAndLanguages')\"");
			nameAndMetaInformation.AppendLine("        onmouseover=\"mouseOver('headerNameAndLanguages', 'contentNameAndLanguages')\" ");
			nameAndMetaInformation.AppendLine("        onmouseout=\"mouseOut('headerNameAndLanguages', 'contentNameAndLanguages')\">");
			nameAndMetaInformation.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("nameandlanguages.png") + "\" /></div>");
			nameAndMetaInformation.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("NameAndMetaInformation.Header")) + "</div>");
			nameAndMetaInformation.AppendLine("   </div>");
			nameAndMetaInformation.AppendLine("   <div id=\"contentNameAndLanguages\" class=\"content\">");
			nameAndMetaInformation.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			// Metadata rows get the placeholder resolver; flags and languages render without one.
			foreach (TemplateOptionGroup group in this.GenericProjectMeta.GetOptionsAsHtml(phResolver))
			{
				nameAndMetaInformation.AppendLine(GetGroupRow(group));
			}

			foreach (TemplateOptionGroup group in this.GenericProjectFlags.GetOptionsAsHtml())
			{
				nameAndMetaInformation.AppendLine(GetGroupRow(group));
			}

			foreach (TemplateOptionGroup group in this.ProjectLanguages.GetOptionsAsHtml())
			{
				nameAndMetaInformation.AppendLine(GetGroupRow(group));
			}

			nameAndMetaInformation.AppendLine("      </table>");
			nameAndMetaInformation.AppendLine("   </div>");
			nameAndMetaInformation.AppendLine("</div>");

			return nameAndMetaInformation;
		}

		/// <summary>
		/// Same category as GetHTMLForNameAndMetaInfo, but metadata and languages are shown with
		/// the project's actual values.
		/// </summary>
		private StringBuilder GetHTMlForNameAndMetaInfoForAutopilot(ProjectSpecificValueContainer projectSpecificValues)
		{
			StringBuilder nameAndMetaInformation = new StringBuilder();

			nameAndMetaInformation.AppendLine("<div class=\"category\">");
			nameAndMetaInformation.AppendLine("   <div id=\"headerNameAndLanguages\" class=\"header\"");
			nameAndMetaInformation.AppendLine("        onclick=\"categoryClicked('headerNameAndLanguages', 'contentNameAndLanguages')\"");
			nameAndMetaInformation.AppendLine("        onmouseover=\"mouseOver('headerNameAndLanguages', 'contentNameAndLanguages')\" ");
			nameAndMetaInformation.AppendLine("        onmouseout=\"mouseOut('headerNameAndLanguages', 'contentNameAndLanguages')\">");
			nameAndMetaInformation.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("nameandlanguages.png") + "\" /></div>");
			nameAndMetaInformation.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("NameAndMetaInformation.Header")) + "</div>");
			nameAndMetaInformation.AppendLine("   </div>");
			nameAndMetaInformation.AppendLine("   <div id=\"contentNameAndLanguages\" class=\"content\">");
			nameAndMetaInformation.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			// Works on clones so overriding the fields for display leaves this template unchanged.
			TemplateGenericProjectMeta usedGenericProjectMetaData = this.GenericProjectMeta.Clone();
			usedGenericProjectMetaData.NamingRule = projectSpecificValues.ProjectName;
			usedGenericProjectMetaData.ProjectId = projectSpecificValues.ProjectId;
			usedGenericProjectMetaData.Client = projectSpecificValues.ClientId;
			usedGenericProjectMetaData.Domain = projectSpecificValues.Domain;
			usedGenericProjectMetaData.Subject = projectSpecificValues.Subject;
			usedGenericProjectMetaData.Description = projectSpecificValues.Description;
			// Passes null instead of a resolver, as the fields already hold concrete project
			// values.
			foreach (TemplateOptionGroup group in usedGenericProjectMetaData.GetOptionsAsHtml(null))
			{
				nameAndMetaInformation.AppendLine(GetGroupRow(group));
			}

			foreach (TemplateOptionGroup group in this.GenericProjectFlags.GetOptionsAsHtml())
			{
				nameAndMetaInformation.AppendLine(GetGroupRow(group));
			}

			// Source and target languages are replaced from the project on a clone before
			// rendering.
			TemplateProjectLanguages usedProjectLanguages = this.ProjectLanguages.Clone();
			usedProjectLanguages.SourceLanguage = projectSpecificValues.SourceLanguageCode;
			usedProjectLanguages.TargetLanguages = projectSpecificValues.TargetLanguageCodes;
			foreach (TemplateOptionGroup group in usedProjectLanguages.GetOptionsAsHtml())
			{
				nameAndMetaInformation.AppendLine(GetGroupRow(group));
			}

			nameAndMetaInformation.AppendLine("      </table>");
			nameAndMetaInformation.AppendLine("   </div>");
			nameAndMetaInformation.AppendLine("</div>");

			return nameAndMetaInformation;
		}

		/// <summary>
		/// Emits three separate categories in order: workflow, checkout and communication, each
		/// filled from its own part of OnlineProjectSettings.
		/// </summary>
		private StringBuilder GetHTMLForOnlineSettings(bool packageResourcesIndependently, bool showIcrSettings)
		{
			StringBuilder onlineProjectSettings = new StringBuilder();

			onlineProjectSettings.AppendLine("<div class=\"category\">");
			onlineProjectSettings.AppendLine("   <div id=\"headerWorkflowOptions\" class=\"header\"");
			onlineProjectSettings.AppendLine("        onclick=\"categoryClicked('headerWorkflowOptions', 'contentWorkflowOptions')\"");
			onlineProjectSettings.AppendLine("        onmouseover=\"mouseOver('headerWorkflowOptions', 'contentWorkflowOptions')\" ");
			onlineProjectSettings.AppendLine("        onmouseout=\"mouseOut('headerWorkflowOptions', 'contentWorkflowOptions')\">");
			onlineProjectSettings.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("workflowoptions.png") + "\" /></div>");
			onlineProjectSettings.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("OnlineProjectSettings.WorkflowSettingsHeader")) + "</div>");
			onlineProjectSettings.AppendLine("   </div>");
			onlineProjectSettings.AppendLine("   <div id=\"contentWorkflowOptions\" class=\"content\">");
			onlineProjectSettings.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			// showIcrSettings is forwarded to the workflow settings renderer, which decides what
			// it hides.
			foreach (TemplateOptionGroup group in this.OnlineProjectSettings.WorkflowSettings.GetOptionsAsHtml(showIcrSettings))
			{
				onlineProjectSettings.AppendLine(GetGroupRow(group));
			}

			onlineProjectSettings.AppendLine("      </table>");
			onlineProjectSettings.AppendLine("   </div>");
			onlineProjectSettings.AppendLine("</div>");

			onlineProjectSettings.AppendLine("<div class=\"category\">");
			onlineProjectSettings.AppendLine("   <div id=\"headerCheckOutOptions\" class=\"header\"");
			onlineProjectSettings.AppendLine("        onclick=\"categoryClicked('headerCheckOutOptions', 'contentCheckOutOptions')\"");
			onlineProjectSettings.AppendLine("        onmouseover=\"mouseOver('headerCheckOutOptions', 'contentCheckOutOptions')\" ");
			onlineProjectSettings.AppendLine("        onmouseout=\"mouseOut('headerCheckOutOptions', 'contentCheckOutOptions')\">");
			onlineProjectSettings.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("checkoutoptions.png") + "\" /></div>");
			onlineProjectSettings.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("OnlineProjectSettings.CheckoutOptionsHeader")) + "</div>");
			onlineProjectSettings.AppendLine("   </div>");
			onlineProjectSettings.AppendLine("   <div id=\"contentCheckOutOptions\" class=\"content\">");
			onlineProjectSettings.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			// packageResourcesIndependently is forwarded to the checkout options renderer.
			foreach (TemplateOptionGroup group in this.OnlineProjectSettings.CheckoutOptions.GetOptionsAsHtml(packageResourcesIndependently))
			{
				onlineProjectSettings.AppendLine(GetGroupRow(group));
			}

			onlineProjectSettings.AppendLine("      </table>");
			onlineProjectSettings.AppendLine("   </div>");
			onlineProjectSettings.AppendLine("</div>");

			onlineProjectSettings.AppendLine("<div class=\"category\">");
			onlineProjectSettings.AppendLine("   <div id=\"headerCommunicationOptions\" class=\"header\"");
			onlineProjectSettings.AppendLine("        onclick=\"categoryClicked('headerCommunicationOptions', 'contentCommunicationOptions')\"");
			onlineProjectSettings.AppendLine("        onmouseover=\"mouseOver('headerCommunicationOptions', 'contentCommunicationOptions')\" ");
			onlineProjectSettings.AppendLine("        onmouseout=\"mouseOut('headerCommunicationOptions', 'contentCommunicationOptions')\">");
			onlineProjectSettings.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("communicationoptions.png") + "\" /></div>");
			onlineProjectSettings.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("OnlineProjectSettings.CommincationOptionsHeader")) + "</div>");
			onlineProjectSettings.AppendLine("   </div>");
			onlineProjectSettings.AppendLine("   <div id=\"contentCommunicationOptions\" class=\"content\">");
			onlineProjectSettings.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			foreach (TemplateOptionGroup group in this.OnlineProjectSettings.CommunicationSettings.GetOptionsAsHtml())
			{
				onlineProjectSettings.AppendLine(GetGroupRow(group));
			}

			onlineProjectSettings.AppendLine("      </table>");
			onlineProjectSettings.AppendLine("   </div>");
			onlineProjectSettings.AppendLine("</div>");

			return onlineProjectSettings;
		}

		/// <summary>
		/// One category listing translation memories, term bases, corpora and the ProjectMuses
		/// section, all rendered with the same placeholder resolver.
		/// </summary>
		private StringBuilder GetHTMLForHeavyResourceOptions(PlaceholderResolver phResolver)
		{
			StringBuilder heavyResources = new StringBuilder();

			heavyResources.AppendLine("<div class=\"category\">");
			heavyResources.AppendLine("   <div id=\"headerHeavyResources\" class=\"header\"");
			heavyResources.AppendLine("        onclick=\"categoryClicked('headerHeavyResources', 'contentHeavyResources')\"");
			heavyResources.AppendLine("        onmouseover=\"mouseOver('headerHeavyResources', 'contentHeavyResources')\" ");
			heavyResources.AppendLine("        onmouseout=\"mouseOut('headerHeavyResources', 'contentHeavyResources')\">");
			heavyResources.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("heavyresources.png") + "\" /></div>");
			heavyResources.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("HeavyResources.Header")) + "</div>");
			heavyResources.AppendLine("   </div>");
			heavyResources.AppendLine("   <div id=\"contentHeavyResources\" class=\"content\">");
			heavyResources.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			foreach (TemplateOptionGroup group in this.ProjectTMs.GetOptionsAsHtml(phResolver))
			{
				heavyResources.AppendLine(GetGroupRow(group));
			}

			foreach (TemplateOptionGroup group in this.ProjectTBsEx.GetOptionsAsHtml(phResolver))
			{
				heavyResources.AppendLine(GetGroupRow(group));
			}

			foreach (TemplateOptionGroup group in this.ProjectCorpora.GetOptionsAsHtml(phResolver))
			{
				heavyResources.AppendLine(GetGroupRow(group));
			}

			foreach (TemplateOptionGroup group in this.ProjectMuses.GetOptionsAsHtml(phResolver))
			{
				heavyResources.AppendLine(GetGroupRow(group));
			}

			heavyResources.AppendLine("      </table>");
			heavyResources.AppendLine("   </div>");
			heavyResources.AppendLine("</div>");

			return heavyResources;
		}

		/// <summary>
		/// Lists the project's actual translation memories, term bases and corpora, each group
		/// showing a single dash when empty.
		/// </summary>
		private StringBuilder GetHTMLForHeavyResourceOptionsForAutopilot(ProjectSpecificValueContainer projectSpecificValues)
		{
			StringBuilder heavyResources = new StringBuilder();

			heavyResources.AppendLine("<div class=\"category\">");
			heavyResources.AppendLine("   <div id=\"headerHeavyResources\" class=\"header\"");
			heavyResources.AppendLine("        onclick=\"categoryClicked('headerHeavyResources', 'contentHeavyResources')\"");
			heavyResources.AppendLine("        onmouseover=\"mouseOver('headerHeavyResources', 'contentHeavyResources')\" ");
			heavyResources.AppendLine("        onmouseout=\"mouseOut('headerHeavyResources', 'contentHeavyResources')\">");
			heavyResources.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("heavyresources.png") + "\" /></div>");
			heavyResources.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("HeavyResources.Header")) + "</div>");
			heavyResources.AppendLine("   </div>");
			heavyResources.AppendLine("   <div id=\"contentHeavyResources\" class=\"content\">");
			heavyResources.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			List<TemplateOptionGroup> options = new List<TemplateOptionGroup>();
			// With no translation memories one row with a dash is shown instead of an empty group.
			if (projectSpecificValues.TranslationMemories.Count == 0)
			{
				options.Add(new TemplateOptionGroup("TranslationMemories.Header", new List<TemplateOptionAsHtml>(1) { new TemplateOptionAsHtml("-") }));
			}
			else
			{
				Dictionary<string, List<string>> tmsGroupedByLanguage = new Dictionary<string, List<string>>();
				// Sorted by name first, so names within each language keep alphabetical order
				// after grouping.
				foreach (ProjectSpecificValueContainer.ProjectTMInfo tmInfo in projectSpecificValues.TranslationMemories.OrderBy(tm => tm.Name))
				{
					if (!tmsGroupedByLanguage.ContainsKey(tmInfo.LanguageCode))
					{
						tmsGroupedByLanguage.Add(tmInfo.LanguageCode, new List<string>());
					}

					// Names are HTML-encoded before the tags are wrapped around them, so the
					// markup added here stays intact.
					string tmName = HttpUtility.HtmlEncode(tmInfo.Name);
					// Master memories are bold and those neither master nor working are italic; a
					// master that is also working only gets bold. For de: B (master) and A
					// (neither), plus fr: C (working), the rows are de with italic A then bold B,
					// and fr with C.
					if (tmInfo.IsMaster)
					{
						tmName = string.Format("<b>{0}</b>", tmName);
					}
					if (!tmInfo.IsMaster && !tmInfo.IsWorking)
					{
						tmName = string.Format("<i>{0}</i>", tmName);
					}

					tmsGroupedByLanguage[tmInfo.LanguageCode].Add(tmName);
				}

				// One row per language code, ordered by code, with that language's memory names
				// joined by a bullet separator.
				options.Add(new TemplateOptionGroup(
					"TranslationMemories.Header",
					tmsGroupedByLanguage.OrderBy(tms => tms.Key).Select(tms => new TemplateOptionAsHtml(HttpUtility.HtmlEncode(tms.Key), string.Join(" • ", tms.Value.ToArray()))).ToList()));
			}
			// Term bases and corpora each become a single row of encoded names joined by bullets,
			// or a dash when the list is empty.
			options.Add(new TemplateOptionGroup("TermBases.Header", new List<TemplateOptionAsHtml>(1) { new TemplateOptionAsHtml(projectSpecificValues.TermBases.Count > 0 ? string.Join(" • ", projectSpecificValues.TermBases.Select(n => HttpUtility.HtmlEncode(n)).ToArray()) : "-") }));
			options.Add(new TemplateOptionGroup("LiveDocs.Header", new List<TemplateOptionAsHtml>(1) { new TemplateOptionAsHtml(projectSpecificValues.LiveDocs.Count > 0 ? string.Join(" • ", projectSpecificValues.LiveDocs.Select(n => HttpUtility.HtmlEncode(n)).ToArray()) : "-") }));

			foreach (TemplateOptionGroup group in options)
			{
				heavyResources.AppendLine(GetGroupRow(group));
			}

			heavyResources.AppendLine("      </table>");
			heavyResources.AppendLine("   </div>");
			heavyResources.AppendLine("</div>");

			return heavyResources;
		}

		/// <summary>
		/// Returns an empty builder when the template has no target languages, so the whole
		/// category is left out of the page.
		/// </summary>
		private StringBuilder GetHTMLForUserAssingment()
		{
			StringBuilder userAssignment = new StringBuilder();

			if (this.ProjectLanguages.TargetLanguages.Count > 0)
			{
				userAssignment.AppendLine("<div class=\"category\">");
				userAssignment.AppendLine("   <div id=\"headerUserAssignmentOptions\" class=\"header\"");
				userAssignment.AppendLine("        onclick=\"categoryClicked('headerUserAssignmentOptions', 'contentUserAssignmentOptions')\"");
				userAssignment.AppendLine("        onmouseover=\"mouseOver('headerUserAssignmentOptions', 'contentUserAssignmentOptions')\" ");
				userAssignment.AppendLine("        onmouseout=\"mouseOut('headerUserAssignmentOptions', 'contentUserAssignmentOptions')\">");
				userAssignment.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("userassignmentoptions.png") + "\" /></div>");
				userAssignment.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("UserAssignment.Header")) + "</div>");
				userAssignment.AppendLine("   </div>");
				userAssignment.AppendLine("   <div id=\"contentUserAssignmentOptions\" class=\"content\">");
				userAssignment.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

				// The user renderer receives the target language list so it can lay out
				// assignments per language.
				foreach (TemplateOptionGroup group in this.Users.GetOptionsAsHtml(this.ProjectLanguages.TargetLanguages))
				{
					userAssignment.AppendLine(GetGroupRow(group));
				}

				userAssignment.AppendLine("      </table>");
				userAssignment.AppendLine("   </div>");
				userAssignment.AppendLine("</div>");
			}

			return userAssignment;
		}

		/// <summary>
		/// Unlike GetHTMLForUserAssingment this always writes the category, using the project's
		/// users and target languages.
		/// </summary>
		private StringBuilder GetHTMLForUserAssingmentForAutopilot(ProjectSpecificValueContainer projectSpecificValues)
		{
			StringBuilder userAssignment = new StringBuilder();

			userAssignment.AppendLine("<div class=\"category\">");
			userAssignment.AppendLine("   <div id=\"headerUserAssignmentOptions\" class=\"header\"");
			userAssignment.AppendLine("        onclick=\"categoryClicked('headerUserAssignmentOptions', 'contentUserAssignmentOptions')\"");
			userAssignment.AppendLine("        onmouseover=\"mouseOver('headerUserAssignmentOptions', 'contentUserAssignmentOptions')\" ");
			userAssignment.AppendLine("        onmouseout=\"mouseOut('headerUserAssignmentOptions', 'contentUserAssignmentOptions')\">");
			userAssignment.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("userassignmentoptions.png") + "\" /></div>");
			userAssignment.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("UserAssignment.Header")) + "</div>");
			userAssignment.AppendLine("   </div>");
			userAssignment.AppendLine("   <div id=\"contentUserAssignmentOptions\" class=\"content\">");
			userAssignment.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			foreach (TemplateOptionGroup group in projectSpecificValues.Users.GetOptionsAsHtml(projectSpecificValues.TargetLanguageCodes))
			{
				userAssignment.AppendLine(GetGroupRow(group));
			}

			userAssignment.AppendLine("      </table>");
			userAssignment.AppendLine("   </div>");
			userAssignment.AppendLine("</div>");

			return userAssignment;
		}

		/// <summary>
		/// Writes two categories: language-dependent light resources first, then
		/// language-independent ones.
		/// </summary>
		private StringBuilder GetHTMLForLightResources()
		{
			StringBuilder lightResourcesOptions = new StringBuilder();

			lightResourcesOptions.AppendLine("<div class=\"category\">");
			lightResourcesOptions.AppendLine("   <div id=\"headerLanguageDependentLightResources\" class=\"header\"");
			lightResourcesOptions.AppendLine("        onclick=\"categoryClicked('headerLanguageDependentLightResources', 'contentLanguageDependentLightResources')\"");
			lightResourcesOptions.AppendLine("        onmouseover=\"mouseOver('headerLanguageDependentLightResources', 'contentLanguageDependentLightResources')\" ");
			lightResourcesOptions.AppendLine("        onmouseout=\"mouseOut('headerLanguageDependentLightResources', 'contentLanguageDependentLightResources')\">");
			lightResourcesOptions.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("langdependentlightresources.png") + "\" /></div>");
			lightResourcesOptions.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("LightResource.Header")) + "</div>");
			lightResourcesOptions.AppendLine("   </div>");
			lightResourcesOptions.AppendLine("   <div id=\"contentLanguageDependentLightResources\" class=\"content\">");
			lightResourcesOptions.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			foreach (TemplateOptionGroup group in this.ProjectLightResorces.GetLangDependentOptionsAsHtml())
			{
				lightResourcesOptions.AppendLine(GetGroupRow(group));
			}

			lightResourcesOptions.AppendLine("      </table>");
			lightResourcesOptions.AppendLine("   </div>");
			lightResourcesOptions.AppendLine("</div>");

			lightResourcesOptions.AppendLine("<div class=\"category\">");
			lightResourcesOptions.AppendLine("   <div id=\"headerLanguageIndependentLightResources\" class=\"header\"");
			lightResourcesOptions.AppendLine("        onclick=\"categoryClicked('headerLanguageIndependentLightResources', 'contentLanguageIndependentLightResources')\"");
			lightResourcesOptions.AppendLine("        onmouseover=\"mouseOver('headerLanguageIndependentLightResources', 'contentLanguageIndependentLightResources')\" ");
			lightResourcesOptions.AppendLine("        onmouseout=\"mouseOut('headerLanguageIndependentLightResources', 'contentLanguageIndependentLightResources')\">");
			lightResourcesOptions.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("langindependentlightresources.png") + "\" /></div>");
			lightResourcesOptions.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("LightResource.LanguageIndependentSettingsHeader")) + "</div>");
			lightResourcesOptions.AppendLine("   </div>");
			lightResourcesOptions.AppendLine("   <div id=\"contentLanguageIndependentLightResources\" class=\"content\">");
			lightResourcesOptions.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			foreach (TemplateOptionGroup group in this.ProjectLightResorces.GetLangIndependentOptionsAsHtml())
			{
				lightResourcesOptions.AppendLine(GetGroupRow(group));
			}

			lightResourcesOptions.AppendLine("      </table>");
			lightResourcesOptions.AppendLine("   </div>");
			lightResourcesOptions.AppendLine("</div>");

			return lightResourcesOptions;
		}

		/// <summary>
		/// showOnlineOptions is forwarded so the content source renderer can hide online-only
		/// options.
		/// </summary>
		private StringBuilder GetHTMLForContentSourceConnection(bool showOnlineOptions)
		{
			StringBuilder cmsGatewayConnection = new StringBuilder();

			cmsGatewayConnection.AppendLine("<div class=\"category\">");
			cmsGatewayConnection.AppendLine("   <div id=\"headerContentSourceSettings\" class=\"header\"");
			cmsGatewayConnection.AppendLine("        onclick=\"categoryClicked('headerContentSourceSettings', 'contentContentSourceSettings')\"");
			cmsGatewayConnection.AppendLine("        onmouseover=\"mouseOver('headerContentSourceSettings', 'contentContentSourceSettings')\" ");
			cmsGatewayConnection.AppendLine("        onmouseout=\"mouseOut('headerContentSourceSettings', 'contentContentSourceSettings')\">");
			cmsGatewayConnection.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("contentsourcesettings.png") + "\" /></div>");
			cmsGatewayConnection.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("ContentSourceConnection.Header")) + "</div>");
			cmsGatewayConnection.AppendLine("   </div>");
			cmsGatewayConnection.AppendLine("   <div id=\"contentContentSourceSettings\" class=\"content\">");
			cmsGatewayConnection.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

			foreach (TemplateOptionGroup group in this.ContentSourceSettings.GetOptionsAsHtml(showOnlineOptions))
			{
				cmsGatewayConnection.AppendLine(GetGroupRow(group));
			}

			cmsGatewayConnection.AppendLine("      </table>");
			cmsGatewayConnection.AppendLine("   </div>");
			cmsGatewayConnection.AppendLine("</div>");

			return cmsGatewayConnection;
		}

		/// <summary>
		/// Builds the rows first and writes the category only when there is at least one, so a
		/// template without automated actions gets no block at all.
		/// </summary>
		private StringBuilder GetHTMLForAutomatedActions(PlaceholderResolver placeholderResolver, bool openCategory, ProjectTemplateViewModes viewMode)
		{
			StringBuilder automatedActions = new StringBuilder();

			// The schema level is passed along, so the same actions can render differently for
			// templates saved at different levels.
			List<TemplateOptionGroup> options = this.AutomatedActions.GetOptionsAsHtml(placeholderResolver, viewMode, this.Version);
			if (options.Count > 0)
			{
				automatedActions.AppendLine("<div class=\"category\">");
				// openCategory switches both header and content to their selected classes, which
				// makes the block show as expanded when the page opens.
				automatedActions.AppendLine("   <div id=\"headerAutomatedActions\" class=\"" + (openCategory ? "header-selected" : "header") + "\"");
				automatedActions.AppendLine("        onclick=\"categoryClicked('headerAutomatedActions', 'contentAutomatedActions')\"");
				automatedActions.AppendLine("        onmouseover=\"mouseOver('headerAutomatedActions', 'contentAutomatedActions')\" ");
				automatedActions.AppendLine("        onmouseout=\"mouseOut('headerAutomatedActions', 'contentAutomatedActions')\">");
				automatedActions.AppendLine("      <div style=\"float: left\"><img class=\"category-icon\" src=\"" + GetCategoryIconAsBase64String("automatedactions.png") + "\" /></div>");
				automatedActions.AppendLine("      <div class=\"category-title\">" + HttpUtility.HtmlEncode(RentaZoResourceManager.Instance.GetTrickyString("AutomatedActions.Header")) + "</div>");
				automatedActions.AppendLine("   </div>");
				automatedActions.AppendLine("   <div id=\"contentAutomatedActions\" class=\"" + (openCategory ? "content-selected" : "content") + "\">");
				automatedActions.AppendLine("      <table class=\"content-table\" cellpadding=\"6\">");

				foreach (TemplateOptionGroup group in options)
				{
					automatedActions.AppendLine(GetGroupRow(group));
				}

				automatedActions.AppendLine("      </table>");
				automatedActions.AppendLine("   </div>");
				automatedActions.AppendLine("</div>");
			}

			return automatedActions;
		}

		/// <summary>
		/// Closes the categories div, body and html opened by GetFirstPart.
		/// </summary>
		private StringBuilder GetLastPart()
		{
			StringBuilder allHTML = new StringBuilder();
			allHTML.AppendLine("</div>");
			allHTML.AppendLine("</body>");
			allHTML.AppendLine("</html>");
			return allHTML;
		}

		/// <summary>
		/// Turns one option group into table rows, one per option, with option and value cells
		/// written as they come since they already hold HTML; an empty option list gives an empty
		/// string.
		/// </summary>
		private string GetGroupRow(TemplateOptionGroup optionGroup)
		{
			StringBuilder option = new StringBuilder();

			// Without a group name every row gets a blank group cell; otherwise only the first row
			// shows the name.
			if (string.IsNullOrEmpty(optionGroup.GroupName))
			{
				foreach (TemplateOptionAsHtml templateOptionHtml in optionGroup.Options)
				{
					// The last row gets the bordered-row class to separate the group from the next
					// one. Positions are found with IndexOf, so an option object listed twice
					// takes the position of its first occurrence in both rows.
					option.AppendLine("<tr " + (optionGroup.Options.IndexOf(templateOptionHtml) == (optionGroup.Options.Count - 1) ? ("class=\"bordered-row\">") : (">")));
					option.AppendLine("<td class=\"group\" align=\"right\" valign=\"top\">&nbsp;</td>");
					option.AppendLine("<td class=\"option\" valign=\"top\">" + templateOptionHtml.Option + "</td>");
					option.AppendLine("<td class=\"value\" valign=\"top\">" + templateOptionHtml.Value + "</td>");
					option.AppendLine("</tr>");
				}
			}
			else
			{
				foreach (TemplateOptionAsHtml templateOptionHtml in optionGroup.Options)
				{
					option.AppendLine("<tr " + (optionGroup.Options.IndexOf(templateOptionHtml) == (optionGroup.Options.Count - 1) ? ("class=\"bordered-row\">") : (">")));
					// For a group X with three options the rows are: X with the first option,
					// blank with the second, blank with the bordered third.
					if (optionGroup.Options.IndexOf(templateOptionHtml) == 0)
					{
						option.AppendLine("<td class=\"group\" align=\"right\" valign=\"top\">" + optionGroup.GroupName + "</td>");
					}
					else
					{
						option.AppendLine("<td class=\"group\" align=\"right\" valign=\"top\">&nbsp;</td>");
					}
					option.AppendLine("<td class=\"option\" valign=\"top\">" + templateOptionHtml.Option + "</td>");
					option.AppendLine("<td class=\"value\" valign=\"top\">" + templateOptionHtml.Value + "</td>");
					option.AppendLine("</tr>");
				}
			}

			return option.ToString();
		}

		/// <summary>
		/// Recomputes and stores both minimum versions from the current contents of the template.
		/// </summary>
		public void SetMinRequiredVersions ()
		{
			this.UseTemplateMinRequiredVersion = this.determineUseTemplateMinRequiredVersion();
			this.EditTemplateMinRequiredVersion = this.determineEditTemplateMinRequiredVersion();
		}

		/// <summary>
		/// Starts from NotSpecified and raises the floor once for each feature found, so the result
		/// is the highest threshold among all features that are used.
		/// </summary>
		private MinRequiredVersion determineEditTemplateMinRequiredVersion()
		{
			MinRequiredVersion minRequiredVersion = MinRequiredVersion.NotSpecified;
			if (this.hasAutomatedActionOfType(AutomatedActionTypes.ExecuteCustomCode))
			{
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(ServerMinVersions.RentaZo78);
			}

			// Any of these server-side export actions raises the floor to the RentaZo7850
			// threshold.
			if (this.hasAutomatedActionOfType(AutomatedActionTypes.ServerSourceDocumentExport, AutomatedActionTypes.ServerTargetDocumentExport, 
				AutomatedActionTypes.ServerMQXLIFFExport, AutomatedActionTypes.ServerTwoColumnRTFExport, AutomatedActionTypes.ServerTMExport, 
				AutomatedActionTypes.ServerTBExport, AutomatedActionTypes.ServerLiveDocsExport, 
				AutomatedActionTypes.ServerLTExport, AutomatedActionTypes.ServerQAReportExport,
				AutomatedActionTypes.ServerLQAStatisticsExport, AutomatedActionTypes.ServerLQAErrorListExport))
			{
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(ServerMinVersions.RentaZo7850);
			}

			if (this.hasAutomatedActionOfType(AutomatedActionTypes.ServerExportChangeTrackedReport, AutomatedActionTypes.ServerCreateReviewerChangeReport))
			{
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(ServerMinVersions.RentaZo80);
			}

			// Null-conditional access makes a missing light resource section or MT settings list
			// count as unused.
			if (this.ProjectLightResorces?.MTSettings?.Any() == true)
			{
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(ServerMinVersions.MTOnServer);
			}

			// Exactly one branch always runs: subvendors or a group-sourcing auto-assignment raise
			// the floor to RentaZo81, otherwise it is raised to RentaZo82, so every template gets
			// one of these floors.
			if (this.Users?.Subvendors?.Any() == true || 
				this.Users?.AutoAssignInfo?.Any(a => a.AutoAssignMode == ProjectMemberAutoAssignModes.GroupSourcing) == true)
			{
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(ServerMinVersions.RentaZo81);
			}
			else
			{
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(ServerMinVersions.RentaZo82);
			}

			// ServerTBExport is also in the RentaZo7850 list above. This later, higher threshold
			// is the one that takes effect for it.
			if (this.hasAutomatedActionOfType(AutomatedActionTypes.ServerTBExport))
			{
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(ServerMinVersions.RentaZo83);
			}

			if (this.hasAutomatedActionOfType(AutomatedActionTypes.ServerExportContentToCG))
			{
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(ServerMinVersions.CMSGateway);
			}

			// Unlike the checks above this one has no null guards, so OnlineProjectSettings and
			// its WorkflowSettings must be non-null here.
			if (this.OnlineProjectSettings.WorkflowSettings.LocalCopyMTChangeDisabled)
			{
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(ServerMinVersions.LocalCopyMTChangeDisabled);
			}

			if (this.hasAutomatedActionOfType(AutomatedActionTypes.TableDocxExport, AutomatedActionTypes.ServerTableDocxExport))
			{
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(ServerMinVersions.TableDocxExportAutomatedAction);
			}

			return minRequiredVersion;
		}

		/// <summary>
		/// Only predefined value lists in the metadata affect the version needed to use a template;
		/// any non-empty list for project id, domain, subject or client raises the floor.
		/// </summary>
		private MinRequiredVersion determineUseTemplateMinRequiredVersion()
		{
			MinRequiredVersion minRequiredVersion = MinRequiredVersion.NotSpecified;

			if (this.GenericProjectMeta?.PredefinedValuesForProjectId?.Any() == true ||
				this.GenericProjectMeta?.PredefinedValuesForDomain?.Any() == true ||
				this.GenericProjectMeta?.PredefinedValuesForSubject?.Any() == true ||
				this.GenericProjectMeta?.PredefinedValuesForClient?.Any() == true)
			{
				// The floor is a fixed version built from the components 7, 5 and 5 rather than a
				// named ServerMinVersions value.
				minRequiredVersion = minRequiredVersion.IncreaseToAtLeast(new MinRequiredVersion(new MinRequiredVersion.Version(7, 5, 5)));
			}

			return minRequiredVersion;
		}

		/// <summary>
		/// True when any action list in AutomatedActions holds an action whose type is among the
		/// given types; null sections, lists or entries count as no match, and calling it with no
		/// types gives false.
		/// </summary>
		private bool hasAutomatedActionOfType(params AutomatedActionTypes[] unknownActionTypes)
		{
			return AutomatedActions?.Actions?.Any(t => t.Value?.Any(a => unknownActionTypes.Contains(a.Type)) == true) == true;
		}
	}
}
