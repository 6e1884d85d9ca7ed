/*
 * Resolves project-template placeholders for an overview display from a project's metadata and
 * languages. The constructor stores a replacement only for each non-empty value, converting
 * three-letter language codes to two-letter ones for the Iso2 placeholders. GetReplacedString then
 * substitutes the stored values, and placeholders with no stored value stay in the text.
 */
using RentaZo.Common.Utils.PlaceholderResolver;
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using System.Linq;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    public class PlaceholderResolverForOverview: IPlaceholderResolver
    {
        /// <summary>
        /// Each key is added at most once in the constructor, so Add never meets a duplicate key.
        /// </summary>
        private Dictionary<ProjectTemplatePlaceholderType, string> replacements = new Dictionary<ProjectTemplatePlaceholderType, string>();
                
        public PlaceholderResolverForOverview(TemplateGenericProjectMeta projectMetaInfo, TemplateProjectLanguages tempProjLanguages)
        {
            if (!string.IsNullOrEmpty(projectMetaInfo.NamingRule))
            {
                this.replacements.Add(ProjectTemplatePlaceholderType.ProjectName, projectMetaInfo.NamingRule);
            }

            if (!string.IsNullOrEmpty(projectMetaInfo.Client))
            {
                this.replacements.Add(ProjectTemplatePlaceholderType.Client, projectMetaInfo.Client);
            }
            
            if (!string.IsNullOrEmpty(projectMetaInfo.ProjectId))
            {
                this.replacements.Add(ProjectTemplatePlaceholderType.Project, projectMetaInfo.ProjectId);
            }

            if (!string.IsNullOrEmpty(projectMetaInfo.Domain))
            {
                this.replacements.Add(ProjectTemplatePlaceholderType.Domain, projectMetaInfo.Domain);
            }

            if (!string.IsNullOrEmpty(projectMetaInfo.Subject))
            {
                this.replacements.Add(ProjectTemplatePlaceholderType.Subject, projectMetaInfo.Subject);
            }


            if (!string.IsNullOrEmpty(tempProjLanguages.SourceLanguage))
            {
                this.replacements.Add(ProjectTemplatePlaceholderType.SrcLangIso2, RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(tempProjLanguages.SourceLanguage));
                this.replacements.Add(ProjectTemplatePlaceholderType.SrcLangIso3, tempProjLanguages.SourceLanguage);
            }

            // Single-language target placeholders take the first target, while list placeholders
            // join all targets with '-', for example deu-fra for the Iso3 list.
            if (tempProjLanguages.TargetLanguages != null && tempProjLanguages.TargetLanguages.Count() > 0)
            {
                this.replacements.Add(ProjectTemplatePlaceholderType.TrgLangIso2, RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(tempProjLanguages.TargetLanguages[0]));
                this.replacements.Add(ProjectTemplatePlaceholderType.TrgLangIso3, tempProjLanguages.TargetLanguages[0]);
                this.replacements.Add(ProjectTemplatePlaceholderType.TrgLangListIso2, String.Join("-", tempProjLanguages.TargetLanguages.Select(l => { return RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(l); }).ToArray()));
                this.replacements.Add(ProjectTemplatePlaceholderType.TrgLangListIso3, String.Join("-", tempProjLanguages.TargetLanguages.ToArray()));
            }        
        }

        /// <summary>
        /// Replaces every occurrence of each stored placeholder string; with no stored values the
        /// input comes back as is.
        /// </summary>
        public string GetReplacedString(string textWithPlaceholders)
        {
            foreach (var replacement in this.replacements)
            {
                if (textWithPlaceholders.Contains(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(replacement.Key)))
                    textWithPlaceholders = textWithPlaceholders.Replace(ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(replacement.Key), replacement.Value);
            }
            return textWithPlaceholders;
        }
    }
}
