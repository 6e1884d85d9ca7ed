/*
 * Checks which languages being added to a project are absent from each of its term bases, asks the
 * user through a confirmation form, and packs the answer into a ProjectTBCheckResult.
 * CheckProjectTBs collects the missing codes per term base, hands them to
 * TBLangsMismatchConfirmForm, and returns null when the user doesn't confirm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.Management;
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.Project
{
	public static class ProjectTBLanguageChecker
	{
		public static ProjectTBCheckResult CheckProjectTBs(TBGlobalInfoCollection projectTBs,
														   List<string> addedLanguages)
		{
			var projectTBCheckResult = new ProjectTBCheckResult();
			projectTBCheckResult.NewLanguages = addedLanguages;
			var autoAddLanguages = new List<Tuple<TBGlobalInfo, List<string>>>();
			var foundLazyTB = false;
			foreach (TBGlobalInfo termBase in projectTBs)
			{
				if(!termBase.IsQTerm)
				{
					var missingLanguages = new List<string>();
					foreach (var languageCode in addedLanguages)
					{

						var containsLanguage = termBase.ContainsLanguage(languageCode);
						// A language counts as lazily present only when the exact code is absent
						// but its major language is; such a case raises the lazy flag instead of
						// being listed as missing.
						var lazyLanguage = !containsLanguage && 
									   termBase.ContainsLazyLanguage(Languages.Language.GetMajorLang(languageCode));
						foundLazyTB |= lazyLanguage;
						if (!containsLanguage && !lazyLanguage)
						{
							missingLanguages.Add(languageCode);
						}
					}

					if (missingLanguages.Any())
					{
						autoAddLanguages.Add(new Tuple<TBGlobalInfo, List<string>>(termBase, missingLanguages));
					}
				}
			}

			var result = TBLangsMismatchConfirmForm.ConfirmAddLanguagesToProject(foundLazyTB, autoAddLanguages);
			if(!result.Confirmed)
				return null;

			if (result.AddMissingLanguages)
			{
				projectTBCheckResult.AutoAddLanguages = true;
				projectTBCheckResult.LanguagesToAddToTBs = autoAddLanguages;
			}

			return projectTBCheckResult;
		}
	}

	public class ProjectTBCheckResult
	{ 
		public bool AutoAddLanguages;
		public List<Tuple<TBGlobalInfo, List<string>>> LanguagesToAddToTBs;
		public List<string> NewLanguages;

	}
}
