/*
 * Data contract carrying everything needed to create a group in one call: name, description,
 * sub-vendor flag, language pairs, member permissions, member ids and assigned group ids. All
 * values come from the constructor and cannot be changed by callers afterwards.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Groups
{
	[DataContract]
	public class NewGroupInfo
	{
		[DataMember]
		public String Name { get; private set; }

		[DataMember]
		public String Description { get; private set; }

		[DataMember]
		public Boolean IsSubVendor { get; private set; }

		/// <summary>
		/// Holds the same array reference the caller passed, so changes the caller makes to that
		/// array show here until it is serialized.
		/// </summary>
		[DataMember]
		public LanguagePair[] LanguagePairs { get; private set; }

		[DataMember]
		public Boolean MembersCanStartProjects { get; private set; }

		[DataMember]
		public Boolean OnlyTemplateBasedProjectsCanBeStartedByMembers { get; private set; }

		[DataMember]
		public Boolean MembersAreExlcudedFromDiscussions { get; private set; }

		[DataMember]
		public Guid[] MemberIds { get; private set; }

		[DataMember]
		public Guid[] AssignedGroupIds { get; private set; }

		[DataMember]
		public Boolean CanBatchDeleteResources { get; private set; }

		/// <summary>
		/// The parameter order differs from the property order:
		/// onlyTemplateBasedProjectsCanBeStartedByMembers comes before membersCanStartProjects, so
		/// positional calls must follow this list. Arguments are stored as given, null arrays
		/// included.
		/// </summary>
		public NewGroupInfo(String name, String description, Boolean isSubVendor,
			LanguagePair[] languagePairs, Boolean onlyTemplateBasedProjectsCanBeStartedByMembers,
			Boolean membersCanStartProjects, Boolean membersAreExlcudedFromDiscussions,
			Guid[] memberIds, Guid[] assignedGroupIds, Boolean canBatchDeleteResources)
		{
			Name = name;
			Description = description;
			IsSubVendor = isSubVendor;
			LanguagePairs = languagePairs;
			OnlyTemplateBasedProjectsCanBeStartedByMembers = onlyTemplateBasedProjectsCanBeStartedByMembers;
			MembersCanStartProjects = membersCanStartProjects;
			MembersAreExlcudedFromDiscussions = membersAreExlcudedFromDiscussions;
			MemberIds = memberIds;
			AssignedGroupIds = assignedGroupIds;
			CanBatchDeleteResources = canBatchDeleteResources;
		}
	}
}
