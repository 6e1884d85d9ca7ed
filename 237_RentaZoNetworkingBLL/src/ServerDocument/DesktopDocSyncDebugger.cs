using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Diagnostics;
using RentaZo.Common.Job;
using RentaZo.Networking.Common.ServerProject.DocumentSync;
using RentaZo.Security.Server;
using RentaZo.Translation;
using SplitJoinRegion = RentaZo.Common.Diagnostics.DesktopDocSyncDump.SplitJoinRegion;

namespace RentaZo.Networking.BLL.ServerDocument
{
    /// <summary>
    /// (In no part; written from its caller, ServerDocumentSyncJob, which, when DiagConfig's DesktopDocSyncDumpEnabled_Effective is
    /// on, records a desktop document sync with split or joined rows before it commits the client's changes and finishes the record
    /// after.) Fills 105's DesktopDocSyncDump and writes it, binary serialised, one file a sync, into the folder
    /// "DesktopDocSyncDumps" of the server's job storage, where 120's DesktopDocSyncTest reads every file of a folder back.
    /// </summary>
    internal static class DesktopDocSyncDebugger
    {
        public static DesktopDocSyncDump BeginBeforeCommitingChanges(ClientDocumentChanges clientChanges, TranslationDocument doc, List<SplitJoinRegion> splitJoinRegions)
        {
            DesktopDocSyncDump dump = new DesktopDocSyncDump();
            dump.DocumentName = ((RentaZo.ApplicationFramework.Document)doc).Name;
            dump.DocumentGuid = doc._data.DocumentGuid;
            dump.TargetLang = doc._data.TargetLangCode;
            dump.SyncOperationDateTime = DateTime.Now;
            dump.ModifyingUser = Session.CurrentUserNameForLog;
            dump.ClientSourceGuids = new List<Guid>(clientChanges.RowGuids);
            dump.ClientChangesIndexes = new List<int>(clientChanges.ChangesIndexes);
            dump.ClientChangesSourceSegments = new List<Segment>(clientChanges.ChangesSourceSegments);
            dump.SplitJoinRegions = new List<SplitJoinRegion>(splitJoinRegions);
            dump.ServerBeforeSourceGuids = sourceGuids(doc);
            dump.ServerBeforeSourceSegments = new List<Segment>(doc._data._source.Cast<Segment>());
            return dump;
        }

        public static void FinishAfterChangesCommitted(DesktopDocSyncDump dump, TranslationDocument doc)
        {
            dump.ServerAfterSourceGuids = sourceGuids(doc);
            dump.ServerAfterSourceSegments = new List<Segment>(doc._data._source.Cast<Segment>());

            string dumpDir = Path.Combine(ServerJobManager.JobStoragePath, "DesktopDocSyncDumps");
            Directory.CreateDirectory(dumpDir);
            Bridarix.Utils.SerializationHelper.SerializeBinary(dump, Path.Combine(dumpDir, Guid.NewGuid().ToString()));
        }

        private static List<Guid> sourceGuids(TranslationDocument doc)
        {
            List<Guid> guids = new List<Guid>();
            for (int row = 0; row < doc._data.FullRowCount; row++)
                guids.Add(doc.DataAccessor.GetSourceId(row));
            return guids;
        }
    }
}
