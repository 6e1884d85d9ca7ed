/*
 * Builds a map from template placeholder kinds to text taken from a project's details and the
 * local clock, then substitutes those values into strings. The constructors chain: the
 * parameterless one creates the empty map, the project constructor fills it, and the template
 * constructor adds the template name on top. GetReplacedString only reads the map, so every entry
 * must be in place before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.GUI;
using System.Windows.Forms;
using RentaZo.Control;
using Bridarix.Utils;

namespace RentaZo.Project
{
	class PlaceholderResolver : IPlaceholderResolver
	{
		public Dictionary<ProjectTemplatePlaceholderType, string> ReplacementDirectory { get; private set;}

		public PlaceholderResolver() {
			ReplacementDirectory = new Dictionary<ProjectTemplatePlaceholderType, string>();;
		}

		public PlaceholderResolver(ProjectInfoCore projectInfo)
			:this() {
			// Name, client ID, project ID, domain and subject get entries only when non-empty, so
			// their placeholders pass through GetReplacedString unchanged when the project lacks
			// them.
			if (!string.IsNullOrEmpty(projectInfo.Name))
				ReplacementDirectory.Add(ProjectTemplatePlaceholderType.ProjectName, projectInfo.Name);
			if (!string.IsNullOrEmpty(projectInfo.ClientID))
				ReplacementDirectory.Add(ProjectTemplatePlaceholderType.ClientProjectId, projectInfo.ClientID);
			if (!string.IsNullOrEmpty(projectInfo.ProjectID))
				ReplacementDirectory.Add(ProjectTemplatePlaceholderType.ProjectId, projectInfo.ProjectID);
			if (!string.IsNullOrEmpty(projectInfo.Domain))
				ReplacementDirectory.Add(ProjectTemplatePlaceholderType.Domain, projectInfo.Domain);
			if (!string.IsNullOrEmpty(projectInfo.Subject))
				ReplacementDirectory.Add(ProjectTemplatePlaceholderType.Subject, projectInfo.Subject);
			// One DateTime.Now read feeds all four date and time entries so they agree with each
			// other; Month and Day are zero-padded (3 becomes "03") and Time is 24-hour with a
			// dash, e.g. "14-05".
			var dateTime = DateTime.Now;
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.Year, dateTime.Year.ToString());
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.Month, dateTime.Month.ToString("00"));
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.Day, dateTime.Day.ToString("00"));
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.Time, dateTime.ToString("HH-mm"));
			// Language codes are held as three-letter codes; each gets a two-letter entry through
			// LanguageData and a three-letter entry as is. TargetLangCodes needs at least one
			// element because index 0 is read.
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.SourceLanguageCode, Bridarix.Utils.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(projectInfo.SourceLangCode));
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.SourceLanguageCodeISO639_3Letters, projectInfo.SourceLangCode);
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.FirstTargetLanguageCode, Bridarix.Utils.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(projectInfo.TargetLangCodes[0]));
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.FirstTargetLanguageCodeISO639_3Letters, projectInfo.TargetLangCodes[0]);
			// The dashed entries keep list order: targets A then B give "A-B", and a single target
			// gives just that code with no dash.
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.TargetLanguageCodesSeparatedByDash, string.Join("-",
				projectInfo.TargetLangCodes.Select(l => Bridarix.Utils.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(l)).ToArray()));
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.TargetLanguageCodesSeparatedByDashISO639_3Letters, string.Join("-", projectInfo.TargetLangCodes.ToArray()));
		}

		public PlaceholderResolver(ProjectInfoCore projectInfo, CreateProjectFromTemplateParams projectCreateParams)
			:this(projectInfo) {
			ReplacementDirectory.Add(ProjectTemplatePlaceholderType.ProjectTemplateName, projectCreateParams.TemplateResource.Name);
		}

		/// <summary>
		/// Each entry replaces every occurrence of its placeholder text, and placeholders without
		/// an entry stay as written. If a value itself contained another placeholder's text,
		/// whether that gets replaced would depend on dictionary enumeration order.
		/// </summary>
		public string GetReplacedString(string textWithPlaceholders) {
			foreach (var kvp in ReplacementDirectory) {
				if (textWithPlaceholders.Contains(kvp.Key.GetPlaceholderString()))
					textWithPlaceholders = textWithPlaceholders.Replace(kvp.Key.GetPlaceholderString(), kvp.Value);
			}
			return textWithPlaceholders;
		}
	}
}
