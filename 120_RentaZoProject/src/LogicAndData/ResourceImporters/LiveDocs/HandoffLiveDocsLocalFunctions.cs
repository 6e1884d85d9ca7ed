/*
 * Implements the live-docs steps of a handoff package import against the local corpus store. It
 * creates, looks up, renames and modifies local corpora through CorpusFunctions, and fills them
 * from a binary zip, a plain folder or a zipped folder. Each import method first resolves the
 * corpus info from its guid, so the corpus must already be registered locally. Each import then
 * runs as a child job of the given parent and blocks until that job finishes. The package info
 * from the constructor feeds unique-name resolution and the server session check for remote live
 * docs.
 */
using RentaZo.Common.Job;
using RentaZo.Networking.Common.Security;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.GUI.Transport;
using RentaZo.ReferenceDocuments.Transport;
using RentaZo.Utils;
using System;
using System.IO;
using System.Linq;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs;
using HandoffPackage = RentaZo.Project.HandoffDelivery.ResourceImporters.HandoffPackageBasicInfo;
using RentaZo.Utils.Zip;
using Bridarix.Utils;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Security;
using RentaZo.Security.Client.Login;

namespace RentaZo.Project.LogicAndData.ResourceImporters.LiveDocs
{
    class HandoffLiveDocsLocalFunctions : IHandoffLiveDocsFunctions
    {
        /// <summary>
        /// Package being imported; supplies the context for name uniqueness and the server handoff
        /// details with the user name.
        /// </summary>
        private readonly HandoffPackage packageInfo;

        public HandoffLiveDocsLocalFunctions(HandoffPackage packageInfo)
        {
            this.packageInfo = packageInfo;
        }

        public Guid CreateLocalLiveDocs(CorpusInfo corpusInfo)
        {
            // Only the guid of the newly registered corpus is returned; callers fetch its full
            // info again through GetLiveDocsInfo.
            return CorpusFunctions.CreateAndRegisterCorpus("local client", corpusInfo).Guid;
        }

        public void EnsureLiveDocsRootFolderExists(string rootFolder)
        {
            // Directory.CreateDirectory does nothing when the folder already exists and also
            // creates any missing parent folders.
            Directory.CreateDirectory(rootFolder);
        }

        public string FindUniqueLiveDocsName(string originalName)
        {
            // The candidate name is checked against a set of the names of all local corpora; the
            // renaming rule itself belongs to HandoffResourceFunctions.
            var resourceFunctions = new HandoffResourceFunctions();
            return resourceFunctions.FindUniqueResourceName(
                originalName, 
                CorpusFunctions.GetLocalList() // local corpora
                    .Select(info => info.Name)
                    .ToHashSet(),
                this.packageInfo);
        }

        public CorpusInfo GetLiveDocsInfo(Guid liveDocsGuid)
        {
            // Linear search over the local corpus list; List.Find returns null when no corpus has
            // this guid.
            return CorpusFunctions.GetLocalList().Find(c => c.Guid == liveDocsGuid);
        }

        public void ImportFromBinaryFile(IJob parentJob, Func<Stream> openDataStream, Guid liveDocsGuid)
        {
            CorpusInfo info = this.GetLiveDocsInfo(liveDocsGuid);
            // The corpus is unloaded before the importer writes into its folder at info.FullPath.
            CorpusFunctions.TryToUnloadCorpus(liveDocsGuid);

            // The stream is opened only here through the factory, and it is disposed after the
            // blocking wait returns, so it stays open for the whole job.
            using (Stream inputStream = openDataStream())
            {
                var importer = new CorpusBinaryImporterFromZip(info.Guid, info.FullPath, inputStream, null);
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(parentJob, importer);
            }
        }

        public void ImportFromDirectory(IJob parentJob, string path, Guid liveDocsGuid)
        {
            var info = this.GetLiveDocsInfo(liveDocsGuid);
            // Only files directly in the folder are taken; Directory.GetFiles without options does
            // not descend into subfolders.
            var libraryFilePaths = Directory.GetFiles(path);

            // An empty folder returns without starting any job.
            if (!libraryFilePaths.Any()) return;

            var job = new ImportReferenceDocsJob(info, libraryFilePaths);
            ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(parentJob, job);
        }

        public void ImportFromZipFile(IJob parentJob, Func<Stream> openDataStream, Guid liveDocsGuid)
        {
            using (var sourceInputStream = openDataStream())
            using (TempPathHelper.GetTempFolderForScope(out var tempDir))
            {
                // The temp folder exists only for this using scope, so the whole archive is
                // unpacked and the directory import must finish inside it.
                ZipIOHelper.ExtractFile(sourceInputStream, tempDir);
                this.ImportFromDirectory(parentJob, tempDir, liveDocsGuid);
            }
        }

        public CorpusInfo PrepareAndRegisterRemoteLiveDocs(CorpusInfo corpusInfo, Guid restrictedToProjectGuid)
        {
            // Without server handoff details the corpus info comes back unchanged, and no login is
            // attempted.
            if (this.packageInfo.ServerHandoffInfo == null)
            {
                return corpusInfo;
            }

            // Forces a login on the package's server for the package user before the corpus info
            // is adapted.
            ClientSessionManager.Instance.ValidateAndGetUserSession(
                this.packageInfo.ServerHandoffInfo.ServerUrl,
                RemotingGuiBehavior.AlwaysLogin,
                new LocalCopyCreator(this.packageInfo.Username, this.packageInfo.ServerHandoffInfo.UserOriginType));

            // processing of online live docs from handoff package in case of local import for project

            corpusInfo.IndexedEntryCount = 0;
            // Entry count and both dates (set to DateTime.MinValue) are reset, and the corpus is
            // restricted to the given project; the same object passed in is changed and returned.
            corpusInfo.LastModified = DateTime.MinValue;
            corpusInfo.LastUsed = DateTime.MinValue;
            corpusInfo.RestrictedProjectId = restrictedToProjectGuid;

            return corpusInfo;
        }

        public void UpdateLocalLiveDocs(CorpusInfo corpusInfo)
        {
            // Writes the changed info back through CorpusFunctions.ModifyCorpus.
            CorpusFunctions.ModifyCorpus(corpusInfo);
        }
    }
}
