/*
 * Serializable, immutable snapshot of one license pool: the constructor copies pool size, edition
 * type, expiry and description out of a LicenseInfo and pairs them with a validity flag that the
 * caller supplies.
 */
using System;
using RentaZo.Activator.Common;
using static RentaZo.Activator.Common.Edition;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class CALLicensePoolInfo
	{
		public readonly bool Valid;
		public readonly int Size;
		public readonly EditionTypes Edition;
		public readonly DateTime? Expiry;	// Online licenses have expiration date.
		public readonly string Description;

		public CALLicensePoolInfo(bool valid, LicenseInfo licenseInfo)
		{
			Valid = valid;
			Size = licenseInfo.ELMPoolSize;
			Edition = licenseInfo.ELMEdition.EditionType;
			Expiry = licenseInfo.LicExpiry;
			Description = licenseInfo.LicDescription;
		}
	}
}
