/*
 * Imports one reference corpus described by an XML entry of a handoff package.
 * ImportEntireOrRemoteLiveDocs filters the entry through the settings, ensures the root folder
 * exists, deserializes the CorpusInfo and takes the local path, whose data is carried in the
 * package, or the remote path, which only registers the corpus. Both paths go through Import,
 * which may redirect into a target chosen by the settings and then adds the corpus to the project.
 * ProcessLiveDocsImportResult then records new corpora and attaches the package's settings
 * resources, translating their Guids through the shared ResourceGuidChanges.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs;

using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.ReferenceDocuments.Common;
using ImportHandlers;

public class HandoffLiveDocsImporter
{
    public required IJob ParentJob { private get; init; }
    public required IHandoffLiveDocsSource LiveDocsSource { private get; init; }
    public required IHandoffLiveDocsFunctions LiveDocsFunctions { private get; init; }
    public required IHandoffLiveDocsProjectContext ProjectContext { private get; init; }
    public required ILiveDocsImportHandlerFactory ImportHandlerFactory { private get; init; }
    public required ResourceImportSettings<ImportIntoLiveDocsTarget> LiveDocsImportSettings { private get; init; }
    public required Dictionary<Guid, Guid> ResourceGuidChanges { private get; init; }
    public required List<object> ResourcesCreated { private get; init; }

    public required string LiveDocsRootFolder { private get; init; }

    public void ImportEntireOrRemoteLiveDocs(HandoffPackageInfo packageInfo, string liveDocsInfoPath)
    {
        if (!LiveDocsImportSettings.ShouldImportResource(liveDocsInfoPath))
            return;

        // This runs before the local or remote choice, so the root folder is ensured for remote
        // corpora too.
        EnsureLiveDocsRootFolderExists();

        var corpusInfo = LiveDocsSource.DeserializeFromXmlEntry<CorpusInfo>(liveDocsInfoPath);

        if (corpusInfo.IsLocal())
            ImportEntireLiveDocs(packageInfo, corpusInfo, liveDocsInfoPath);
        else
            ImportRemoteLiveDocs(packageInfo, corpusInfo, liveDocsInfoPath);
    }

    void ImportEntireLiveDocs(HandoffPackageInfo packageInfo, CorpusInfo corpusInfo, string liveDocsInfoPath)
    {
        // A non-empty FullPath marks binary data. The data entry sits beside the info entry with
        // its extension swapped, so 'c1.xml' reads 'c1.bin' when binary and 'c1.livedocs'
        // otherwise.
        var isBinaryData = !string.IsNullOrEmpty(corpusInfo.FullPath);
        var importHandlerContext = new EntireLiveDocsHandlerContext
        {
            ParentJob = ParentJob,
            ProgressContext = ParentJob.JobInfo,
            LiveDocsFunctions = LiveDocsFunctions,
            LiveDocsSource = LiveDocsSource,
            ProjectInfo = ProjectContext.ProjectInfo,
            IsBinaryData = isBinaryData,
            DataPath = Path.ChangeExtension(liveDocsInfoPath,
                isBinaryData ? ".bin" : ".livedocs"),
            LiveDocsRootFolder = LiveDocsRootFolder,
            PackageLiveDocsInfo = corpusInfo,
            AlreadyImportedLiveDocsGuidMapping = ResourceGuidChanges,
        };
        var importHandler = ImportHandlerFactory.CreateForEntireLiveDocs(importHandlerContext);
        var importResult = Import(importHandler, liveDocsInfoPath);
        ProcessLiveDocsImportResult(importResult, packageInfo.CorpusSettingsResources);
    }

    void ImportRemoteLiveDocs(HandoffPackageInfo packageInfo, CorpusInfo corpusInfo, string corpusInfoPath)
    {
        var importHandlerContext = new RemoteLiveDocsHandlerContext
        {
            LiveDocsFunctions = LiveDocsFunctions,
            ProjectInfo = ProjectContext.ProjectInfo,
            PackageLiveDocsInfo = corpusInfo,
        };
        var importHandler = ImportHandlerFactory.CreateForRemoteLiveDocs(importHandlerContext);
        var importResult = Import(importHandler, corpusInfoPath);
        ProcessLiveDocsImportResult(importResult, packageInfo.CorpusSettingsResources);
    }

    LiveDocsImportResult? Import(ILiveDocsImportHandler importHandler, string corpusInfoOrDataPath)
    {
        LiveDocsImportResult? result;
        // When the settings name a target for this path, the handler must implement
        // ISupportImportIntoExistingLiveDocs, because the cast throws InvalidCastException
        // otherwise. The content then goes into that existing corpus instead of the one the
        // handler would choose.
        if (LiveDocsImportSettings.ShouldImportIntoExistingResource(corpusInfoOrDataPath,
                out var importIntoLiveDocsTarget))
            result = ((ISupportImportIntoExistingLiveDocs)importHandler).ImportIntoExistingLiveDocs(
                importIntoLiveDocsTarget.Guid);
        else
            result = importHandler.Import();

        // A null result means nothing was imported, and no corpus is added to the project.
        if (result == null)
            return null;

        var corpusInfo = result.ResourceInfo;
        AddLiveDocsToProject(corpusInfo);

        return result;
    }

    void AddLiveDocsToProject(CorpusInfo corpusInfo)
    {
        ProjectContext.AddLiveDocsToProject(corpusInfo);
    }

    void ProcessLiveDocsImportResult(LiveDocsImportResult? result,
        List<ResourceListForObject> corpusSettingsResources)
    {
        if (result == null)
            return;

        if (result?.IsNewResource == true)
            ResourcesCreated.Add(result.ResourceInfo);

        // The Guid of the imported corpus, which for a new corpus differs from the package Guid,
        // is matched against each list's ObjectId as a string. The ids must therefore be in the
        // same Guid string form.
        var corpusGuid = result.ResourceInfo.Guid;
        if (corpusSettingsResources != null &&
            corpusSettingsResources.Exists(x => x.ObjectId == corpusGuid.ToString()))
            foreach (var corpusDictionary in corpusSettingsResources.Find(x => x.ObjectId ==
                        corpusGuid.ToString()).Resources)
            {
                // Each dictionary's package Guid is replaced by its project Guid when one was
                // recorded; otherwise it is kept.
                var corpusDictGuid = ResourceGuidChanges.TryGetValue(corpusDictionary.Guid, out var guid)
                    ? guid
                    : corpusDictionary.Guid;
                ProjectContext.CorpusSettingsResources.AddToProject(
                    new ResourceRef(corpusDictionary.Url, corpusDictGuid, corpusDictionary.Primary,
                        corpusDictionary.Name), corpusGuid.ToString());
            }
    }

    void EnsureLiveDocsRootFolderExists() => LiveDocsFunctions.EnsureLiveDocsRootFolderExists(LiveDocsRootFolder);
}
