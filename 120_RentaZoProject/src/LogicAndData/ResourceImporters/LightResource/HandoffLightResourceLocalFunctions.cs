/*
 * Provides the local-machine versions of the functions used to import light resources from a
 * handoff package, with each call going to the local ResourceManager singleton. Every import gets
 * a new GUID, and names are made unique against the resources of the same type that already exist.
 */
using RentaZo.Common.ResFx;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.Project.LogicAndData.ResourceImporters.LightResource
{
    internal class HandoffLightResourceLocalFunctions : IHandoffLightResourceFunctions
    {
        private readonly RentaZo.Project.HandoffDelivery.ResourceImporters.HandoffPackageBasicInfo packageInfo;

        public HandoffLightResourceLocalFunctions(RentaZo.Project.HandoffDelivery.ResourceImporters.HandoffPackageBasicInfo packageInfo)
        {
            // The package info is needed later to build unique names, so a missing value fails
            // here instead of during an import.
            this.packageInfo = packageInfo ?? throw new ArgumentNullException(nameof(packageInfo));
        }

        public ResourceInfo GetImportFileHeader(string resourceTypeName, Stream stream)
        {
            return ResourceManager.Instance.GetImportFileHeader(resourceTypeName, stream, true);
        }

        /// <summary>
        /// This always returns a new GUID, ignoring both the original GUID and the mapping, so an
        /// imported resource never reuses an existing identity.
        /// </summary>
        public Guid GetNewResourceGuidIfNeeded(Guid originalGuid, Dictionary<Guid, Guid> lightResourceGuidMapping)
        {
            return Guid.NewGuid();
        }

        public string FindUniqueLightResourceName(string resourceTypeName, string originalName)
        {
            // The set of names in use is built from every resource of this type currently in the
            // local store, and rebuilt on each call.
            return new RentaZo.Project.HandoffDelivery.ResourceImporters.HandoffResourceFunctions().FindUniqueResourceName(
                originalName,
                ResourceManager.Instance.ListResources(resourceTypeName).Select((r) => { return r.Name; }).ToHashSet<string>(),
                packageInfo);
        }

        public ResourceInfo GetResourceInfo(string resourceTypeName, Guid resourceGuid)
        {
            // This returns the first match for the GUID, or the default value when no resource of
            // that type has it.
            return ResourceManager.Instance
                .ListResources(resourceTypeName, new ResourceFilterInfoByGuid() { ResourceGuid = resourceGuid })
                .FirstOrDefault();
        }

        public void Import(string resourceTypeName, Stream stream, ResourceInfo resourceInfo)
        {
            ResourceManager.Instance.ImportNew(resourceTypeName, stream, resourceInfo, true);
        }

    }
}
