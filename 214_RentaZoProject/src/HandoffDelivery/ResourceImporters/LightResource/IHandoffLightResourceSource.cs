/*
 * Adds mqres lookups to the package source: a Try-style type name lookup and the entry's stream.
 */
using System.IO;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource
{
	public interface IHandoffLightResourceSource : IHandoffPackageSource
	{
		bool TryGetLightResourceTypeName(string mqresPath, out string resourceTypeName);
		Stream GetLightResourceMqresStream(string mqresPath);
	}
}
