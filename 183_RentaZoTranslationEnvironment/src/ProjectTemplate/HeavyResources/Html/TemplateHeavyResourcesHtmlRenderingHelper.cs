/*
 * Turns meta-match flags into localized labels joined by " • ". They always appear in the order
 * Client, Domain, Project, Subject. None, or a value with none of these four bits set, gives an
 * empty string. For example, Client combined with Subject yields the Client label, a bullet and
 * the Subject label.
 */
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.HeavyResources.Html
{
	internal static class TemplateHeavyResourcesHtmlRenderingHelper
	{
		public static string GetMetaOptions(RentaZoResourceManager mrm, TemplateResourceMetaMatchType metaMatchType)
		{
			List<string> metaCriteria = new List<string>();
			if (metaMatchType != TemplateResourceMetaMatchType.None)
			{
				// Each flag is tested by masking, so any combination of the four is listed.
				if ((metaMatchType & TemplateResourceMetaMatchType.Client) > TemplateResourceMetaMatchType.None)
				{
					metaCriteria.Add(mrm.GetTrickyString("NameAndMetaInformation.Client"));
				}
				if ((metaMatchType & TemplateResourceMetaMatchType.Domain) > TemplateResourceMetaMatchType.None)
				{
					metaCriteria.Add(mrm.GetTrickyString("NameAndMetaInformation.Domain"));
				}
				if ((metaMatchType & TemplateResourceMetaMatchType.Project) > TemplateResourceMetaMatchType.None)
				{
					metaCriteria.Add(mrm.GetTrickyString("NameAndMetaInformation.Project"));
				}
				if ((metaMatchType & TemplateResourceMetaMatchType.Subject) > TemplateResourceMetaMatchType.None)
				{
					metaCriteria.Add(mrm.GetTrickyString("NameAndMetaInformation.Subject"));
				}
			}

			return string.Join(" • ", metaCriteria);
		}
	}
}
