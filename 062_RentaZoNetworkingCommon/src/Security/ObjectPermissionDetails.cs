using System;
using RentaZo.Common.Security;
using RentaZo.Security;

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// One permission entry on an object: who (user or group), which permission of which PCR, until when.
	/// The field names are the ones the protobuf model registers.
	/// </summary>
	[Serializable]
	public class ObjectPermissionDetails : IObjectPermissionDetails
	{
		/// <summary>
		/// Stands for the expiration date in the permission form when the selected objects have different dates.
		/// </summary>
		public static readonly DateTime DifferentDates = DateTime.MinValue;

		private int id;
		private Sid sid;
		private string name;
		private string description;
		private UserOrGroup userOrGroup;
		private int permissionId;
		private DateTime? expirationDate;
		private PCREnum pcrEnum;
		private bool newlyAdded;

		public ObjectPermissionDetails(int id, Sid sid, string name, string description, UserOrGroup userOrGroup, int permissionId, DateTime? expirationDate, PCREnum pcrEnum)
		{
			this.id = id;
			this.sid = sid;
			this.name = name;
			this.description = description;
			this.userOrGroup = userOrGroup;
			this.permissionId = permissionId;
			this.expirationDate = expirationDate;
			this.pcrEnum = pcrEnum;
		}

		/// <summary>
		/// An entry as the server stores it for a new object (the server's forum manager gives its initial rights so):
		/// who, which permission, until when (null: no expiry).
		/// </summary>
		public ObjectPermissionDetails(Sid sid, int permissionId, DateTime? expirationDate)
		{
			this.sid = sid;
			this.permissionId = permissionId;
			this.expirationDate = expirationDate;
		}

		public int Id { get { return id; } }
		public Sid Sid { get { return sid; } }
		public string Name { get { return name; } set { name = value; } }
		public string Description { get { return description; } set { description = value; } }
		public UserOrGroup UserOrGroup { get { return userOrGroup; } set { userOrGroup = value; } }
		public int PermissionId { get { return permissionId; } set { permissionId = value; } }
		public DateTime? ExpirationDate { get { return expirationDate; } set { expirationDate = value; } }
		public PCREnum PCREnum { get { return pcrEnum; } }
		/// <summary> Added in the permission form, not yet on the server. </summary>
		public bool NewlyAdded { get { return newlyAdded; } set { newlyAdded = value; } }
		/// <summary> The selected objects give this user or group different permissions. </summary>
		public bool HasDifferentPermissionValues { get; set; }
	}
}
