/*
 * Builds a new translation memory restricted to the project from a TMX entry, using the entry's
 * file name without extension as the target language code. It overrides GetTMInfoForTMCreation to
 * describe the TM to create. It reports one project assignment for that language and no settings
 * resources.
 */
using System.IO;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;

public class ProjectTMHandler : LocalTMHandler<ProjectTMHandlerContext>, ITMImportHandler, ISupportImportIntoExistingTM
{
	public ProjectTMHandler(ProjectTMHandlerContext context) : base(context)
	{
	}

	public IReadOnlyCollection<TMProjectAssignment> GetTMProjectAssignments(string tmInfoOrTmxPath)
	{
		// For TmxPath "pkg/de-DE.tmx" this yields one assignment for "de-DE"; the path argument is
		// not used.
		return [new TMProjectAssignment(PackageTMTargetLangCode, true)];
	}

	public IReadOnlyCollection<ResourceRef> GetTMSettingsResources() => [];

	protected override RentaZo.TranslationMemory.Common.TMGlobalInfo GetTMInfoForTMCreation()
	{
		var sourceLangCode = Context.ProjectInfo.SourceLangCode;

		var tmInfo = RentaZo.TranslationMemory.Common.TMGlobalInfo.CreateTMGlobalInfoWithCurrentVersion();
		if (Context.AllSourceTmsAreNgtms)
		{
			tmInfo.TMEngineType = RentaZo.TranslationMemory.Common.TMEngineType.NGTMEngine;
		}

		tmInfo.LanguagePair = new RentaZo.Common.LanguagePair(sourceLangCode, PackageTMTargetLangCode);
		// The engine type must be set first, because both this flag and reverse lookup below
		// depend on it; NGTM TMs allow no multiple translations.
		tmInfo.AllowMultipleTranslations = tmInfo.TMEngineType != RentaZo.TranslationMemory.Common.TMEngineType.NGTMEngine;
		tmInfo.AllowReverseLookup = Context.TMFunctions.IsReverseLookupAllowedForLanguage(tmInfo.TMEngineType, PackageTMTargetLangCode);

		// The name is made unique before the directory is derived from it, e.g. "Project TM
		// (de-DE) - Alpha" under TMRootFolder.
		tmInfo.Name = Context.TMFunctions.FindUniqueTMName(DesiredTMName);
		tmInfo.Directory = Path.Combine(Context.TMRootFolder, tmInfo.Name);

		tmInfo.RestrictedProjectId = Context.ProjectInfo.ProjectGuid;
		// Each call produces a fresh Guid, so repeated calls describe distinct TMs.
		tmInfo.Guid = Guid.NewGuid();
		return tmInfo;
	}

	private string PackageTMTargetLangCode => Path.GetFileNameWithoutExtension(Context.TmxPath);

	private string DesiredTMName => $"Project TM ({PackageTMTargetLangCode}) - {Context.ProjectInfo.ProjectName}";
}
