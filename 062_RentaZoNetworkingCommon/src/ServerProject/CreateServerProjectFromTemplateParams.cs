/*
 * Serializable, read-only parameter set for creating a server project from a template: naming and
 * metadata strings, languages, a content source connection, the template resource and data, and
 * the creator's time zone. Fields marked OptionalField may be absent from a serialized stream
 * without failing deserialization, and then keep their default values. The second constructor
 * chains to the first and adds the language terminal modification info and the cloud-mode flag.
 */
using System;
using System.Collections.Generic;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class CreateServerProjectFromTemplateParams
	{
		public readonly string ProjectName;
		public readonly string Client;
		public readonly string Project;
		public readonly string Subject;
		public readonly string Domain;
		public readonly string Description;
		public readonly string SourceLanguage;
		/// <summary>
		/// Stores the caller's list, not a copy, so later changes to that list show through this
		/// read-only field.
		/// </summary>
		public readonly List<string> TargetLanguages;
		public readonly ServerProjectContentSourceConnectionInfo ContentSourceConnectionInfo;
		public readonly string TemplateResourceName;
		public readonly ProjectTemplateData TemplateData;
		public readonly TimeZoneInfo CreatorTimeZone;

		[System.Runtime.Serialization.OptionalField]
		public readonly Guid? TemplateGuid;

		[System.Runtime.Serialization.OptionalField]
		public readonly bool PreferTemplateNamingRule;

		/// <summary>
		/// Optionally deadline must be set because Template was published with deadline
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public readonly DateTime? Deadline;
	
		/// <summary>
		/// The optional parameters default to no template guid, no preference for the template
		/// naming rule, and no deadline.
		/// </summary>
		public CreateServerProjectFromTemplateParams(
			string projectName,
			string client, string project, string subject, string domain, string description,
			string sourceLanguage,
			List< string > targetLanguages,
			ServerProjectContentSourceConnectionInfo contentSourceConnectionInfo,
			string templateResourceName,
			ProjectTemplateData templateData, 
			TimeZoneInfo creatorTimeZone,
			Guid? templateGuid = null,
			bool preferTemplateNamingRule = false,
			DateTime? deadline = null )
		{
			ProjectName = projectName;
			Client = client;
			Project = project;
			Subject = subject;
			Domain = domain;
			Description = description;
			SourceLanguage = sourceLanguage;
			TargetLanguages = targetLanguages;
			ContentSourceConnectionInfo = contentSourceConnectionInfo;
			TemplateResourceName = templateResourceName;
			TemplateData = templateData;
			CreatorTimeZone = creatorTimeZone;
			TemplateGuid = templateGuid;
			PreferTemplateNamingRule = preferTemplateNamingRule;
			Deadline = deadline;
		}

		/// <summary>
		/// Set only by the second constructor; the first leaves it null.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public readonly RentaZo.Networking.Common.LanguageTerminal.LTServerProjectModificationInfo LTServerProjectModificationInfo;

		/// <summary>
		/// False unless the second constructor passes true.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public readonly bool CloudMode;

		/// <summary>
		/// The form 120's RentaZoApp sends: the language terminal's changes to the project and whether the project is
		/// made in cloud mode go with the request.
		/// </summary>
		public CreateServerProjectFromTemplateParams(string projectName, string client, string project, string subject, string domain,
			string description, string sourceLanguage, List<string> targetLanguages, ServerProjectContentSourceConnectionInfo contentSourceConnectionInfo,
			string templateResourceName, ProjectTemplateData templateData, TimeZoneInfo creatorTimeZone, Guid? templateGuid,
			RentaZo.Networking.Common.LanguageTerminal.LTServerProjectModificationInfo ltServerProjectModificationInfo, bool cloudMode)
			: this(projectName, client, project, subject, domain, description, sourceLanguage, targetLanguages, contentSourceConnectionInfo,
				templateResourceName, templateData, creatorTimeZone, templateGuid)
		{
			// The chained call passes templateGuid but not preferTemplateNamingRule or deadline,
			// so this form always leaves them false and null.
			LTServerProjectModificationInfo = ltServerProjectModificationInfo;
			CloudMode = cloudMode;
		}
	}
}
