/*
 * Imports termbase entries from a zip file through the ResourceImporterFromZip base: initResource
 * opens a build session, each deserialized entry goes through addEntry into that session, and
 * commitResource and disposeResource then finish it. The constructor rejects a null or read-only
 * termbase and an empty or nonexistent path before any work starts. DeserializeEntries reads
 * protobuf DTOs when the target version takes them and compact serialization is off, and otherwise
 * defers to the base deserializer, mirroring the export side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Converters;
using RentaZo.Termbase.Common.Models;

namespace RentaZo.Termbase
{
    public class TBImporterFromZip : ResourceImporterFromZip<TBEntry>, IWorkUnitJob
    {
        private ITermBase termbase;
        private IBuildSession buildSession;

        private readonly RentaZoVersion targetVersion;

        /// <summary>
        /// No target version means false, so the base format is read.
        /// </summary>
        private bool targetUsesProtobuf => this.targetVersion?.IsVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_6) ?? false;

        public override bool UsesBinaryFormatter => base.UsesBinaryFormatter && !this.targetUsesProtobuf;

        public string JobTypeId => JobTypeIds.ImportTB;

        public TBImporterFromZip(ITermBase termbase, string pathToImportFrom, IJobInfoProvider masterJobInfo, RentaZoVersion targetVersion)
            : base(pathToImportFrom, masterJobInfo)
        {
            if (termbase == null) throw new ArgumentNullException("termbase");
            if (termbase.Info.ReadOnly) throw new ArgumentException("Cannot import into readonly TB.");
            if (string.IsNullOrEmpty(pathToImportFrom)) throw new ArgumentNullException("pathToImportFrom");
            if (!File.Exists(pathToImportFrom)) throw new ArgumentException("No file existst at the specified path.");

            this.termbase = termbase;
            JobInfo.Description = string.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TBImporterFromZip"), termbase.Info.Name);
            JobInfo.JobTypeId = JobTypeIds.ImportTB;
            this.targetVersion = targetVersion;
        }

        protected override void initResource()
        {
            buildSession = termbase.GetBuildSession(LifecycleManagedResourceTag.TBImporterThread11);
        }

        protected override void addEntry(TBEntry entry)
        {
            // A loaded image is rewrapped in a new TBSatelliteProxy built from its data, so the
            // build session receives a proxy holding the bytes; unloaded images pass through
            // unchanged.
            if (entry.Image != null && entry.Image.IsLoaded)
            {
                entry.Image = new TBSatelliteProxy<TBImage>(entry.Image.Data);
            }

            buildSession.AddEntry(entry);
        }

        protected override void commitResource()
        {
            // The null check skips the call when no build session was opened.
            if (buildSession != null) buildSession.Commit();
        }

        protected override void disposeResource()
        {
            if (buildSession != null) buildSession.TryDispose();
        }

        #region serialization

        protected override List<TBEntry> DeserializeEntries(MemoryStream currentZipEntryUnzippedStream)
        {
            if (compactSerialize || !this.targetUsesProtobuf)
            {
                return base.DeserializeEntries(currentZipEntryUnzippedStream);
            }

            // Rewinds so protobuf reads the DTO list from the start, whatever position the stream
            // was left at.
            currentZipEntryUnzippedStream.Position = 0;
            return ProtoBuf.Serializer.Deserialize<List<TbEntryDto>>(currentZipEntryUnzippedStream)
                .Select(x => x.ToTBEntry()).ToList();
        }

        #endregion
    }
}
