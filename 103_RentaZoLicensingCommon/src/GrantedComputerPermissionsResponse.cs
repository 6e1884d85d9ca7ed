using System;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class ComputerPermission
	{
		/// <summary>
		/// Matches the ids passed to RevokeComputerPermissions.
		/// </summary>
		public readonly int Id;						// the id of the GrantToComputerRequest
		public readonly string ComputerName;
		public readonly LicenseTypes LicenseType;	// as requested - can be PM or TPro only
		public readonly DateTime ExpirationDate;	// in UTC

		public ComputerPermission(int id, string computerName, LicenseTypes licenseType, DateTime expirationDate)
		{
			Id = id;
			ComputerName = computerName;
			LicenseType = licenseType;
			ExpirationDate = expirationDate;
		}
	}

	[Serializable]
	public class GrantedComputerPermissionsResponse
	{
		public readonly ComputerPermission[] Permissions;

		public GrantedComputerPermissionsResponse(ComputerPermission[] permissions)
		{
			Permissions = permissions;
		}
	}
}
