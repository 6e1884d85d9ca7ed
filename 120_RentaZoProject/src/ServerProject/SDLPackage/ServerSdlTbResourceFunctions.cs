/*
 * Imports termbases from an SDL package into a server project, filling in the server-side steps
 * that the shared SdlTbResourceFunctions base class calls. For each termbase,
 * ImportTermBaseEntries reads the entries through the base class, packs them in batches into a
 * temporary zip, uploads the zip under a fresh GUID and then starts a server import job and waits
 * for it. The other overrides answer the base class's questions about the project and its
 * termbases by querying the server and the import settings. They also record new termbase
 * associations in a shared dictionary and list, which are finally stored on the modification
 * request.
 */
using System;
using System.Collections.Generic;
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
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.ImportExport.SDLPackage.Resources;
using RentaZo.Project.PackageImport.Models.ImportSettings.SDL;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Converters;
using RentaZo.Termbase.Common.Server;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Microsoft.Extensions.DependencyInjection;
using Bridarix.Utils;
using ProtoBuf;
using static System.String;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project.ServerProject.SDLPackage
{
    internal class ServerSdlTbResourceFunctions : SdlTbResourceFunctions
    {
        private string ServerAddress { get; }

        private ServerProjectInfo ProjectInfo { get; }

        private SDLPackageImportSettings? ImportSettings { get; }

        private ServerProjectModificationRequest ServerProjectModificationRequest { get; }

        private bool ImportIntoExistingProject { get; }

        private JobBase Job { get; }

        public ServerSdlTbResourceFunctions(
            string serverAddress,
            ServerProjectInfo projectInfo,
            SDLPackageImportSettings? importSettings,
            ServerProjectModificationRequest request,
            bool importIntoExistingProject,
            JobBase iJob,
            JobInfo jobInfo,
            List<TBGlobalInfo> importedTBs,
            HashSet<string> termBases)
            : base(jobInfo, importedTBs, termBases)
        {
            this.ServerAddress = serverAddress;
            this.ProjectInfo = projectInfo;
            this.ImportSettings = importSettings;
            this.ServerProjectModificationRequest = request;
            this.ImportIntoExistingProject = importIntoExistingProject;
            this.Job = iJob;
        }

        protected override void ImportTermBaseEntries(string path, TBGlobalInfo tbGlobalInfo, List<Language> tbLangs)
        {

            // The GUID names the uploaded file on the server, and the same value is later passed
            // to BeginImportFromZip, so the import job can find the uploaded zip.
            Guid tempFileName = Guid.NewGuid();
            IEnumerable<TBEntry> entries = base.ImportTermBase(path, tbLangs);

            string tempTermbaseZip;
            using (TempPathHelper.GetTempFileForScope(out tempTermbaseZip))
            {
                // Create zip out of exported entries
                using (FileStream fs = new FileStream(tempTermbaseZip, FileMode.Create, FileAccess.Write))
                {
                    using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zs = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fs))
                    {
                        zs.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;
                        zs.SetLevel(9); // 9 is the highest compression
                        List<TBEntry> batch = new List<TBEntry>(ResourceExporterToZip<TBEntry>.batchSizeOfExport);
                        int entriesAdded = 0;
                        foreach (var entry in entries)
                        {
                            // Cancellation is checked once per entry, and on cancellation the
                            // method returns before anything is uploaded or imported on the
                            // server.
                            if (JobInfo.IsCancelled)
                            {
                                return;
                            }
                            batch.Add(entry);

                            entriesAdded++;

                            // A batch is flushed when it reaches the capacity it was created with.
                            // Each zip entry is named after the running total of entries, so with
                            // a capacity of 100 and 250 entries the zip holds entries named "100",
                            // "200" and "250".
                            if(batch.Count >= batch.Capacity)
                            {
                                SerializeEntries(zs, entriesAdded, batch);
                                batch.Clear();                                
                            }
                        }
                        // This writes the final partial batch, and it is skipped when the entry
                        // count is an exact multiple of the batch size or there were no entries at
                        // all.
                        if (batch.Count > 0)
                        {
                            SerializeEntries(zs, entriesAdded, batch);
                        }
                        // Finishing the zip output writes the central directory, which must happen
                        // before the file is uploaded, or the server would receive an incomplete
                        // archive.
                        zs.Flush();
                        zs.Finish();
                        zs.Close();
                    }
                }

                // The upload is done inside the temp-file scope, while the local zip is still in
                // use for this scope.
                ClientUploaderDownloader.UploadFile(ServerAddress, tempFileName, tempTermbaseZip, JobInfo);
            }

            // This starts the import only after the upload has finished, using the same GUID under
            // which the zip was uploaded.
            var jobId = RemotingObjectFactory.GetServerTermbaseManager(ServerAddress).BeginImportFromZip(tbGlobalInfo.Guid, tempFileName);
            ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(Job, ServerAddress, jobId, false); // importjob registered
        }

        /// <summary>
        /// This opens a new zip entry and writes one batch into it, choosing the format from the
        /// server's version.
        /// </summary>
        private void SerializeEntries(ICSharpCode.SharpZipLib.Zip.ZipOutputStream stream, int entriesAdded, List<TBEntry> entries)
        {
            stream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(entriesAdded.ToString()));

            // Servers at or above the EliminateBinaryFormatterPart11_6 minimum receive
            // protobuf-net serialized DTOs. Older servers receive the BinaryFormatter
            // serialization of the TBEntry list itself.
            if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_6, this.ServerAddress))
            {
                Serializer.Serialize(stream, entries.Select(e => e.ToDto()));
            }
            else
            {
                var serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                serializer.Serialize(stream, entries);
            }
        }

        /// <summary>
        /// A new project has no termbases yet, so an empty list is returned. When importing into an
        /// existing project, its current termbase list is fetched from the server.
        /// </summary>
        protected override List<HeavyResourceInfo> GetServerProjectTermBases()
        {
            return !ImportIntoExistingProject
                ? new List<HeavyResourceInfo>()
                : RemotingObjectFactory.GetServerProjectManager(ServerAddress).ListServerProjectTBs(ProjectInfo.Guid).ToList();
        }

        /// <summary>
        /// Import paths come from the import settings when they are present. Otherwise the
        /// TermBases set passed to the constructor is used.
        /// </summary>
        protected override HashSet<string> GetTermBasesToImport() => ImportSettings?.TermBases.Select(x => x.ImportPath).ToHashSet() ?? TermBases;

        /// <summary>
        /// The result maps each language code to the set of termbase GUIDs for that language, so a
        /// GUID listed twice for one language appears once.
        /// </summary>
        protected override Dictionary<string, HashSet<Guid>> GetProjectTermBases(List<HeavyResourceInfo> tbList) =>
            tbList
                .GroupBy(tm => tm.LanguageCode)
                .ToDictionary(x => x.Key, x => x.Select(tm => tm.Guid).ToHashSet());

        /// <summary>
        /// The set holds the source code and all target codes, and a target equal to the source is
        /// kept only once.
        /// </summary>
        protected override HashSet<string> GetProjectLanguages()
        {
            HashSet<string> projectLanguages = new HashSet<string>();
            projectLanguages.Add(ProjectInfo.SourceLangCode);
            foreach (var targetLangCode in ProjectInfo.TargetLangCodes)
            {
                projectLanguages.Add(targetLangCode);
            }
            return projectLanguages;
        }

        protected override TBGlobalInfo GetTBGlobalInfo(Guid tbGuid)
        {
            return TBFunctions.GetInfo(ServerAddress, tbGuid);
        }

        protected override void DeleteTBGlobalInfo(Guid tbGuid)
        {
            RemotingObjectFactory.GetServerTermbaseManager(ServerAddress).DeleteTB(tbGuid);
        }

        protected override void UpdateTBGlobalInfo(TBGlobalInfo tbGlobalInfo)
        {
            TBFunctions.UpdateProperties(tbGlobalInfo);
        }

        /// <summary>
        /// This returns (null, false) when there are no import settings, no setting matches the
        /// file path, or the match has no target. Otherwise it returns the target's GUID and its
        /// AddMissingLanguages flag.
        /// </summary>
        protected override (Guid?, bool) GetFirstTermBaseToImportInto(string tbFile)
        {
            var tb = ImportSettings?.TermBases.FirstOrDefault(x => x.ImportPath == tbFile)?.Target;
            return tb == null ? ((Guid?)null, false) : (tb.Guid, tb.AddMissingLanguages);
        }
       
        /// <summary>
        /// Both projectTBs and tbList are updated, so a second call for the same termbase adds
        /// nothing. The rank is one past the number of termbases already recorded for that
        /// language: two existing termbases give rank 3, and none gives rank 1.
        /// </summary>
        protected override void AddTermBaseToProjectsTermBaseCollection(Dictionary<string, HashSet<Guid>> projectTBs, List<HeavyResourceInfo> tbList, TBGlobalInfo tbGlobalInfo)
        {
            foreach (var targetLangCode in ProjectInfo.TargetLangCodes)
            {
                if (!projectTBs.TryGetValue(targetLangCode, out var guids) || !guids.Contains(tbGlobalInfo.Guid))
                {
                    tbList.Add(new HeavyResourceInfo(tbGlobalInfo.Guid, isPrimary: false, myRank: guids != null ? guids.Count + 1 : 1, targetLangCode, Guid.Empty));
                    if (guids != null)
                    {
                        guids.Add(tbGlobalInfo.Guid);
                    }
                    else
                    {
                        projectTBs.Add(targetLangCode, new HashSet<Guid>{tbGlobalInfo.Guid });
                    }
                }
            }
        }

        /// <summary>
        /// The list is only stored on the modification request here.
        /// </summary>
        protected override void SaveChangesAfterTermBaseImport(HeavyResourceInfo[] tbList)
        {
            ServerProjectModificationRequest.TBChanges = tbList;
        }

        /// <summary>
        /// This always throws, since server termbases are not built through a local build session
        /// here.
        /// </summary>
        protected override RentaZo.Termbase.Common.IBuildSession GetTbBuildSession(Guid tbGuid) => throw new NotSupportedException();

        /// <summary>
        /// This creates the termbase on the server, publishes it and returns the GUID from the
        /// server.
        /// </summary>
        protected override Guid GetTbGlobalInfoGuid(TBGlobalInfo tbgi) =>
            RemotingObjectFactory
                .GetServerTermbaseManager(ServerAddress)
                .CreateAndPublish(tbgi, null);

        protected override TBGlobalInfo CreateTB(string tbName, List<Language> tbLangs) =>
            CreateTB(tbName, tbLangs, ResourceType.Local, null, ServerAddress); // Server doesn't allow global termbase creation
    }
}
