/*
 * Gathers the light resource operations a handoff import needs: reading a package file's header,
 * remapping a GUID through a caller-owned dictionary, picking a unique name, looking up resource
 * info and importing a stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource
{
	public interface IHandoffLightResourceFunctions
	{
		ResourceInfo GetImportFileHeader(string resourceTypeName, Stream stream);
		Guid GetNewResourceGuidIfNeeded(Guid originalGuid, Dictionary<Guid, Guid> lightResourceGuidMapping);
		string FindUniqueLightResourceName(string resourceTypeName, string originalName);
		ResourceInfo GetResourceInfo(string resourceTypeName, Guid resourceGuid);
		void Import(string resourceTypeName, Stream stream, ResourceInfo resourceInfo);
	}
}
