using System;
using System.Drawing;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.ELMAdmin
{
	/// <summary>
	/// A row of the ELM page's licence grid over one <see cref="LicenseAssignmentInfo"/>: its dates
	/// in local time (the expiry editable, stored back in UTC) and an icon column for the licence
	/// type (its icons are in no part: a blank placeholder; the cell's tooltip tells the type).
	/// Written from ELMConfigPage, its only caller (in no part).
	/// </summary>
	public class LicenseAssignmentInfoDisplayedRecord
	{
		public LicenseAssignmentInfoDisplayedRecord(LicenseAssignmentInfo data)
		{
			Data = data;
		}

		public LicenseAssignmentInfo Data { get; private set; }

		public Guid LicenseId => Data.LicenseId;
		public Sid UserId => new Sid(Data.UserId);
		public Guid ProductId => Data.ProductId;
		public string UserName => Data.UserName;
		public bool IsManual => Data.IsManual;
		public LicenseType LicenseType => Data.LicenseType;
		public Image TypeImage => blankTypeImage;

		private static readonly Image blankTypeImage = new Bitmap(16, 16);

		public DateTime? Expiry => Data.Expiry;
		public DateTime? Returned => Data.Returned;

		public DateTime AssignedLocal => Data.Assigned.ToLocalTime();
		public DateTime? ExpiryLocal { get => Data.Expiry?.ToLocalTime(); set => Data.Expiry = value?.ToUniversalTime(); }
		public DateTime? ReturnedLocal => Data.Returned?.ToLocalTime();
	}
}
