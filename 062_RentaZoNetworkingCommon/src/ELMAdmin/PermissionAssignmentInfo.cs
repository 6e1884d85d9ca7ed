using System;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Common.ELMAdmin
{
	/// <summary>A product permission granted to a user or group, with a UTC expiry that the admin page edits in local time.</summary>
	[Serializable]
	public class PermissionAssignmentInfo
	{
		private Guid permId;
		private Sid id;
		private Guid productId;
		public DateTime? expiry;
		private string name;
		private int permissionId;
		private UserOrGroup UserOrGroup;

		public Sid Id => id;
		public Guid ProductId => productId;
		public string Name => name;
		public DateTime? Expiry => expiry;
		public DateTime? ExpiryLocal { get => expiry?.ToLocalTime(); set => expiry = value?.ToUniversalTime(); }
	}
}
