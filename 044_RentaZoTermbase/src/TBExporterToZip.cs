/*
 * Exports a termbase's entries into a zip through the ResourceExporterToZip base, which drives
 * these hooks: initResource opens a view session and records the entry count, hasMoreEntries and
 * getNextEntry walk indexes 0 to count-1, and disposeResource releases the session. Entries are
 * read in chunks when the session supports batching and one at a time otherwise. Before an entry
 * is returned, an image that is neither loaded nor missing is loaded from the session's satellite
 * resource. Entry lists are written as protobuf DTOs when the target version takes them and
 * compact serialization is off, otherwise with the base serializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Security.Server;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Converters;
using RentaZo.Termbase.Common.Models;

namespace RentaZo.Termbase
{
    public class TBExporterToZip : ResourceExporterToZip<TBEntry>, IResourceExclusivelyLockedHandler
    {
        private readonly ITermBase termbase;
        /// <summary>
        /// Starts at -1 because getNextEntry increments before reading, so the first call reads
        /// index 0.
        /// </summary>
        private int itemIdx = -1;

        private IViewSession viewSession;

        // When the view session also implements IBatchedViewSession, entries are read
        // in chunks of BatchedExportChunkSize instead of one by one.
        private const int BatchedExportChunkSize = 500;
        /// <summary>
        /// Null when the view session does not implement IBatchedViewSession, which selects the
        /// one-by-one path in getNextEntry.
        /// </summary>
        private IBatchedViewSession batchedViewSession;
        /// <summary>
        /// Holds the current chunk; batchBufferCursor is the next position to hand out from it.
        /// </summary>
        private IReadOnlyList<ItemDescriptor> batchBuffer;
        private int batchBufferCursor;

        private readonly RentaZoVersion targetVersion;

        /// <summary>
        /// False when no target version is given, so a null target keeps the base serialization.
        /// </summary>
        private bool targetUsesProtobuf => this.targetVersion?.IsVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_6) ?? false;

        /// <summary>
        /// Reports false whenever the target takes protobuf, matching the serializer SaveEntryList
        /// picks.
        /// </summary>
        public override bool UsesBinaryFormatter => base.UsesBinaryFormatter && !this.targetUsesProtobuf;

        public TBExporterToZip(ITermBase termbase, string folderToExportTo, string fileName, IJobInfoProvider masterJobInfo, RentaZoVersion targetVersion)
            : base(folderToExportTo, fileName, false, masterJobInfo)
        {
            if (termbase == null) throw new ArgumentNullException("termbase");
            this.termbase = termbase;
            JobInfo.Description = string.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TBExporterToZip"), termbase.Info.Name);
            JobInfo.JobTypeId = JobTypeIds.ExportTB;
            this.targetVersion = targetVersion;
        }

        protected override void initResource()
        {
            viewSession = termbase.GetViewSession(Session.CurrentUserNameOrWSAPI, false, LifecycleManagedResourceTag.TMEntryExporterThread, true);
            allEntryCount = viewSession.ItemCount;
            // Resets the walk and the chunk state so a repeated init starts from the first entry
            // instead of reusing an earlier buffer.
            itemIdx = -1;

            // Use batched reads when the underlying implementation supports them.
            batchedViewSession = viewSession as IBatchedViewSession;
            batchBuffer = null;
            batchBufferCursor = 0;
        }

        protected override bool hasMoreEntries()
        {
            // With 3 entries the last index is 2; once index 2 has been returned, itemIdx is 2 and
            // this yields false. With 0 entries, -1 < -1 is false at once.
            return itemIdx < base.allEntryCount - 1;
        }

        protected override TBEntry getNextEntry()
        {
            itemIdx++;

            if (batchedViewSession != null)
            {
                // Fetch the next chunk only when the current buffer is exhausted.
                if (batchBuffer == null || batchBufferCursor >= batchBuffer.Count)
                {
                    // The chunk starts at the current index; with 1203 entries and itemIdx at
                    // 1000, 203 remain, so the last request asks for 203 rather than 500.
                    int remaining = allEntryCount - itemIdx; // itemIdx already advanced
                    int chunk = remaining < BatchedExportChunkSize ? remaining : BatchedExportChunkSize;
                    batchBuffer = batchedViewSession.GetItemRange(itemIdx, chunk);
                    batchBufferCursor = 0;
                }

                // A null descriptor yields a null entry, which is returned as is.
                ItemDescriptor desc = batchBuffer[batchBufferCursor++];
                TBEntry batchedEntry = desc?.Entry;
                // Loads the image here so the written entry carries its data; images already
                // loaded or marked missing are left alone.
                if (batchedEntry != null && batchedEntry.Image != null && !batchedEntry.Image.IsLoaded && !batchedEntry.Image.IsMissing)
                {
                    batchedEntry.Image.LoadResource(viewSession.GetSatelliteResource(batchedEntry.Image.ID));
                }
                return batchedEntry;
            }

            // Path for view sessions that do not implement IBatchedViewSession.
            TBEntry entry = viewSession.GetItemEntry(itemIdx);
            if (entry != null && entry.Image != null && !entry.Image.IsLoaded && !entry.Image.IsMissing)
            {
                entry.Image.LoadResource(viewSession.GetSatelliteResource(entry.Image.ID));
            }
            return entry;
        }

        protected override void disposeResource()
        {
            if (viewSession != null) viewSession.TryDispose();
        }

        #region IResourceExclusivelyLockedHandler members

        public Guid ResourceGuid
        {
            get
            {
                // Identifies the exclusively locked resource as the termbase being exported.
                return termbase.Info.Guid;
            }
        }

        #endregion

        #region serialization

        protected override void SaveEntryList(ZipOutputStream zip, List<TBEntry> list)
        {
            // The base format is used unless compact serialization is off and the target takes
            // protobuf.
            if (compactSerialize || !this.targetUsesProtobuf)
            {
                base.SaveEntryList(zip, list);
                return;
            }

            // Each entry is converted to its DTO first, and the whole list is written as one
            // protobuf message straight into the zip stream.
            ProtoBuf.Serializer.Serialize(zip, list.Select(x => x.ToDto()).ToList());
        }

        #endregion
    }
}
