/*
 * Turns an open file stream into an IHandoffPackageSource for reading package entries.
 */
using System.IO;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	public interface IHandoffPackageSourceFactory
	{
		IHandoffPackageSource Create(Stream fileStream);
	}
}
