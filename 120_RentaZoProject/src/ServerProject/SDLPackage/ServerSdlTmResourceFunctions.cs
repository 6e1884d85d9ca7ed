/*
 * Imports translation memories from an SDL package into a server project, supplying the
 * server-side steps used by the shared SdlTmResourceFunctions base class.
 * ImportTranslationMemorySegments reads the TM entries, writes them in batches into a temporary
 * zip, uploads it under a new GUID, then starts a server import job and waits for it to finish.
 * AddTranslationMemoryToProjectsTranslationMemoryCollection builds the project's TM associations
 * into a shared list. It follows one rule set for an existing project and another for a new one.
 * The list collected in the end is stored on the modification request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.Utils;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.ImportExport.SDLPackage.Resources;
using RentaZo.Project.PackageImport.Models.ImportSettings.SDL;
using RentaZo.Security;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Microsoft.Extensions.DependencyInjection;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using JobInfo = RentaZo.Common.Job.JobInfo;

namespace RentaZo.Project.ServerProject.SDLPackage;

using RentaZo.Networking.Common.ServerProject;

internal class ServerSdlTmResourceFunctions : SdlTmResourceFunctions
{
    private string ServerAddress { get; }

    private ServerProjectInfo ProjectInfo { get; }

    private SDLPackageImportSettings? ImportSettings { get; }

    private ServerProjectModificationRequest ServerProjectModificationRequest { get; }

    private JobBase Job { get; }

    public ServerSdlTmResourceFunctions(
        string ServerAddress,
        ServerProjectInfo projectInfo,
        SDLPackageImportSettings? importSettings,
        ServerProjectModificationRequest request,
        JobBase iJob,
        JobInfo jobInfo,
        ProjectMetadataInformation projectMetadataInformation,
        HashSet<string> translationMemories,
        List<TMGlobalInfo> importedTMs,
        bool importIntoExistingProject,
        HashSet<string> primaryTms)
        : base(jobInfo, projectMetadataInformation, translationMemories, importedTMs, importIntoExistingProject, primaryTms)
    {
        // The parameter shares the property's name, so the `this.` qualifier is what makes this
        // assign the property rather than the parameter to itself.
        this.ServerAddress = ServerAddress;
        this.ProjectInfo = projectInfo;
        this.ImportSettings = importSettings;
        this.ServerProjectModificationRequest = request;
        this.Job = iJob;
    }

    protected override List<HeavyResourceInfo> GetServerProjectTranslationMemories()
    {
        // ImportIntoExistingProject is passed to the base constructor and read back here. A new
        // project yields an empty list, and an existing one is queried on the server.
        return !ImportIntoExistingProject
           ? new List<HeavyResourceInfo>()
           : RemotingObjectFactory.GetServerProjectManager(ServerAddress).ListServerProjectTMs(ProjectInfo.Guid).ToList();
    }

    protected override HashSet<string> GetTranslationMemoriesToImport() => ImportSettings?.TranslationMemories.Select(x => x.ImportPath).ToHashSet() ?? TranslationMemories;

    protected override Dictionary<string, HashSet<Guid>> GetProjectTranslationMemories(List<HeavyResourceInfo> tmList) =>
        tmList
            .GroupBy(tm => tm.LanguageCode)
            .ToDictionary(x => x.Key, x => x.Select(tm => tm.Guid).ToHashSet());

    protected override TMGlobalInfo GetTMGlobalInfo(Guid tmGuid)
    {
        return TMFunctions.GetInfo(ServerAddress, tmGuid);
    }

    protected override void CreateTranslationMemory(string tmFile, string tmAbsolutePath, out TMGlobalInfo tmGlobalinfo)
    {
        // The TM is named after the file name without its extension, trimmed, so "Legal TM .sdltm"
        // gives "Legal TM".
        this.CreateTM(Path.GetFileNameWithoutExtension(tmFile).Trim(), tmAbsolutePath, null, ServerAddress, out tmGlobalinfo);
    }

    protected override void ImportTranslationMemorySegments(string tmAbsolutePath, TMGlobalInfo tmGlobalinfo)
    {
        Guid tempFileName = Guid.NewGuid();
        IEnumerable<TMEntry> entries = this.ImportTranslationMemory(tmAbsolutePath);

        string tempTmZip;
        using (TempPathHelper.GetTempFileForScope(out tempTmZip))
        {
            // Create zip out of exported entries
            using (FileStream fs = new FileStream(tempTmZip, FileMode.Create, FileAccess.Write))
            {
                using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zs = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fs))
                {
                    zs.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;
                    zs.SetLevel(9); // 9 is the highest compression
                    List<TMEntry> batch = new List<TMEntry>(ResourceExporterToZip<TMEntry>.batchSizeOfExport);
                    int entriesAdded = 0;
                    foreach (var entry in entries)
                    {
                        batch.Add(entry);

                        entriesAdded++;

                        // Batches are cut at the list's initial capacity. Each zip entry is named
                        // with the running entry count, as in the termbase import.
                        if (batch.Count >= batch.Capacity)
                        {
                            zs.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(entriesAdded.ToString()));
                            // Each batch is turned into bytes by ByteBuffer and written into the
                            // current zip entry.
                            var bytes = ByteBuffer.CompactSaveArrayAndGetBytes(batch, false);
                            zs.Write(bytes, 0, bytes.Length);
                            batch.Clear();
                        }
                    }
                    // This writes the leftover partial batch, and it is skipped when there are no
                    // remaining entries.
                    if (batch.Count > 0)
                    {
                        zs.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(entriesAdded.ToString()));
                        var bytes = ByteBuffer.CompactSaveArrayAndGetBytes(batch, false);
                        zs.Write(bytes, 0, bytes.Length);
                    }
                    zs.Flush();
                    zs.Finish();
                    zs.Close();
                }
            }

            ClientUploaderDownloader.UploadFile(ServerAddress, tempFileName, tempTmZip, JobInfo);
        }
        // Progress advances once after the upload and before the server-side import starts.
        JobInfo.CurrentGlobalProgress++;

        // The import expands unknown properties and picklist values and ignores properties of
        // mismatched type. It reads the zip uploaded under tempFileName.
        var jobId = RemotingObjectFactory.GetServerTranslationMemoryManager(ServerAddress).BeginImportFromZip(tmGlobalinfo.Guid, tempFileName, new TMImportParams
        {
            TMStorageBehavior = TMStorageBehavior.CreateImport(TMNewPropertyBehavior.Expand, TMNewPickListValueBehavior.Expand, TMBadPropertyTypeBehavior.Ignore)
        });
        ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(Job, ServerAddress, jobId, false); // importjob registered
    }

    protected override void AddTranslationMemoryToProjectsTranslationMemoryCollection(Dictionary<string, HashSet<Guid>> projectTMs, List<HeavyResourceInfo> tmList, Dictionary<string, string> existingTMs, string tmFile, Guid currentTmGuid, TMGlobalInfo tmGlobalinfo)
    {
        // In an existing project, the TM is added as a non-principal association for each project
        // target language that Language.Similar matches with the TM's target. Languages that
        // already list currentTmGuid are skipped, and projectTMs is updated so repeats are
        // avoided.
        if (this.ImportIntoExistingProject)
        {
            // assume that the new (or updated already existing) TM is new compared to the project
            string tmTargetLangCode = tmGlobalinfo.LangCodePair.TargetLangCode;
            foreach (var targetLangCode in ProjectInfo.TargetLangCodes.Where(x => Language.Similar(x, tmTargetLangCode)))
            {
                if (projectTMs.TryGetValue(targetLangCode, out HashSet<Guid>? tmGuids))
                {
                    if (!tmGuids.Contains(currentTmGuid))
                    {
                        AssociateTM(tmGlobalinfo, targetLangCode);
                        tmGuids.Add(currentTmGuid);
                    }
                }
                else
                {
                    AssociateTM(tmGlobalinfo, targetLangCode);
                    projectTMs[targetLangCode] = new HashSet<Guid>() { currentTmGuid };
                }
            }
        }
        else
        {
            // This requires tmFile to be a key of existingTMs. It is true only when tmFile is in
            // PrimaryTMs and exactly one primary file maps to the same value as tmFile.
            bool IsPrincipalTM() => existingTMs.Count(tm => PrimaryTMs.Contains(tm.Key) && tm.Value == existingTMs[tmFile]) == 1 && PrimaryTMs.Contains(tmFile);

            // This is true when no other file maps to the same value. For existingTMs {a→X, b→X,
            // c→Y} with PrimaryTMs {a}, a and c are principal, while b is not.
            bool AssociateTmAsNonPrincipalToProject() => existingTMs.Count(tm => tm.Value == existingTMs[tmFile]) == 1;

            bool principalTM = IsPrincipalTM() || AssociateTmAsNonPrincipalToProject();

            // The principal result is passed for both boolean arguments of the resource entry.
            tmList.Add(new HeavyResourceInfo(tmGlobalinfo.Guid, principalTM, principalTM,
                    tmGlobalinfo.LanguagePair.Target.LangCode, false));
        }

        // Associate TM to project
        void AssociateTM(TMGlobalInfo info, string lang)
        {
            // The local function adds a non-primary entry for the given language to the tmList
            // that it captures.
            tmList.Add(new HeavyResourceInfo(info.Guid, false, false,
                lang, false));
        }
    }

    protected override void DeleteTMGlobalInfo(Guid tmGuid)
    {
        RemotingObjectFactory.GetServerTranslationMemoryManager(ServerAddress).DeleteTM(tmGuid);
    }

    /// <summary>
    /// This returns null when the settings, a matching import path or its target is missing.
    /// </summary>
    protected override Guid? GetFirstTranslationMemoryGuidToImportInto(string tmFile)
        => ImportSettings?.TranslationMemories.FirstOrDefault(x => x.ImportPath == tmFile)?.Target?.Guid;

    protected override void SaveChangesAfterTranslationMemoryImport(HeavyResourceInfo[] tmList)
    {
        this.ServerProjectModificationRequest.TMChanges = tmList;
    }

    /// <summary>
    /// This always throws, since the server path does not set entry metadata locally.
    /// </summary>
    protected override void SetTmEntryMetaData(TMEntry entry) => throw new NotSupportedException();

    protected override(TMEngineType, string, RentaZo.TMEngineWrapper.TranslationMemory) GetTranslationMemoryParameters(Guid tmGuid) => throw new NotSupportedException();

    /// <summary>
    /// This creates the TM on the server, publishes it and returns its GUID.
    /// </summary>
    protected override Guid GetTmGlobalInfoGuid(TMGlobalInfo tmGlobalInfo)
        => TMFunctions.CreateRemoteAndPublish(this.ServerAddress, tmGlobalInfo);
}
