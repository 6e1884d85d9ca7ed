/*
 * Imports light resource data from a zip file into a local resource identified by type string and
 * GUID, running as a job built on ResourceImporterFromZip. The base class drives the overrides:
 * initResource opens the resource, addEntry saves each deserialized entry as local data,
 * disposeResource closes it, and onDoJobFinished reports the imported resource on success. The
 * target version decides whether entries are read by the base deserializer or by the resource
 * type's handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Activator.Common;
using RentaZo.Common.Job;

namespace RentaZo.Common.ResFx
{
    public class LightResourceImporterFromZip : ResourceImporterFromZip<IDataWithTimestamp>
    {
        private Guid resourceGuid;
        private string resourceTypeString;
        private bool resOpennedsuccessfully;
        private readonly RentaZoVersion targetVersion;
        /// <summary>
        /// True only when a target version is given and it meets the minimum version from
        /// ServerMinVersions; a null target version yields false.
        /// </summary>
        private bool targetUsesProtobuf => targetVersion?.IsVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_6) ?? false;

        public override bool UsesBinaryFormatter => base.UsesBinaryFormatter && !this.targetUsesProtobuf;

        public LightResourceImporterFromZip(string resourceTypeString, Guid resourceGuid, string pathToImportFrom, IJobInfoProvider masterJobInfo, RentaZoVersion targetVersion)
            : base(pathToImportFrom, masterJobInfo)
        {
            // A null or empty path or type string throws, and the path must name an existing file,
            // so construction fails before the fields and job info are set.
            if (string.IsNullOrEmpty(pathToImportFrom) || string.IsNullOrEmpty(resourceTypeString))
            {
                throw new ArgumentNullException();
            }
            if (!File.Exists(pathToImportFrom))
            {
                throw new ArgumentException("No file existst at the specified path.");
            }

            this.resourceGuid = resourceGuid;
            this.resourceTypeString = resourceTypeString;
            this.JobInfo.Description = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.ImportLightResource.Caption");
            this.JobInfo.JobTypeId = JobTypeIds.SyncLightResource;
            this.targetVersion = targetVersion;
        }

        public event EventHandler DisposeEvent;

        public event EventHandler<ResourceInfo> ResourceImported;

        protected override void onDoJobFinished()
        {
            base.onDoJobFinished();
            if (!this.JobInfo.IsFinishedsuccessfully)
            {
                return;
            }
            // Reached only after a successful job; the registry entry is looked up by GUID and its
            // ResourceInfo is passed to ResourceImported subscribers.
            ResourceInfo resInfo = ResourceManager.Instance.GetResourceRegistry(resourceTypeString).GetEntryDirect(resourceGuid, true).ResourceInfo;
            if (ResourceImported != null)
            {
                ResourceImported(this, resInfo);
            }
        }

        private void dummy()
        {
            this.DisposeEvent(null, null);
        }

        protected override void initResource()
        {
            ResourceManager.Instance.OpenResource(resourceTypeString, resourceGuid);
            // Set only after OpenResource returns, so disposeResource does not close a resource
            // whose opening threw.
            resOpennedsuccessfully = true;
        }

        protected override void addEntry(IDataWithTimestamp entry)
        {
            bool notUsed;
            ResourceManager.Instance.SaveLocalData(resourceTypeString, resourceGuid, entry, out notUsed);
        }

        /// <summary>
        /// Nothing to commit, since addEntry already saves each entry as it arrives.
        /// </summary>
        protected override void commitResource()
        {
        }

        protected override void disposeResource()
        {
            if (resOpennedsuccessfully)
            {
                ResourceManager.Instance.CloseResource(resourceGuid);
            }
        }

        protected override List<IDataWithTimestamp> DeserializeEntries(MemoryStream currentZipEntryUnzippedStream)
        {
            // Compact serialization or a target without protobuf support keeps the base
            // deserializer; otherwise the resource type's handler deserializes the whole unzipped
            // buffer as one list.
            if (this.compactSerialize || !this.targetUsesProtobuf)
            {
                return base.DeserializeEntries(currentZipEntryUnzippedStream);
            }
            var handler = ResourceManager.Instance.GetHandler(resourceTypeString);
            return handler.DeserializeList(currentZipEntryUnzippedStream.ToArray(), false);
        }
    }
}
