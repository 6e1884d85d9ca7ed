/*
 * Imports termbases from a handoff package into the current project. ImportProjectTB handles a
 * project termbase given as a CSV entry. ImportEntireOrRemoteTB reads a TBGlobalInfo XML entry and
 * sends it down the local (entire) or remote path. Each path builds a handler context, gets a
 * handler from ImportHandlerFactory and runs the shared Import, which either imports into an
 * existing termbase or creates one. Import then assigns the termbase to the project for the target
 * languages it covers. ProcessTBImportResult records newly created termbases in ResourcesCreated.
 */
using System.IO;
using RentaZo.Common.Job;
using RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers;
using RentaZo.Termbase.Common;
using ITBImportHandler = RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers.ITBImportHandler;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase;

public class HandoffTBImporter
{
	public required IJob ParentJob { private get; init; }

	public required IHandoffTBSource TBSource { private get; init; }

	public required IHandoffTBFunctions TBFunctions { private get; init; }

	public required IHandoffTBProjectContext ProjectContext { private get; init; }

	public required ITBImportHandlerFactory ImportHandlerFactory { private get; init; }

	public required IPackageTBInfoFactory PackageTBInfoFactory { private get; init; }

	public required ResourceImportSettings<ImportIntoTBTarget> TBImportSettings { private get; init; }

	/// <summary>
	/// Passed as AlreadyImportedTBGuidMapping to entire-termbase handlers; the same dictionary
	/// instance is shared with the caller, not copied.
	/// </summary>
	public required Dictionary<Guid, Guid> ResourceGuidChanges { private get; init; }

	/// <summary>
	/// Caller-owned list that receives a TBGlobalInfo only when an import reports a new resource.
	/// </summary>
	public required List<object> ResourcesCreated { private get; init; }

	public required string TBRootFolder { private get; init; }

	public void ImportProjectTB(HandoffPackageInfo packageInfo, string csvPath)
	{
		// The settings check runs before the root folder is ensured, so a skipped resource causes
		// no folder work.
		if (!TBImportSettings.ShouldImportResource(csvPath))
		{
			return;
		}

		EnsureTBRootFolderExists();

		var basicInfo = packageInfo.ToBasicInfo();
		var projectTBs = ProjectContext.GetProjectTBs();

		var context = new ProjectTBHandlerContext
		{
			ParentJob = ParentJob,
			ProgressContext = ParentJob.JobInfo,
			TBFunctions = TBFunctions,
			TBSource = TBSource,
			ProjectInfo = ProjectContext.ProjectInfo,
			DefaultUsernameForImport = basicInfo.Username,
			CsvPath = csvPath,
			TBRootFolder = this.TBRootFolder,
			ProjectTBs = projectTBs
		};

		var importHandler = ImportHandlerFactory.CreateForProjectTB(context);
		var importResult = Import(importHandler, csvPath);
		ProcessTBImportResult(importResult);
	}

	public void ImportEntireOrRemoteTB(HandoffPackageInfo packageInfo, string tbInfoPath)
	{
		if (!TBImportSettings.ShouldImportResource(tbInfoPath))
		{
			return;
		}

		EnsureTBRootFolderExists();

		// The info entry decides the path: local termbases are rebuilt from their CSV, while
		// non-local ones are resolved as remote.
		var tbInfo = TBSource.DeserializeFromXmlEntry<TBGlobalInfo>(tbInfoPath);
		if (tbInfo.IsLocal())
		{
			ImportEntireTB(packageInfo, tbInfo, tbInfoPath);
		}
		else
		{
			ImportRemoteTB(packageInfo, tbInfo, tbInfoPath);
		}
	}

	private void ImportEntireTB(HandoffPackageInfo packageInfo, TBGlobalInfo tbInfo, string tbInfoPath)
	{
		var basicInfo = packageInfo.ToBasicInfo();
		var packageTBInfo = PackageTBInfoFactory.Create(packageInfo, tbInfo);

		// The CSV must sit beside the info entry with the same base name, e.g. "tbs/abc.xml"
		// becomes "tbs/abc.csv".
		string csvPath = Path.ChangeExtension(tbInfoPath, ".csv");

		var context = new EntireTBHandlerContext
		{
			ParentJob = ParentJob,
			ProgressContext = ParentJob.JobInfo,
			TBFunctions = TBFunctions,
			TBSource = TBSource,
			ProjectInfo = ProjectContext.ProjectInfo,
			DefaultUsernameForImport = basicInfo.Username,
			CsvPath = csvPath,
			TBRootFolder = this.TBRootFolder,
			PackageTBInfo = packageTBInfo,
			AlreadyImportedTBGuidMapping = ResourceGuidChanges
		};

		var importHandler = ImportHandlerFactory.CreateForEntireTB(context);
		// The settings lookup inside Import is keyed by the info path, not the CSV path, so
		// targets for entire termbases must be configured on that path.
		var importResult = Import(importHandler, tbInfoPath);
		ProcessTBImportResult(importResult);
	}

	private void ImportRemoteTB(HandoffPackageInfo packageInfo, TBGlobalInfo tbInfo, string tbInfoPath)
	{
		var packageTBInfo = PackageTBInfoFactory.Create(packageInfo, tbInfo);

		// The remote context carries no job, source or folder, because a remote termbase is not
		// built from package files.
		var context = new RemoteTBHandlerContext
		{
			TBFunctions = TBFunctions,
			ProjectInfo = ProjectContext.ProjectInfo,
			PackageTBInfo = packageTBInfo
		};

		var importHandler = ImportHandlerFactory.CreateForRemoteTB(context);
		var importResult = Import(importHandler, tbInfoPath);
		ProcessTBImportResult(importResult);
	}

	private ResourceImportResult<TBGlobalInfo>? Import(ITBImportHandler importHandler, string tbInfoOrCsvPath)
	{
		ResourceImportResult<TBGlobalInfo>? importResult;
		// When settings name an existing target, the handler must implement
		// ISupportImportIntoExistingTB; otherwise the cast throws InvalidCastException.
		if (TBImportSettings.ShouldImportIntoExistingResource(tbInfoOrCsvPath, out var importIntoTBTarget))
		{
			importResult = ((ISupportImportIntoExistingTB)importHandler).ImportIntoExistingTB(importIntoTBTarget.Guid, importIntoTBTarget.AddMissingLanguages);
		}
		else
		{
			importResult = importHandler.Import();
		}
		// A null result means nothing was imported, so no project assignment is made and nothing
		// is recorded as created.
		if (importResult is null)
		{
			return null;
		}
		var tb = importResult.ResourceInfo;

		var tbProjectAssignments = importHandler.GetTBProjectAssignments();
		AddTBToProject(tb, tbProjectAssignments);

		return importResult;
	}

	private void AddTBToProject(TBGlobalInfo tbInfo, IReadOnlyCollection<TBProjectAssignment> assignments)
	{
		foreach (var assignment in assignments)
		{
			// An assignment is applied only if Language.ContainsSimilar matches its target
			// language against the termbase's languages; other assignments are dropped without
			// notice.
			if (RentaZo.Languages.Language.ContainsSimilar(tbInfo.LanguagesAsArray, assignment.TargetLang))
			{
				ProjectContext.AddTBToProject(tbInfo, assignment);
			}
		}
	}

	private void ProcessTBImportResult(ResourceImportResult<TBGlobalInfo>? result)
	{
		// Imports that reuse an existing or remote termbase report IsNewResource false and are not
		// added.
		if (result?.IsNewResource == true)
		{
			ResourcesCreated.Add(result.ResourceInfo);
		}
	}

	private void EnsureTBRootFolderExists()
	{
		TBFunctions.EnsureTBRootFolderExists(TBRootFolder);
	}
}
