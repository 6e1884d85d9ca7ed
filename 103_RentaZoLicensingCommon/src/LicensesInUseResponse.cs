/*
 * Serializable snapshot of license usage, as returned by GetLicensesInUseData: per-type
 * availability figures alongside one record for each license currently in use. All three classes
 * are immutable, and their constructors copy arguments into readonly fields without any checks.
 */
using System;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class LicenseAvailablity
	{
		public readonly LicenseTypes LicenseType;
		public readonly int PoolSize;	// only for TPro and PM
		public readonly int Free;		// as available at the centre CAL server

		/// <summary>
		/// Parameters come as type, free, pool size, unlike the field order, so swapping the two
		/// counts at a call site still compiles.
		/// </summary>
		public LicenseAvailablity(LicenseTypes licenseType, int free, int poolSize)
		{
			LicenseType = licenseType;
			Free = free;
			PoolSize = poolSize;
		}
	}

	[Serializable]
	public class LicenseInUseInfo
	{
		public readonly Guid LicenseId;
		public readonly LicenseTypes LicenseType;
		public readonly string ComputerName;
		public readonly string Fingerprint;
		public readonly string Username;
		public readonly string ProjectName;
		public readonly DateTime InUseSince; // UTC

		public LicenseInUseInfo(Guid licenseId, LicenseTypes licenseType, string computerName, string fingerprint, string username, string projectName, DateTime inUseSince)
		{
			LicenseId = licenseId;
			LicenseType = licenseType;
			ComputerName = computerName;
			Fingerprint = fingerprint;
			Username = username;
			ProjectName = projectName;
			InUseSince = inUseSince;
		}
	}

	[Serializable]
	public class LicensesInUseResponse
	{
		public readonly LicenseAvailablity[] AvailableLicenses;
		public readonly LicenseInUseInfo[] LicensesInUse;

		/// <summary>
		/// The arrays are kept by reference, not copied, so later changes to them by the caller
		/// show through.
		/// </summary>
		public LicensesInUseResponse(LicenseAvailablity[] availableLicenses, LicenseInUseInfo[] licensesInUse)
		{
			AvailableLicenses = availableLicenses;
			LicensesInUse = licensesInUse;
		}
	}
}
