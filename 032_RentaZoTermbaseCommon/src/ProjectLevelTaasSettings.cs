// Missing from the first commit (no part holds it): a project's termbase-service settings (saved in the project's
// info, 120), written from its callers (TaasProjectLevelManager of 209, ProjectInfo/ProjectDocument of 120). The service
// is in a project for a target language when that language has an entry in LanguageLevelTaasSettings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.Common
{
	public class ProjectLevelTaasSettings
	{
		// Null in the files of projects saved before the settings were kept per language (see UpgradeProjectLevelTaasSettings).
		public List<LanguageLevelTaasSettings> LanguageLevelTaasSettings { get; set; }
		public string NewTermTargetCollectionId { get; set; }
		public string LookupDomain { get; set; }
		public Boolean LookupInEuroTermBank { get; set; }
		public Boolean LookupInPrivateCollections { get; set; }
		public Boolean LookupInPublicCollections { get; set; }

		// A new project looks up every kind of collection and has the service for no language yet.
		public static ProjectLevelTaasSettings CreateDefault()
		{
			return new ProjectLevelTaasSettings { LanguageLevelTaasSettings = new List<LanguageLevelTaasSettings>(),
				LookupInEuroTermBank = true, LookupInPrivateCollections = true, LookupInPublicCollections = true };
		}

		// Settings of an older project file held the service for the whole project: it gets an entry for each target language.
		public void UpgradeProjectLevelTaasSettings(IEnumerable<string> targetLangCodes)
		{
			LanguageLevelTaasSettings = targetLangCodes.Select(l => new LanguageLevelTaasSettings { TargetLanguage = l }).ToList();
		}

		public ProjectLevelTaasSettings Clone()
		{
			ProjectLevelTaasSettings clone = (ProjectLevelTaasSettings)MemberwiseClone();
			clone.LanguageLevelTaasSettings = LanguageLevelTaasSettings?.Select(s => s.Clone()).ToList();
			return clone;
		}

		private LanguageLevelTaasSettings forLang(string targetLanguage)
		{
			return LanguageLevelTaasSettings?.FirstOrDefault(s => s.TargetLanguage == targetLanguage);
		}

		// With no language given: whether the service is in the project for any language.
		public bool LookupEnabledForLang(string targetLanguage)
		{
			return targetLanguage == null ? LanguageLevelTaasSettings?.Count > 0 : forLang(targetLanguage) != null;
		}

		public void AddToProjectForLang(string targetLanguage)
		{
			if (forLang(targetLanguage) != null)
				return;
			if (LanguageLevelTaasSettings == null)
				LanguageLevelTaasSettings = new List<LanguageLevelTaasSettings>();
			LanguageLevelTaasSettings.Add(new LanguageLevelTaasSettings { TargetLanguage = targetLanguage });
		}

		public void RemoveFromProjectForLang(string targetLanguage)
		{
			LanguageLevelTaasSettings?.RemoveAll(s => s.TargetLanguage == targetLanguage);
		}

		public bool IsPrimaryForLang(string targetLanguage)
		{
			return forLang(targetLanguage)?.IsPrimary ?? false;
		}

		public void SetPrimaryForLang(string targetLanguage, bool isPrimary)
		{
			LanguageLevelTaasSettings settings = forLang(targetLanguage);
			if (settings != null)
				settings.IsPrimary = isPrimary;
		}
	}
}
