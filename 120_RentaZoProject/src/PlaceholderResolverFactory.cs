using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
	/// <summary>
	/// Builds the placeholder resolver for an existing project: date and time, the project's languages,
	/// and its client, project id, domain, subject and name where they are set (as ProjectTemplateData does).
	/// </summary>
	public static class PlaceholderResolverFactory
	{
		public static PlaceholderResolver Create(ProjectInfoCore projectInfo)
		{
			PlaceholderResolver resolver = new PlaceholderResolver(projectInfo.SourceLangCode, projectInfo.TargetLangCodes, true);
			set(resolver, ProjectTemplatePlaceholderType.Client, projectInfo.ClientID);
			set(resolver, ProjectTemplatePlaceholderType.Project, projectInfo.ProjectID);
			set(resolver, ProjectTemplatePlaceholderType.Domain, projectInfo.Domain);
			set(resolver, ProjectTemplatePlaceholderType.Subject, projectInfo.Subject);
			set(resolver, ProjectTemplatePlaceholderType.ProjectName, projectInfo.Name);
			return resolver;
		}

		/// <summary>
		/// The resolver for a project template (the template's automated action settings forms): its languages, client,
		/// project id, domain and subject, and the project name from its naming rule, as ProjectTemplateData fills them.
		/// Written from its callers (the report and export settings forms).
		/// </summary>
		public static PlaceholderResolver Create(ProjectTemplateData templateData)
		{
			PlaceholderResolver resolver = new PlaceholderResolver(templateData.ProjectLanguages.SourceLanguage, templateData.ProjectLanguages.TargetLanguages, true);
			set(resolver, ProjectTemplatePlaceholderType.Client, templateData.GenericProjectMeta.Client);
			set(resolver, ProjectTemplatePlaceholderType.Project, templateData.GenericProjectMeta.ProjectId);
			set(resolver, ProjectTemplatePlaceholderType.Domain, templateData.GenericProjectMeta.Domain);
			set(resolver, ProjectTemplatePlaceholderType.Subject, templateData.GenericProjectMeta.Subject);
			if (!string.IsNullOrEmpty(templateData.GenericProjectMeta.NamingRule))
			{
				resolver[ProjectTemplatePlaceholderType.ProjectName] = resolver.GetReplacedString(templateData.GenericProjectMeta.NamingRule);
			}
			return resolver;
		}

		private static void set(PlaceholderResolver resolver, ProjectTemplatePlaceholderType type, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				resolver[type] = value;
			}
		}
	}
}
