/*
 * Singleton that describes one remote termbase under a fixed Guid and turns stored project
 * settings into per-language project entries. The constructor builds one shared global info and a
 * project-entry template, and each entry handed out is a clone of that template with its target
 * language and primary flag filled in. The global info's language list is rebuilt from the
 * add-in's two-letter codes, converted to three-letter codes. Settings are cloned on the way in
 * and out. Most members read `settings` directly, so `SetSettings` with a non-null value must come
 * first.
 */
using RentaZo.Termbase.Common;
using RentaZo.Termbase.TBAddin;
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.GUI.TBAddin;

public class TaasProjectLevelManager
{
	/// <summary>
	/// Constant identity given to the global info, so every cloned project entry refers to the same
	/// termbase Guid.
	/// </summary>
	private static readonly Guid taasTbGuid = new Guid("76D8EF16-C2DD-4709-A1BB-726F2B4EEF36");

	private static readonly TaasProjectLevelManager instance = new TaasProjectLevelManager();

	private readonly TBGlobalInfo globalInfo;

	private readonly TBProjectInfo projectInfo;

	private ProjectLevelTaasSettings settings;

	public static TaasProjectLevelManager Instance => instance;

	/// <summary>
	/// Runs once, when the static `instance` is initialized. It calls `TBAddinManager.Instance`, so
	/// that manager must already be usable at that point.
	/// </summary>
	private TaasProjectLevelManager()
	{
		globalInfo = new TBGlobalInfo(
			RentaZo.Common.ResFx.ResourceType.Local,
			"TaaS", "https://term.tilde.com/", "https://term.tilde.com/",
			"", "", "TaaS TB",
			"", "", "",
			false,
			false,
			false, false);
		globalInfo.Guid = taasTbGuid;
		setGlobalInfoLanguagesAccordingToPlugin();

		projectInfo = new TBProjectInfo();
		projectInfo.Rank = -1; // should always be last in TM-list
		projectInfo.GlobalInfo = globalInfo;
	}

	/// <summary>
	/// Rebuilds the language list in place. The object returned is the same one `GetGlobalInfo`
	/// returns, so earlier holders see the new languages too.
	/// </summary>
	public TBGlobalInfo GetGlobalInfoWithFreshLanguages()
	{
		setGlobalInfoLanguagesAccordingToPlugin();
		return globalInfo;
	}

	public TBGlobalInfo GetGlobalInfo() => globalInfo;

	private void setGlobalInfoLanguagesAccordingToPlugin()
	{
		// Clearing first makes the list match the plugin exactly. For example, plugin codes "de"
		// and "fr" leave exactly two three-letter codes.
		globalInfo.Languages.Clear();

		var languagesOfPlugin = TBAddinManager.Instance.GetTaasLanguages();
		foreach (string isoCode2 in languagesOfPlugin)
		{
			globalInfo.Languages.Add(RentaZo.Languages.LanguageData.GetIsoCode3LetterFromIsoCode2Letter(isoCode2));
		}
	}

	public static Guid TaasTbGuid => taasTbGuid;

	/// <summary>
	/// The clone keeps the template's Rank of -1 and the shared global info. IsPrimary comes from
	/// the stored settings.
	/// </summary>
	public TBProjectInfo GetTBProjectInfoForLang(string targetLanguage)
	{
		var taasTb = projectInfo.Clone();
		taasTb.TargetLanguage = targetLanguage;
		taasTb.IsPrimary = settings.IsPrimaryForLang(targetLanguage);

		return taasTb;
	}

	/// <summary>
	/// Gives one entry per language-level setting, in stored order. An empty settings list gives an
	/// empty result.
	/// </summary>
	public List<TBProjectInfo> GetTBProjectInfos()
	{
		var result = new List<TBProjectInfo>();

		foreach (var languageSettings in settings.LanguageLevelTaasSettings)
		{
			var taasTb = projectInfo.Clone();
			taasTb.TargetLanguage = languageSettings.TargetLanguage;
			taasTb.IsPrimary = languageSettings.IsPrimary;
			result.Add(taasTb);
		}

		return result;
	}

	/// <summary>
	/// Cloning both ways means later edits to the passed or returned object do not change the
	/// stored settings. Passing null clears them.
	/// </summary>
	public void SetSettings(ProjectLevelTaasSettings pSettings) => settings = pSettings?.Clone();
	public ProjectLevelTaasSettings GetSettings() => settings?.Clone();


	/// <summary>
	/// Both checks return false when no settings exist, so `IsTaasNotInProject` is not the plain
	/// negation of `IsTaasInProject`.
	/// </summary>
	public bool IsTaasInProject(string targetLanguage = null) => settings != null && settings.LookupEnabledForLang(targetLanguage);

	public bool IsTaasNotInProject(string targetLanguage = null) => settings != null && !settings.LookupEnabledForLang(targetLanguage);

	public void AddToProject(string targetLanguage)
	{
		settings.AddToProjectForLang(targetLanguage);
	}

	public void RemoveFromProject(string targetLanguage)
	{
		settings.RemoveFromProjectForLang(targetLanguage);
	}

	public bool IsTargetForNewTerms(string targetLanguage) => settings.IsPrimaryForLang(targetLanguage);

	/// <summary>
	/// Unlike `AddToProject` and `RemoveFromProject`, this does nothing when no settings are set.
	/// </summary>
	public void SetTargetForNewTerms(string targetLanguage, bool isPrimary)
	{
		settings?.SetPrimaryForLang(targetLanguage, isPrimary);
	}

	public bool IsTargetCollectionConfigured() => settings != null && !string.IsNullOrEmpty(settings.NewTermTargetCollectionId);

	/// <summary>
	/// Check `IsTargetCollectionConfigured` first, because `int.Parse` throws on a null or empty
	/// id.
	/// </summary>
	public int GetTargetCollectionId() => int.Parse(settings.NewTermTargetCollectionId);

	public string GetLookupDomain() => settings?.LookupDomain;

	/// <summary>
	/// Collection types are added in a fixed order. For example, with only private and public
	/// lookup enabled the result is [Private, Public]. With no settings it is an empty array.
	/// </summary>
	public RentaZo.TBInterfaces.Taas.TaasCollectionType[] GetLookupCollectionTypes()
	{
		List<RentaZo.TBInterfaces.Taas.TaasCollectionType> result = new(3);
		if (settings != null)
		{
			if (settings.LookupInEuroTermBank)
			{
				result.Add(RentaZo.TBInterfaces.Taas.TaasCollectionType.EuroTermBank);
			}

			if (settings.LookupInPrivateCollections)
			{
				result.Add(RentaZo.TBInterfaces.Taas.TaasCollectionType.Private);
			}

			if (settings.LookupInPublicCollections)
			{
				result.Add(RentaZo.TBInterfaces.Taas.TaasCollectionType.Public);
			}
		}

		return result.ToArray();
	}
}
