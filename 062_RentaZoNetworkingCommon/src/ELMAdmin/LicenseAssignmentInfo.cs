using System;

namespace RentaZo.Networking.Common.ELMAdmin
{
	/// <summary>A licence of a product assigned to a user: when, until when, returned or not, and how.</summary>
	[Serializable]
	public class LicenseAssignmentInfo
	{
		private Guid licenseId;
		private Guid userId;
		private Guid productId;
		private DateTime? expiry;
		private string userName;
		private DateTime? returned;
		private DateTime assigned;
		private bool isManual;
		private LicenseType licenseType;

		public string UserName => userName;
		// Read and set by 160's ELM page through its licence row.
		public Guid LicenseId => licenseId;
		public Guid UserId => userId;
		public Guid ProductId => productId;
		public DateTime? Expiry { get => expiry; set => expiry = value; }
		public DateTime? Returned => returned;
		public DateTime Assigned => assigned;
		public bool IsManual => isManual;
		public LicenseType LicenseType => licenseType;
	}
}
