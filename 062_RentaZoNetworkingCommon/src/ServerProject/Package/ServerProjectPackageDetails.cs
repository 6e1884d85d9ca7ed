/*
 * Holds a package's name, id and import time, giving each new instance a fresh GUID and the
 * current UTC time. KnownType lets data contract serialization restore either subclass through
 * this base type.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject.Package
{
	[Serializable]
	[KnownType(typeof(Package.ServerProjectSDLPackageDetails))]
	[KnownType(typeof(Package.ServerProjectHandoffPackageDetails))]
	public class ServerProjectPackageDetails
	{
		public string PackageName { get; set; }

		public Guid PackageId { get; set; } = Guid.NewGuid();

		public DateTime ImportDate { get; set; } = DateTime.UtcNow;
    }
}
