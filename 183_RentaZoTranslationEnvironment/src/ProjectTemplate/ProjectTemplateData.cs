/*
 * Defines the XML-persisted shape of a project template and a container for values that belong to
 * one project. PersistedProjectTemplateData mirrors ProjectTemplateData with public fields so
 * XmlSerializer can write and read it. Its copying constructor flattens a ProjectTemplateData
 * before saving, and GetProjectTemplateData rebuilds one after loading. The two
 * minimum-required-version values are stored as plain strings in the persisted form.
 * ProjectSpecificValueContainer starts with empty lists and an empty user set.
 */
using RentaZo.Common;
using RentaZo.TranslationEnvironment;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// The root element is named ProjectTemplateData rather than after this class, so saved files
	/// carry the runtime type's name.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("ProjectTemplateData")]
	public class PersistedProjectTemplateData
	{
		/// <summary>
		/// Collects child elements that match no field here, so unrecognised elements are kept on
		/// load and written back on save.
		/// </summary>
		[System.Xml.Serialization.XmlAnyElement]
		public System.Xml.XmlElement[] __forwardCompatibleElements;

		public TemplateGenericProjectMeta GenericProjectMeta;

		public TemplateGenericProjectFlags GenericProjectFlags;

		public TemplateProjectLanguages ProjectLanguages;

		public TemplateOnlineProjectSettings OnlineProjectSettings;

		/// <summary>
		/// Persisted class for translation memories.
		/// </summary>
		public TemplateTranslationMemoryResources ProjectTMs;

		/// <summary>
		/// Persisted class for termbases.
		/// </summary>
		public TemplateTermBaseResources ProjectTBs;

		/// <summary>
		/// Persisted class for corpora.
		/// </summary>
		public TemplateHeavyResources<TemplateCorpusResourceInfo> ProjectCorpora;

		/// <summary>
		/// Persisted class for muses.
		/// </summary>
		public TemplateHeavyResources<TemplateMuseResourceInfo> ProjectMuses;

		/// <summary>
		/// Persisted class for other types of resources.
		/// </summary>
		public TemplateLightResources ProjectLightResources;

		public TemplateContentSourceSettings ContentSourceSettings;

		public TemplateUsers UsersAndDeadlines;

		public TemplateAutomatedActions AutomatedActions;

		public int Version;

		public string UseTemplateMinRequiredVersion;

		public string EditTemplateMinRequiredVersion;

		public PersistedProjectTemplateData()
		{
		}

		/// <summary>
		/// Takes each section value as it stands, without cloning. Termbases, light resources and
		/// users come from source members whose names differ from the fields here.
		/// </summary>
		public PersistedProjectTemplateData(ProjectTemplateData sourceData)
		{
			GenericProjectMeta = sourceData.GenericProjectMeta;
			GenericProjectFlags = sourceData.GenericProjectFlags;
			ProjectLanguages = sourceData.ProjectLanguages;
			OnlineProjectSettings = sourceData.OnlineProjectSettings;
			ProjectTMs = sourceData.ProjectTMs;
			ProjectTBs = sourceData.ProjectTBsEx;
			ProjectCorpora = sourceData.ProjectCorpora;
			ProjectMuses = sourceData.ProjectMuses;
			ProjectLightResources = sourceData.ProjectLightResorces;
			ContentSourceSettings = sourceData.ContentSourceSettings;
			UsersAndDeadlines = sourceData.Users;
			AutomatedActions = sourceData.AutomatedActions;
			Version = sourceData.Version;
			// A null version object gives a null string, and XmlSerializer then leaves the element
			// out.
			UseTemplateMinRequiredVersion = sourceData.UseTemplateMinRequiredVersion?.GetAsSingleString();
			EditTemplateMinRequiredVersion = sourceData.EditTemplateMinRequiredVersion?.GetAsSingleString();
		}

		/// <summary>
		/// Passes the sections in the constructor's parameter order. It always wraps both version
		/// strings in new MinRequiredVersion objects, even when a string is null because the loaded
		/// file lacked it.
		/// </summary>
		public ProjectTemplateData GetProjectTemplateData()
		{
			return new ProjectTemplateData(GenericProjectMeta, GenericProjectFlags, ProjectLanguages, OnlineProjectSettings, ProjectTMs, ProjectTBs, ProjectCorpora, ProjectMuses, ProjectLightResources, ContentSourceSettings, UsersAndDeadlines, AutomatedActions, Version)
			{
				UseTemplateMinRequiredVersion = new MinRequiredVersion(UseTemplateMinRequiredVersion),
				EditTemplateMinRequiredVersion = new MinRequiredVersion(EditTemplateMinRequiredVersion)
			};
		}
	}

	[System.Serializable]
	public class ProjectSpecificValueContainer
	{
		[System.Serializable]
		public class ProjectTMInfo
		{
			public string Name;

			public string LanguageCode;

			public bool IsWorking;

			public bool IsMaster;
		}

		public string TemplateResourceName;

		public string ProjectName;

		public string SourceLanguageCode;

		public List<string> TargetLanguageCodes;

		public string ProjectId;

		public string ClientId;

		public string Domain;

		public string Subject;

		/// <summary>
		/// OptionalField lets binary deserialization accept data that lacks Description, leaving
		/// the field null.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public string Description;

		public List<ProjectTMInfo> TranslationMemories;

		public List<string> TermBases;

		public List<string> LiveDocs;

		public TemplateUsers Users;

		/// <summary>
		/// Starts every list and Users empty rather than null, so callers can add entries without
		/// null checks.
		/// </summary>
		public ProjectSpecificValueContainer()
		{
			TargetLanguageCodes = new List<string>();
			TranslationMemories = new List<ProjectTMInfo>();
			TermBases = new List<string>();
			LiveDocs = new List<string>();
			Users = new TemplateUsers();
		}
	}
}
