/*
 * Supplies the termbase operations for importing a handoff package on the local machine, mostly by
 * forwarding to the static TBFunctions registry and its create and update calls. The package info
 * given to the constructor is the only state. It feeds the unique-name lookup and decides whether
 * PrepareAndRegisterRemoteTB opens a server session. ImportFromCsv opens the CSV source twice: the
 * first pass copies up to 100 lines into memory so the parser can configure itself, and the second
 * streams the whole file into a TBImporter job that runs under the parent job and is waited on.
 */
using Bridarix.Utils.Utils;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase;
using RentaZo.Security;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Model;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.Import;
using CSVImporter = RentaZo.Termbase.GUI.Import.CSVImporter;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters.Termbase
{
    internal class HandoffTBLocalFunctions : IHandoffTBFunctions
    {
        /// <summary>
        /// Its ServerHandoffInfo and Username control remote preparation, and the whole object is
        /// passed into the unique-name lookup.
        /// </summary>
        private readonly HandoffPackageBasicInfo packageInfo;

        public HandoffTBLocalFunctions(HandoffPackageBasicInfo packageInfo)
        {
            this.packageInfo = packageInfo ?? throw new ArgumentNullException(nameof(packageInfo));
        }

        public TBGlobalInfo GetTBInfo(Guid tbGuid)
        {
            return TBFunctions.Registry.GetInfo(tbGuid, true);
        }

        public void UpdateLocalTB(TBGlobalInfo tbInfo)
        {
            TBFunctions.UpdateLocal(tbInfo, false);
        }

        public Guid CreateLocalTB(TBGlobalInfo tbInfo)
        {
            TBGlobalInfo info = TBFunctions.CreateLocal(tbInfo);
            // Only the Guid of the info returned by CreateLocal is kept; the rest of that object
            // is dropped.
            return info.Guid;
        }

        public string FindUniqueTBName(string originalName)
        {
            HandoffResourceFunctions resourceFunctions = new HandoffResourceFunctions();
            // The set of taken names is built from every termbase in the registry at call time, so
            // a termbase created afterwards can still receive the same name.
            return resourceFunctions.FindUniqueResourceName(originalName, TBFunctions.Registry.GetAllInfos().Select(info => info.Name).ToHashSet(), this.packageInfo);
        }

        /// <summary>
        /// openCsvStream must return a fresh readable stream on each call, because it is called
        /// twice and each returned stream is disposed after its pass.
        /// </summary>
        public void ImportFromCsv(IJob parentJob, Func<Stream> openCsvStream, Guid tbGuid, String defaultUsername, Boolean allowAddNewLanguges)
        {
            TBGlobalInfo tbInfo = this.GetTBInfo(tbGuid);

            using (MemoryStream ms = new MemoryStream())
            using (StreamWriter sw = new StreamWriter(ms))
            {
                using (Stream stream = openCsvStream())
                using (StreamReader sr = new StreamReader(stream))
                {
                    String? line;
                    Int32 lineCount = 0;
                    // The null test runs first, so a file shorter than 100 lines is copied whole
                    // and a longer one stops after exactly 100 lines.
                    while ((line = sr.ReadLine()) != null && lineCount < 100)
                    {
                        sw.WriteLine(line);
                        lineCount++;
                    }

                    // Flush pushes the buffered lines into ms before it is read; the writer itself
                    // stays open until the outer using ends, so ms is not closed underneath the
                    // parser.
                    sw.Flush();
                }

                using (Stream stream = openCsvStream())
                {
                    using TemporaryInputStream inputStream = new TemporaryInputStream(stream);
                    // The parser skips terms in unknown languages exactly when adding new
                    // languages is not allowed.
                    CSVImporter csvParser = new CSVImporter(inputStream, tbInfo)
                    {
                        SkipTermsOfUnknownLanguages = !allowAddNewLanguges
                    };

                    // Writing left the position at the end of the sample, so it must be rewound or
                    // AutoInitConfig would read nothing.
                    ms.Seek(0, SeekOrigin.Begin);
                    // The sample was written by a StreamWriter with its default UTF-8 encoding,
                    // which matches the UTF-8 passed here.
                    csvParser.AutoInitConfig(ms, Encoding.UTF8, tbInfo.Languages, defaultUsername, !allowAddNewLanguges);

                    TBImporter importerJob = new TBImporter(null,
                        tbInfo,
                        null,
                        null,
                        csvParser);
                    // Blocks until the import job has finished, and only then are the CSV stream
                    // and the sample disposed.
                    ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(parentJob, importerJob, true);
                }
            }
        }

        public TBGlobalInfo PrepareAndRegisterRemoteTB(TBGlobalInfo tbInfo, Guid restrictedToProjectGuid)
        {
            // Without server handoff info, tbInfo comes back unchanged and no session is opened.
            if (this.packageInfo.ServerHandoffInfo is null)
                return tbInfo;

            // log in as a new user so that we can import the resource into the server
            ClientSessionManager.Instance.ValidateAndGetUserSession(this.packageInfo.ServerHandoffInfo.ServerUrl,
                RentaZo.Common.Remoting.RemotingGuiBehavior.AlwaysConfident,
                new LocalCopyCreator(
                    this.packageInfo.Username,
                    this.packageInfo.ServerHandoffInfo.UserOriginType),
                true, false, false, RentaZo.Security.Client.SessionLookupMode.SearchHistory);

            tbInfo.NumberOfEntries = -1; // set to an invalid count to force swaps to local on sync.
            // tbInfo is changed in place and the same instance is returned, so the caller's object
            // carries the reset count, timestamps and project restriction.
            tbInfo.LastModified = DateTime.MinValue;
            tbInfo.LastUsed = DateTime.MinValue;
            tbInfo.RestrictedProjectId = restrictedToProjectGuid;

            return tbInfo;
        }

        public void EnsureTBRootFolderExists(string rootFolder)
        {
            // CreateDirectory also creates missing parent folders and does nothing if the folder
            // already exists.
            Directory.CreateDirectory(rootFolder);
        }
    }
}
