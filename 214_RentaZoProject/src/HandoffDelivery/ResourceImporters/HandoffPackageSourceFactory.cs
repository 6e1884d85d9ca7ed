/*
 * Produces a new zip-backed HandoffPackageSource for each stream it is given.
 */
using System.IO;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	public class HandoffPackageSourceFactory : IHandoffPackageSourceFactory
	{
		public IHandoffPackageSource Create(Stream fileStream)
		{
			return new HandoffPackageSource(fileStream);
		}
	}
}
