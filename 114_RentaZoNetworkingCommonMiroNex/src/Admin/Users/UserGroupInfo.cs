/*
 * Describes one user group as a read-only data contract. It holds the id, name, description,
 * member count, group type and origin, plus built-in, subvendor and disabled flags. The
 * constructor fixes all of them.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class UserGroupInfo
	{
		[DataMember]
		public Guid Id { get; private set; }

		[DataMember]
		public string Name { get; private set; }

		[DataMember]
		public string Description { get; private set; }

		/// <summary>
		/// NumberOfUsers is a count supplied by the caller, not derived from any membership list
		/// here.
		/// </summary>
		[DataMember]
		public int NumberOfUsers { get; private set; }

		[DataMember]
		public GroupType GroupType { get; private set; }

		/// <summary>
		/// Spelled IsBuiltin here, unlike IsBuiltIn on EditedUser; DataMember uses the property
		/// name, so the casing is part of the wire format.
		/// </summary>
		[DataMember]
		public bool IsBuiltin { get; private set; }

		[DataMember]
		public OriginType OriginType { get; private set; }

		[DataMember]
		public bool IsSubvendor { get; private set; }

		[DataMember]
		public bool IsDisabled { get; private set; }

		public UserGroupInfo(Guid id, string name, string description, int numberOfUsers,
			GroupType groupType, bool isBuiltin, OriginType originType, bool isSubvendor, bool isDisabled)
		{
			Id = id;
			Name = name;
			Description = description;
			NumberOfUsers = numberOfUsers;
			GroupType = groupType;
			IsBuiltin = isBuiltin;
			OriginType = originType;
			IsSubvendor = isSubvendor;
			IsDisabled = isDisabled;
		}
	}
}
