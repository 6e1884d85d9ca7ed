/*
 * Describes one batch edit over a fixed set of user ids. The constructor snapshots the ids, and
 * every change to apply is set afterwards through the public properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;
using RentaZo.Networking.Common.MiroNex.Common;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class BatchEditedUsers
	{
		[DataMember]
		public Guid[] UserIds { get; private set; }

		/// <summary>
		/// Both edit modes start as Replace unless the caller sets them otherwise.
		/// </summary>
		[DataMember]
		public BatchEditMode GroupIdEditMode { get; set; } = BatchEditMode.Replace;

		[DataMember]
		public BatchEditMode LanguagePairEditMode { get; set; } = BatchEditMode.Replace;

		[DataMember]
		public UserPackageWorkflowType? PackageWorkflowType { get; set; }

		[DataMember]
		public UserPrivileges Privileges { get; set; }

		[DataMember]
		public Dictionary<Guid, Guid[]> GroupIdsByUserId { get; set; }

		[DataMember]
		public LanguagePair[] LanguagePairs { get; set; }

		[DataMember]
		public UserStatusWebNext? SelectedNewUserStatus { get; set; }

		public BatchEditedUsers(IEnumerable<Guid> userIds)
		{
			// ToArray copies the sequence once, so later changes to the source do not reach
			// UserIds; a null argument throws.
			UserIds = userIds.ToArray();
		}
	}
}
