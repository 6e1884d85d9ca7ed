/*
 * Builds one HTML option group per target language showing who holds the translator, first
 * reviewer and second reviewer roles. Each role's list combines individual users and subvendor
 * groups. Per-language lists are first filled from ProjectUsers and then from Subvendors, so group
 * names follow user names. Each row label gets a suffix naming the auto-assign mode, when one is
 * set. Labels and names are HTML-encoded.
 */
using RentaZo.Common;
using RentaZo.Languages;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.Html
{
	public static class TemplateUsersExtensions
	{
		/// <summary>
		/// Role assignments with any other id are ignored when building the lists.
		/// </summary>
		private const ushort TranslatorRoleId = 1000;
		private const ushort Reviewer1RoleId = 2000;
		private const ushort Reviewer2RoleId = 3000;

		public static List<TemplateOptionGroup> GetOptionsAsHtml(this TemplateUsers settings, List<string> targetLanguageCodes)
		{
			RentaZoResourceManager mrm = RentaZoResourceManager.Instance;
			string fallbackNotSet = mrm.GetTrickyString("ProjectTemplate.NotSet");
			string trPrefix = mrm.GetTrickyString("UserAssignment.TR");
			string r1Prefix = mrm.GetTrickyString("UserAssignment.R1");
			string r2Prefix = mrm.GetTrickyString("UserAssignment.R2");
			Dictionary<string, List<string>> dictTransForLang = new Dictionary<string, List<string>>();
			Dictionary<string, List<string>> dictR1ForLang = new Dictionary<string, List<string>>();
			Dictionary<string, List<string>> dictR2ForLang = new Dictionary<string, List<string>>();
			// Duplicate language codes collapse into one key. All three dictionaries get the same
			// keys, so each can be indexed by any key from the others.
			foreach (string lang in targetLanguageCodes)
			{
				if (!dictTransForLang.ContainsKey(lang))
					dictTransForLang.Add(lang, new List<string>());
				if (!dictR1ForLang.ContainsKey(lang))
					dictR1ForLang.Add(lang, new List<string>());
				if (!dictR2ForLang.ContainsKey(lang))
					dictR2ForLang.Add(lang, new List<string>());
			}

			// Every language code on a user's or group's role must be among targetLanguageCodes,
			// or the dictionary indexer throws KeyNotFoundException.
			foreach (TemplateUserInfo user in settings.ProjectUsers)
			{
				foreach (TemplateUserLanguageAndRole langAndRole in user.LanguagesAndRoles)
				{
					if (langAndRole.RoleId == TranslatorRoleId)
						dictTransForLang[langAndRole.LanguageCode].Add(user.UserName);

					if (langAndRole.RoleId == Reviewer1RoleId)
						dictR1ForLang[langAndRole.LanguageCode].Add(user.UserName);

					if (langAndRole.RoleId == Reviewer2RoleId)
						dictR2ForLang[langAndRole.LanguageCode].Add(user.UserName);
				}
			}

			foreach (TemplateSubvendorGroupInfo groupInfo in settings.Subvendors)
			{
				foreach (TemplateUserLanguageAndRole langAndRole in groupInfo.LanguagesAndRoles)
				{
					if (langAndRole.RoleId == TranslatorRoleId)
						dictTransForLang[langAndRole.LanguageCode].Add(groupInfo.GroupName);

					if (langAndRole.RoleId == Reviewer1RoleId)
						dictR1ForLang[langAndRole.LanguageCode].Add(groupInfo.GroupName);

					if (langAndRole.RoleId == Reviewer2RoleId)
						dictR2ForLang[langAndRole.LanguageCode].Add(groupInfo.GroupName);
				}
			}

			List<TemplateOptionGroup> ret = new List<TemplateOptionGroup>();

			// Groups are built from the translator dictionary's keys, which are the same as the
			// reviewer dictionaries' keys.
			foreach (string langKey in dictTransForLang.Keys)
			{
				string optionNameTr = trPrefix + GetAbbreviation(settings.AutoAssignInfo, mrm, langKey, TranslatorRoleId);
				string optionNameR1 = r1Prefix + GetAbbreviation(settings.AutoAssignInfo, mrm, langKey, Reviewer1RoleId);
				string optionNameR2 = r2Prefix + GetAbbreviation(settings.AutoAssignInfo, mrm, langKey, Reviewer2RoleId);

				List<TemplateOptionAsHtml> options = new List<TemplateOptionAsHtml>
				{
					new TemplateOptionAsHtml(HttpUtility.HtmlEncode(optionNameTr), dictTransForLang[langKey].Count == 0 
					? fallbackNotSet
					: string.Join(" • ", dictTransForLang[langKey].Select(n => HttpUtility.HtmlEncode(n)))),

					new TemplateOptionAsHtml(HttpUtility.HtmlEncode(optionNameR1), dictR1ForLang[langKey].Count == 0
					? fallbackNotSet
					: string.Join(" • ", dictR1ForLang[langKey].Select(n => HttpUtility.HtmlEncode(n)))),

					new TemplateOptionAsHtml(HttpUtility.HtmlEncode(optionNameR2), dictR2ForLang[langKey].Count == 0
					? fallbackNotSet
					: string.Join(" • ", dictR2ForLang[langKey].Select(n => HttpUtility.HtmlEncode(n))))
				};
				ret.Add(TemplateOptionGroup.WithLanguage(new Language(langKey), options));
			}
			return ret;
		}

		/// <summary>
		/// Uses the first auto-assign entry for the language and role. FirstAccept and
		/// GroupSourcing each give " (label)". For example, the TR prefix becomes TR plus "
		/// (FirstAccept label)". Other modes, or no entry, give an empty suffix.
		/// </summary>
		private static string GetAbbreviation(IReadOnlyList<TemplateUserAutoAssignInfoForRoleAndLang> autoAssignInfos, RentaZoResourceManager mrm, string langKey, ushort roleId)
		{
			string autoAssignSelfDescLabel = mrm.GetTrickyString("UserAssignment.FirstAccept");
			string autoAssignGroupLabel = mrm.GetTrickyString("UserAssignment.GroupSourcing");

			TemplateUserAutoAssignInfoForRoleAndLang foundInfo = autoAssignInfos.FirstOrDefault(u => u.LanguageCode == langKey && u.RoleId == roleId);
			if (foundInfo != null)
			{
				if (foundInfo.AutoAssignMode == ProjectMemberAutoAssignModes.FirstAccept)
				{
					return " (" + autoAssignSelfDescLabel + ")";
				}
				else if (foundInfo.AutoAssignMode == ProjectMemberAutoAssignModes.GroupSourcing)
				{
					return " (" + autoAssignGroupLabel + ")";
				}
			}

			return string.Empty;
		}
	}
}
