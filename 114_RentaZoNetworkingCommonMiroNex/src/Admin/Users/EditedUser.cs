/*
 * Captures one user's data for editing: identity, groups, languages, flags, current status and the
 * statuses it may move to, plus profile, settings, memberships and language pairs. Most properties
 * have private setters and are fixed by the constructor. SourceLanguages, TargetLanguages and
 * PossibleNextStates stay publicly settable, so they can be replaced later.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class EditedUser
	{
		[DataMember]
		public Guid Id { get; private set; }

		[DataMember]
		public string UserName { get; private set; }

		[DataMember]
		public UserGroupInfo[] Groups { get; private set; }

		[DataMember]
		public string[] SourceLanguages { get; set; }

		[DataMember]
		public string[] TargetLanguages { get; set; }

		[DataMember]
		public bool IsLTOnly { get; private set; }

		[DataMember]
		public bool IsLocked { get; private set; }

		[DataMember]
		public UserStatusWebNext Status { get; private set; }

		[DataMember]
		public UserStatusWebNext[] PossibleNextStates { get; set; }

		[DataMember]
		public bool IsBuiltIn { get; private set; }

		[DataMember]
		public bool IsBuiltInAdmin { get; private set; }

		[DataMember]
		public OriginType OriginType { get; private set; }

		[DataMember]
		public UserProfile Profile { get; private set; }

		[DataMember]
		public UserSettings Settings { get; private set; }

		/// <summary>
		/// GroupMemberships holds only group ids, while Groups holds full UserGroupInfo entries;
		/// the constructor does not check that the two agree.
		/// </summary>
		[DataMember]
		public UserGroupMemberships GroupMemberships { get; private set; }

		[DataMember]
		public UserLanguagePairs LanguagePairs { get; private set; }

		/// <summary>
		/// possibleNextStates is the last parameter, although the property is declared right after
		/// Status; keep this order in mind at call sites. Arrays and objects are stored by
		/// reference, not copied.
		/// </summary>
		public EditedUser(Guid id, string userName, UserGroupInfo[] groups, string[] sourceLanguages,
			string[] targetLanguages, bool isLTOnly, bool isLocked, UserStatusWebNext status, bool isBuiltIn,
			bool isBuiltInAdmin, OriginType originType, UserProfile profile,
			UserSettings settings, UserGroupMemberships groupMemberships, UserLanguagePairs languagePairs, UserStatusWebNext[] possibleNextStates)
		{
			Id = id;
			UserName = userName;
			Groups = groups;
			SourceLanguages = sourceLanguages;
			TargetLanguages = targetLanguages;
			IsLTOnly = isLTOnly;
			IsLocked = isLocked;
			Status = status;
			IsBuiltIn = isBuiltIn;
			IsBuiltInAdmin = isBuiltInAdmin;
			OriginType = originType;
			Profile = profile;
			Settings = settings;
			GroupMemberships = groupMemberships;
			LanguagePairs = languagePairs;
			PossibleNextStates = possibleNextStates;
		}
	}
}
