/*
 * Imports a local reference corpus from handoff package data. Import first reuses a corpus that
 * already has the package Guid, then one the shared Guid mapping points to. Only when neither
 * exists does it create a new corpus, fill it and record the mapping from the package Guid to the
 * new Guid. Content goes in one of three ways: as a binary file extracted to a temporary file for
 * a new corpus, as documents extracted to a temporary folder for an existing one, or as a zip
 * stream when the data is not binary.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportHandlers;

using System.IO;
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using Bridarix.Utils;

internal class EntireLiveDocsHandler : ILiveDocsImportHandler, ISupportImportIntoExistingLiveDocs
{
    public EntireLiveDocsHandler(EntireLiveDocsHandlerContext context)
    {
        Context = context ?? throw new ArgumentNullException(nameof(context));
    }

    protected EntireLiveDocsHandlerContext Context { get; }

    public LiveDocsImportResult Import()
    {
        // A corpus found under the package Guid is returned as it is, with no content imported
        // into it.
        var existingLiveDocs = FindExistingLiveDocs();
        if (existingLiveDocs != null)
            return LiveDocsImportResult.CreateForExistingOrRemoteResource(existingLiveDocs);

        var importIntoLiveDocs = FindMatchingLiveDocsToImportInto();
        if (importIntoLiveDocs != null)
            return ImportIntoExistingLiveDocs(importIntoLiveDocs.Guid);

        return ImportIntoNewLiveDocs();
    }

    public LiveDocsImportResult ImportIntoExistingLiveDocs(Guid intoLiveDocsGuid)
    {
        var corpusInfo = Context.LiveDocsFunctions.GetLiveDocsInfo(intoLiveDocsGuid);
        return ImportIntoExistingLiveDocs(corpusInfo);
    }

    protected CorpusInfo? FindExistingLiveDocs() =>
        Context.LiveDocsFunctions.GetLiveDocsInfo(Context.PackageLiveDocsInfo.Guid);

    protected CorpusInfo? FindMatchingLiveDocsToImportInto()
    {
        if (Context.AlreadyImportedLiveDocsGuidMapping.TryGetValue(Context.PackageLiveDocsInfo.Guid, out var liveDocsGuid))
            return Context.LiveDocsFunctions.GetLiveDocsInfo(liveDocsGuid);

        return null;
    }

    LiveDocsImportResult ImportIntoExistingLiveDocs(CorpusInfo corpusInfo)
    {
        // Read-only corpora are made writable for the import and set back in the finally block, so
        // the flag is restored even when the import throws.
        var wasReadOnly = corpusInfo.ReadOnly;
        if (wasReadOnly)
        {
            corpusInfo.ReadOnly = false;
            Context.LiveDocsFunctions.UpdateLocalLiveDocs(corpusInfo);
        }
        try
        {
            ImportLiveDocsContent(corpusInfo, false);
        }
        finally
        {
            if (wasReadOnly)
            {
                corpusInfo.ReadOnly = true;
                Context.LiveDocsFunctions.UpdateLocalLiveDocs(corpusInfo);
            }
        }
        return LiveDocsImportResult.CreateForExistingOrRemoteResource(corpusInfo);
    }

    LiveDocsImportResult ImportIntoNewLiveDocs()
    {
        var newLiveDocs = GetCorpusInfoForLiveDocsCreation();
        var createdLiveDocs = CreateNewLiveDocs(newLiveDocs);
        ImportLiveDocsContent(createdLiveDocs, importIntoNewlyCreatedLiveDocs: true);
        PrepareLiveDocsAfterImport(createdLiveDocs);
        return LiveDocsImportResult.CreateForNewResource(createdLiveDocs);
    }

    protected CorpusInfo GetCorpusInfoForLiveDocsCreation()
    {
        // Working on a clone leaves the package CorpusInfo unchanged, and later steps still read
        // its Guid, name and ReadOnly flag.
        var newLiveDocsInfo = Context.PackageLiveDocsInfo.Clone();
        newLiveDocsInfo.DataVersion = 3;
        newLiveDocsInfo.ReadOnly = false;
        newLiveDocsInfo.Name = Context.LiveDocsFunctions.FindUniqueLiveDocsName(newLiveDocsInfo.Name);
        // The new corpus keeps the package Guid as its master and is restricted to the current
        // project. Its folder is the unique name placed under the root folder.
        newLiveDocsInfo.MasterResourceGuid = Context.PackageLiveDocsInfo.Guid;
        newLiveDocsInfo.RestrictedProjectId = Context.ProjectInfo.ProjectGuid;
        newLiveDocsInfo.FullPath = Path.Combine(Context.LiveDocsRootFolder, newLiveDocsInfo.Name);
        // This Guid is replaced by the one CreateLocalLiveDocs returns.
        newLiveDocsInfo.Guid = Guid.NewGuid();
        return newLiveDocsInfo;
    }

    CorpusInfo CreateNewLiveDocs(CorpusInfo liveDocsInfo)
    {
        // The stored record is read again after creation, so the returned CorpusInfo reflects what
        // the functions saved.
        liveDocsInfo.Guid = Context.LiveDocsFunctions.CreateLocalLiveDocs(liveDocsInfo);
        return Context.LiveDocsFunctions.GetLiveDocsInfo(liveDocsInfo.Guid);
    }

    protected void PrepareLiveDocsAfterImport(CorpusInfo liveDocsInfo)
    {
        // Dictionary.Add throws if the package Guid already has an entry. Read-only is applied
        // only after the content import, so the new corpus stays writable while it is being
        // filled.
        Context.AlreadyImportedLiveDocsGuidMapping.Add(Context.PackageLiveDocsInfo.Guid, liveDocsInfo.Guid);

        if (Context.PackageLiveDocsInfo.ReadOnly)
        {
            liveDocsInfo.ReadOnly = true;
            Context.LiveDocsFunctions.UpdateLocalLiveDocs(liveDocsInfo);
        }
    }

    void ImportLiveDocsContent(CorpusInfo corpusInfo, bool importIntoNewlyCreatedLiveDocs)
    {
        Context.ProgressContext.LogInfoLocalized(ExceptionMessageSources.Framework, "Project.Handoff.Import.ImportingRD", Context.PackageLiveDocsInfo.Name);

        if (Context.IsBinaryData)
        {
            if (importIntoNewlyCreatedLiveDocs)
                using (TempPathHelper.GetTempFileForScope(out var tempCorpusFile))
                    Context.LiveDocsFunctions.ImportFromBinaryFile(Context.ParentJob, () => openBinaryDataStream(tempCorpusFile),
                        corpusInfo.Guid);
            else
            {
                using var extractedDocuments = TempPathHelper.GetTempFolderForScope(out var extractedDocumentsPath);
                // The data path's file name without its extension is the id of the documents to
                // extract, for example 'c1' for 'corpora/c1.bin'.
                var dataId = Path.GetFileNameWithoutExtension(Context.DataPath);
                Context.LiveDocsSource.ExtractDocuments(dataId, extractedDocumentsPath);
                Context.LiveDocsFunctions.ImportFromDirectory(Context.ParentJob, extractedDocumentsPath, corpusInfo.Guid);
            }
        }
        else
            Context.LiveDocsFunctions.ImportFromZipFile(Context.ParentJob, openDataStream, corpusInfo.Guid);
    }

    Stream openBinaryDataStream(string outputPath)
    {
        return Context.LiveDocsSource.ExtractDataIntoFile(Context.DataPath, outputPath);
    }

    Stream openDataStream()
    {
        // A missing data entry throws, with a message that names the data path with an '.rdi'
        // extension.
        return Context.LiveDocsSource.GetDataStream(Context.DataPath) ?? throw new ApplicationException(
            $"Cannot find exported corpus file for '{Path.ChangeExtension(Context.DataPath, ".rdi")}' in the handoff package.");
    }
}
