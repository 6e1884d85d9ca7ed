/*
 * Imports translation memories from a handoff package into the current project. It handles three
 * kinds: a project TM given as a TMX entry, an entire local TM, and a remote TM, where the last
 * two are described by a TM info entry. Each public entry point first asks the import settings
 * whether the resource is wanted, ensures the TM root folder exists, builds a context and gets a
 * handler from the factory. The shared Import method then lets the handler create or reuse a TM,
 * or fill an existing one chosen in the settings, and afterwards assigns the TM to project
 * languages. It marks the TM primary for a language only where that language has no primary TM
 * yet, and collects newly created TMs in ResourcesCreated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common.Job;
using RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory;

/// <summary>
/// Handles importing translation memories from a handoff package.
/// </summary>
public class HandoffTMImporter {
    public required IJob ParentJob { private get; init; }

    public required IHandoffTMSource TMSource { private get; init; }
    public required IHandoffTMFunctions TMFunctions { private get; init; }
    public required IHandoffTMProjectContext ProjectContext { private get; init; }
    public required ITMImportHandlerFactory ImportHandlerFactory { private get; init; }
    public required IPackageTMInfoFactory PackageTMInfoFactory { private get; init; }

    public required ResourceImportSettings<ImportIntoTMTarget> TMImportSettings { private get; init; }

    /// <summary>
    /// Shared with each entire-TM context, which adds an entry mapping the package TM Guid to the
    /// Guid of the TM created for it.
    /// </summary>
    public required Dictionary<Guid, Guid> ResourceGuidChanges { private get; init; }
    /// <summary>
    /// Receives the TMGlobalInfo of each TM that an import newly created; found, imported-into or
    /// remote TMs are not added.
    /// </summary>
    public required List<object> ResourcesCreated { private get; init; }
    public required string TMRootFolder { private get; init; }

    public void ImportProjectTM(string tmxPath, bool allSourceTmsAreNgtms) {
        if (!TMImportSettings.ShouldImportResource(tmxPath))
            return;
        EnsureTMRootFolderExists();

        ProjectTMHandlerContext context = new() {
            ParentJob = this.ParentJob,
            ProgressContext = this.ParentJob.JobInfo,
            TMFunctions = this.TMFunctions,
            TMSource = this.TMSource,
            ProjectInfo = ProjectContext.ProjectInfo,
            TmxPath = tmxPath,
            TMRootFolder = TMRootFolder,
            AllSourceTmsAreNgtms = allSourceTmsAreNgtms
        };
        ITMImportHandler importHandler = this.ImportHandlerFactory.CreateForProjectTM(context);

        ResourceImportResult<TMGlobalInfo> importResult = Import(importHandler, tmxPath);

        ProcessTMImportResult(importResult);
    }

    public void ImportEntireOrRemoteTM(HandoffPackageInfo packageInfo, string tmInfoPath) {
        if (!TMImportSettings.ShouldImportResource(tmInfoPath))
            return;
        EnsureTMRootFolderExists();

        // The TM info entry decides the path: a local TM is imported together with its content,
        // otherwise it is handled as remote.
        TMGlobalInfo tmInfo = TMSource.DeserializeFromXmlEntry<TMGlobalInfo>(tmInfoPath);
        if (tmInfo.IsLocal())
            ImportEntireTM(packageInfo, tmInfo, tmInfoPath);
        else
            ImportRemoteTM(packageInfo, tmInfo, tmInfoPath);
    }

    private void ImportEntireTM(HandoffPackageInfo packageInfo, TMGlobalInfo tmInfo, string tmInfoPath) {
        PackageTMInfo packageTMInfo = this.PackageTMInfoFactory.Create(packageInfo, tmInfo);

        EntireTMHandlerContext context = new() {
            ParentJob = this.ParentJob,
            ProgressContext = this.ParentJob.JobInfo,
            TMFunctions = this.TMFunctions,
            TMSource = this.TMSource,
            ProjectInfo = ProjectContext.ProjectInfo,
            TmxPath = Path.ChangeExtension(tmInfoPath, ".tmx"),
            TMRootFolder = TMRootFolder,
            PackageTMInfo = packageTMInfo,
            TMGuidMapping = ResourceGuidChanges
        };
        ITMImportHandler importHandler = this.ImportHandlerFactory.CreateForEntireTM(context);

        ResourceImportResult<TMGlobalInfo> importResult = Import(importHandler, tmInfoPath);

        ProcessTMImportResult(importResult);
    }

    private void ImportRemoteTM(HandoffPackageInfo packageInfo, TMGlobalInfo tmInfo, string tmInfoPath) {
        PackageTMInfo packageTMInfo = this.PackageTMInfoFactory.Create(packageInfo, tmInfo);

        RemoteTMHandlerContext context = new() {
            TMFunctions = this.TMFunctions,
            ProjectInfo = ProjectContext.ProjectInfo,
            PackageTMInfo = packageTMInfo
        };
        ITMImportHandler importHandler = this.ImportHandlerFactory.CreateForRemoteTM(context);

        ResourceImportResult<TMGlobalInfo> importResult = Import(importHandler, tmInfoPath);

        ProcessTMImportResult(importResult);
    }

    private ResourceImportResult<TMGlobalInfo> Import(ITMImportHandler importHandler, string tmInfoOrTmxPath) {
        ResourceImportResult<TMGlobalInfo> importResult;
        // When the settings name an existing target TM for this path, the handler must also
        // implement ISupportImportIntoExistingTM, and content then goes into that TM instead of a
        // new or found one.
        if (TMImportSettings.ShouldImportIntoExistingResource(tmInfoOrTmxPath, out ImportIntoTMTarget importTarget))
            importResult = ((ISupportImportIntoExistingTM)importHandler).ImportIntoExistingTM(importTarget.Guid);
        else
            importResult = importHandler.Import();
        // A null result skips project assignment, and ProcessTMImportResult also accepts null.
        if (importResult == null)
            return null;

        TMGlobalInfo tmInfo = importResult.ResourceInfo;
        IReadOnlyCollection<TMProjectAssignment> tmProjectAssignments = importHandler.GetTMProjectAssignments(tmInfoOrTmxPath);

        // Duplicate language codes collapse in the set. With assignments (de-DE, primary) and
        // (fr-FR, not primary), the TM is added for both languages and made primary only for
        // de-DE, and only if de-DE has no primary TM yet.
        HashSet<string> langsTMWasInProject = new(tmProjectAssignments.Select(assignment => assignment.LangCode));
        AddTMToProject(tmInfo, langsTMWasInProject);

        HashSet<string> tmPrimaryLanguages = new(tmProjectAssignments.Where(assignment => assignment.IsPrimary).Select(assignment => assignment.LangCode));
        SetTMPrimaryWherePrimaryDoesNotExist(tmInfo, tmPrimaryLanguages);

        return importResult;
    }

    private void AddTMToProject(TMGlobalInfo tmInfo, HashSet<string> languages)
        => ProjectContext.AddTMToProject(tmInfo, languages);

    private void SetTMPrimaryWherePrimaryDoesNotExist(TMGlobalInfo tmInfo, HashSet<string> primaryInLanguages)
        => ProjectContext.SetTMPrimaryWherePrimaryDoesNotExist(tmInfo, primaryInLanguages);

    private void ProcessTMImportResult(ResourceImportResult<TMGlobalInfo> result) {
        // Only results flagged as new are recorded, so reused TMs are not reported as created.
        if (result?.IsNewResource == true)
            ResourcesCreated.Add(result.ResourceInfo);
    }

    private void EnsureTMRootFolderExists()
        => this.TMFunctions.EnsureTMRootFolderExists(this.TMRootFolder);
}

/// <summary>
/// Guid of an existing TM chosen in the import settings, into which content is imported instead of
/// into a new TM.
/// </summary>
public record ImportIntoTMTarget(Guid Guid);
