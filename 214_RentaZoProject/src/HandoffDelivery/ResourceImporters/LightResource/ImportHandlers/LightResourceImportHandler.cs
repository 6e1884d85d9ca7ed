/*
 * Imports one light resource from a handoff package, or resolves it to a matching local resource.
 * Import first looks up the package GUID directly, then looks it up in the GUID mapping shared
 * through the context, and creates a new resource only when both fail. A new resource gets a
 * possibly replaced GUID, a unique name, the project as its restriction and the package GUID as
 * its master. Its stream is buffered in memory and imported, and the mapping then gains an entry
 * from the package GUID to the new GUID. Project assignments are passed through from the package
 * info unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource.ImportHandlers
{
    public class LightResourceImportHandler : ILightResourceImportHandler
    {
        /// <summary>
        /// Holds all inputs, including the GUID mapping dictionary, which Import reads and adds to.
        /// </summary>
        private readonly LightResourceImportHandlerContext context;

        public LightResourceImportHandler(LightResourceImportHandlerContext context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public ResourceImportResult<ResourceInfo> Import()
        {
            // Find an existing local resource with a matching GUID
            var localLightResource = this.FindExistingLightResource(
                this.context.PackageLightResourceInfo.ResourceInfo.Guid
            );

            // A direct GUID match wins before the mapping is consulted, so the resource is reused
            // with no import and no change to the mapping.
            if (localLightResource is not null)
            {
                return ResourceImportResult<ResourceInfo>.CreateForExistingOrRemoteResource(localLightResource);
            }

            // Find an existing local resource with a mapping to the package resource GUID
            bool lightResourceMappingFound = this.context.LightResourceGuidMapping.TryGetValue(
                this.context.PackageLightResourceInfo.ResourceInfo.Guid,
                out Guid localLightResourceGuid
            );

            if (!lightResourceMappingFound)
            {
                // Import the package light resource as a new light resource

                // Assign a new unique GUID if necessary
                var newLightResourceInfo = this.context.PackageLightResourceInfo.ResourceInfo;
                // Captured before the GUID may be replaced, because it becomes both the master
                // GUID and the mapping key.
                var originalLightResourceGuid = newLightResourceInfo.Guid;

                // From here on the possibly new GUID is used, while originalLightResourceGuid
                // keeps the package value.
                newLightResourceInfo.Guid = this.context.LightResourceFunctions.GetNewResourceGuidIfNeeded(
                    newLightResourceInfo.Guid,
                    this.context.LightResourceGuidMapping
                );

                newLightResourceInfo.Name = this.context.LightResourceFunctions.FindUniqueLightResourceName(
                    this.context.ResourceTypeName,
                    newLightResourceInfo.Name
                );

                newLightResourceInfo.RestrictedProjectId = this.context.ProjectInfo.ProjectGuid;
                newLightResourceInfo.MasterResourceGuid = originalLightResourceGuid;

                this.context.ProgressContext.LogInfo(string.Format(
                    RentaZoResourceManager.Instance.GetString("Project.Handoff.Import.ImportingResource"),
                    newLightResourceInfo.Name
                ));

                // Import it
                using var lightResourceMqresStream = this.context.LightResourceSource.GetLightResourceMqresStream(
                    this.context.MqresPath
                );
                // The source stream is copied fully into memory and rewound to position zero, so
                // Import reads the buffer from its start; without the rewind it would start at the
                // end and read nothing.
                using var lightResourceMqresStreamMemoryCopy = new MemoryStream();

                lightResourceMqresStream.CopyTo(lightResourceMqresStreamMemoryCopy);
                lightResourceMqresStreamMemoryCopy.Position = 0;
                
                this.context.LightResourceFunctions.Import(
                    this.context.ResourceTypeName,
                    lightResourceMqresStreamMemoryCopy,
                    newLightResourceInfo
                );
                
                // Added only after Import returns, so a throwing Import leaves no mapping; the key
                // was absent when TryGetValue was checked.
                this.context.LightResourceGuidMapping.Add(
                    originalLightResourceGuid,
                    newLightResourceInfo.Guid
                );

                return ResourceImportResult<ResourceInfo>.CreateForNewResource(newLightResourceInfo);
            }
            else
            {
                // We have a match for GUID. Assign the existing local resource.
                var existingLightResourceInfo = this.FindExistingLightResource(localLightResourceGuid);
                
                return ResourceImportResult<ResourceInfo>.CreateForExistingOrRemoteResource(existingLightResourceInfo);
            }
        }

        public IReadOnlyCollection<LightResourceProjectAssignment> GetLightResourceProjectAssignments()
        {
            return this.context.PackageLightResourceInfo.LightResourceProjectAssignments;
        }

        /// <summary>
        /// A null result means no local resource of this type has the GUID, which is how Import
        /// tests for a match.
        /// </summary>
        private ResourceInfo? FindExistingLightResource(Guid resourceGuid)
        {
            return this.context.LightResourceFunctions.GetResourceInfo(
                this.context.ResourceTypeName,
                resourceGuid
            );
        }
    }
}
