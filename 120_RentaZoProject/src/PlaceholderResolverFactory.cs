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

		private static void set(PlaceholderResolver resolver, ProjectTemplatePlaceholderType type, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				resolver[type] = value;
			}
		}
	}
}
