/*
 * Defines the data-contract messages for user administration: a full editable user view, slim and
 * full user listings, a batch creation request and its response, and id-list parameters for batch
 * actions. The types nest: EditedUser holds UserProfile, UserSettings, UserGroupMemberships and
 * UserLanguagePairs, and UserSettings holds UserPrivileges, whose ToFlags folds two booleans into
 * a short bit mask. The id-list parameters and the membership and language-pair wrappers copy
 * their input sequence into a new array at construction. The other types keep the arrays they are
 * given by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	/// <summary>
	/// Full state of one user for editing. Most members are readonly fields set once by the
	/// constructor, but SourceLanguages, TargetLanguages and PossibleNextStates are settable
	/// properties and can be replaced after construction.
	/// </summary>
	[DataContract]
	public class EditedUser
	{
		[DataMember]
		public readonly Guid Id;
		[DataMember]
		public readonly string UserName;
		[DataMember]
		public string[] SourceLanguages { get; set; }
		[DataMember]
		public string[] TargetLanguages { get; set; }
		[DataMember]
		public readonly bool IsLTOnly;
		[DataMember]
		public readonly bool IsLocked;
		[DataMember]
		public readonly UserStatusWebNext Status;
		[DataMember]
		public readonly bool IsBuiltIn;
		[DataMember]
		public readonly bool IsBuiltInAdmin;
		[DataMember]
		public readonly OriginType OriginType;
		[DataMember]
		public readonly UserGroupInfo[] Groups;
		[DataMember]
		public readonly UserProfile Profile;
		[DataMember]
		public readonly UserSettings Settings;
		[DataMember]
		public readonly UserGroupMemberships GroupMemberships;
		[DataMember]
		public readonly UserLanguagePairs LanguagePairs;
		[DataMember]
		public UserStatusWebNext[] PossibleNextStates { get; set; }

		/// <summary>
		/// Parameter order differs from field order: groups comes third here, so positional callers
		/// must follow this signature. Every argument is stored unchecked, and arrays and nested
		/// objects are shared with the caller.
		/// </summary>
		public EditedUser(Guid id, string userName, UserGroupInfo[] groups, string[] sourceLanguages, string[] targetLanguages, bool isLTOnly, bool isLocked,
		UserStatusWebNext status, bool isBuiltIn, bool isBuiltInAdmin, OriginType originType, UserProfile profile, UserSettings settings, 
		UserGroupMemberships groupMemberships, UserLanguagePairs languagePairs, UserStatusWebNext[] possibleNextStates)
		{
			Id = id;
			UserName = userName;
			SourceLanguages = sourceLanguages;
			TargetLanguages = targetLanguages;
			IsLTOnly = isLTOnly;
			IsLocked = isLocked;
			Status = status;
			IsBuiltIn = isBuiltIn;
			IsBuiltInAdmin = isBuiltInAdmin;
			this.OriginType = originType;
			this.Groups = groups;
			Profile = profile;
			Settings = settings;
			GroupMemberships = groupMemberships;
			LanguagePairs = languagePairs;
			PossibleNextStates = possibleNextStates;
		}
	}

	/// <summary>
	/// Batch of user ids carried by one request.
	/// </summary>
	[DataContract]
	public class EnableUserParams
	{
		[DataMember]
		public Guid[] UserSids;

		public EnableUserParams(IEnumerable<Guid> userSids)
		{
			// ToArray copies the sequence into a new array, so a lazy query runs once here and
			// later changes to the source do not show through; duplicates are kept, an empty
			// sequence gives an empty array, and a null argument throws ArgumentNullException.
			UserSids = userSids.ToArray();
		}
	}

	[DataContract]
	public class ExportUserParams
	{
		[DataMember]
		public Guid[] UserSids;

		public ExportUserParams(IEnumerable<Guid> userSids)
		{
			// Same copying rule as EnableUserParams: the sequence is materialised once into a new
			// array.
			UserSids = userSids.ToArray();
		}
	}

	/// <summary>
	/// Request that carries one user id as its only member.
	/// </summary>
	[DataContract]
	public class GetEditedUserParams
	{
		[DataMember]
		public readonly Guid UserId;

		public GetEditedUserParams(Guid userId)
		{
			UserId = userId;
		}
	}

	/// <summary>
	/// Profile data for one user to create, with a lock flag; all fields are readonly, and each
	/// string, including PasswordHash, is stored exactly as passed.
	/// </summary>
	[DataContract]
	public class NewUserProfile
	{
		[DataMember]
		public readonly string UserName;
		[DataMember]
		public readonly string EmailAddress;
		[DataMember]
		public readonly string PasswordHash;
		[DataMember]
		public readonly string FullName;
		[DataMember]
		public readonly string Address;
		[DataMember]
		public readonly string PhoneNumber;
		[DataMember]
		public readonly string MobilePhoneNumber;
		[DataMember]
		public readonly bool IsLocked;

		public NewUserProfile(string userName, string emailAddress, string passwordHash, string fullName,
		  string address, string phoneNumber, string mobilePhoneNumber, bool isLocked)
		{
			UserName = userName;
			EmailAddress = emailAddress;
			PasswordHash = passwordHash;
			FullName = fullName;
			Address = address;
			PhoneNumber = phoneNumber;
			MobilePhoneNumber = mobilePhoneNumber;
			IsLocked = isLocked;
		}
	}

	/// <summary>
	/// Batch creation request: group ids, language pairs, package workflow and Flags are single
	/// values for the whole batch, so every profile in UserProfiles shares them.
	/// </summary>
	[DataContract]
	public class NewUsers
	{
		[DataMember]
		public readonly NewUserProfile[] UserProfiles;
		[DataMember]
		public readonly Guid[] GroupIds;
		[DataMember]
		public readonly MiroNex.Common.LanguagePair[] LanguagePairs;
		[DataMember]
		public readonly UserPackageWorkflowType PackageWorkflow;
		/// <summary>
		/// Flags is a short, the same type that UserPrivileges.ToFlags returns.
		/// </summary>
		[DataMember]
		public readonly short Flags;

		public NewUsers(NewUserProfile[] userProfiles, Guid[] groupIds, MiroNex.Common.LanguagePair[] languagePairs, UserPackageWorkflowType packageWorkflow, short flags)
		{
			UserProfiles = userProfiles;
			GroupIds = groupIds;
			LanguagePairs = languagePairs;
			PackageWorkflow = packageWorkflow;
			Flags = flags;
		}
	}

	/// <summary>
	/// Per-user outcome of a batch creation: failures keyed by username, plus usernames that
	/// already existed.
	/// </summary>
	[DataContract]
	public class NewUsersResponse
	{
		/// <summary>
		/// As Dictionary keys, usernames are unique, so each username carries at most one
		/// exception; the list below has no such limit and may repeat a name.
		/// </summary>
		[DataMember]
		public readonly Dictionary<string, Exception> ExceptionsByUsername;

		[DataMember]
		public readonly List<string> UsernamesAlreadyExist;

		public NewUsersResponse(Dictionary<string, Exception> exceptionsByUsername, List<string> usernamesAlreadyExist)
		{
			ExceptionsByUsername = exceptionsByUsername;
			UsernamesAlreadyExist = usernamesAlreadyExist;
		}
	}

	[DataContract]
	public class ResetPasswordParams
	{
		[DataMember]
		public Guid[] UserIds;

		public ResetPasswordParams(IEnumerable<Guid> userIds)
		{
			// Copied into a new array like the other batch parameter types; here the field is
			// named UserIds rather than UserSids.
			UserIds = userIds.ToArray();
		}
	}

	/// <summary>
	/// Applies one status to every id in UserSids; giving users different statuses takes separate
	/// requests.
	/// </summary>
	[DataContract]
	public class SetUserStatusParams
	{
		[DataMember]
		public Guid[] UserSids;
		[DataMember]
		public UserStatusWebNext Status;

		public SetUserStatusParams(IEnumerable<Guid> userSids, UserStatusWebNext status)
		{
			UserSids = userSids.ToArray();
			Status = status;
		}
	}

	[DataContract]
	public class UnlockUsersParams
	{
		[DataMember]
		public Guid[] UserSids;

		public UnlockUsersParams(IEnumerable<Guid> userSids)
		{
			// Same copying rule as the other batch parameters: a new array, duplicates kept, null
			// input throws.
			UserSids = userSids.ToArray();
		}
	}

	/// <summary>
	/// Groups plus source and target language lists, bundled for user creation; the arrays are kept
	/// by reference.
	/// </summary>
	[DataContract]
	public class UserCreationData
	{
		[DataMember]
		public readonly UserGroupInfo[] Groups;
		[DataMember]
		public readonly string[] SourceLanguages;
		[DataMember]
		public readonly string[] TargetLanguages;

		public UserCreationData(UserGroupInfo[] groups, string[] sourceLanguages, string[] targetLanguages)
		{
			Groups = groups;
			SourceLanguages = sourceLanguages;
			TargetLanguages = targetLanguages;
		}
	}

	/// <summary>
	/// Read-only summary of a group as seen from user administration.
	/// </summary>
	[DataContract]
	public class UserGroupInfo
	{
		[DataMember]
		public readonly Guid Id;
		[DataMember]
		public readonly string Name;
		[DataMember]
		public readonly string Description;
		/// <summary>
		/// A count supplied by the caller, not computed from any member list here.
		/// </summary>
		[DataMember]
		public readonly int NumberOfUsers;
		[DataMember]
		public readonly GroupType GroupType;
		[DataMember]
		public readonly bool IsBuiltin;
		[DataMember]
		public readonly OriginType OriginType;
		[DataMember]
		public readonly bool IsSubvendor;
		[DataMember]
		public readonly bool IsDisabled;

		public UserGroupInfo(Guid id, string name, string description, int numberOfUsers, GroupType groupType, bool isBuiltin, OriginType originType, bool isSubvendor, bool isDisabled)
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

	[DataContract]
	public class UserGroupMemberships
	{
		/// <summary>
		/// This is a public mutable field, so the array can be swapped or edited after construction
		/// even though the constructor made its own copy.
		/// </summary>
		[DataMember]
		public Guid[] GroupsIds;

		public UserGroupMemberships(IEnumerable<Guid> groupsIds)
		{
			GroupsIds = groupsIds.ToArray();
		}
	}

	/// <summary>
	/// Read-only row for a user listing, with language pairs and group names as arrays.
	/// </summary>
	[DataContract]
	public class UserInfo
	{
		[DataMember]
		public readonly Guid Id;
		[DataMember]
		public readonly OriginType Origin;
		[DataMember]
		public readonly UserPackageWorkflowType PackageWorkflowType;
		[DataMember]
		public readonly UserStatusWebNext Status;
		[DataMember]
		public readonly bool IsLTUser;
		[DataMember]
		public readonly bool IsLocked;
		[DataMember]
		public readonly bool PasswordIsPending;
		[DataMember]
		public readonly string UserName;
		[DataMember]
		public readonly string FullName;
		[DataMember]
		public readonly string EmailAddress;
		[DataMember]
		public readonly MiroNex.Common.LanguagePair[] LanguagePairs;
		[DataMember]
		public readonly string[] Groups;
		[DataMember]
		public readonly string AccountType;

		/// <summary>
		/// Parameter order differs from field order: isLocked comes before isLtUser, and both are
		/// bools, so swapping them at a call site still compiles.
		/// </summary>
		public UserInfo(Guid id, OriginType origin, UserPackageWorkflowType packageWorkflowType, UserStatusWebNext status, bool isLocked,
		  bool passwordIsPending, bool isLtUser, string userName, string fullName, string emailAddress, MiroNex.Common.LanguagePair[] languagePairs, string[] groups, string accountType)
		{
			Id = id;
			Origin = origin;
			PackageWorkflowType = packageWorkflowType;
			Status = status;
			IsLocked = isLocked;
			PasswordIsPending = passwordIsPending;
			IsLTUser = isLtUser;
			UserName = userName;
			FullName = fullName;
			EmailAddress = emailAddress;
			LanguagePairs = languagePairs;
			Groups = groups;
			AccountType = accountType;
		}
	}

	/// <summary>
	/// Lighter user view. Its first eight members are readonly fields, but UserGroups and Status
	/// are writable fields and the last four are settable properties, so those can change after
	/// construction.
	/// </summary>
	[DataContract]
	public class UserInfoSlim
	{
		[DataMember]
		public readonly Guid Id;
		[DataMember]
		public readonly UserSettings UserSettings;
		[DataMember]
		public readonly string UserName;
		[DataMember]
		public readonly string FullName;
		[DataMember]
		public readonly string EmailAddress;
		[DataMember]
		public readonly MiroNex.Common.LanguagePair[] LanguagePairs;
		[DataMember]
		public readonly bool IsBuiltInAdmin;
		[DataMember]
		public readonly bool IsSubvendor;
		[DataMember]
		public UserGroupMemberships UserGroups;
		[DataMember]
		public UserStatusWebNext Status;
		[DataMember]
		public UserStatusWebNext[] PossibleNextStates { get; set; }
		[DataMember]
		public OriginType Origin { get; set; }
		[DataMember]
		public bool IsLTOnly { get; set; }
		[DataMember]
		public string AccountType { get; set; }

		/// <summary>
		/// The email parameter fills EmailAddress; every value is stored unchecked, and arrays and
		/// nested objects are shared with the caller.
		/// </summary>
		public UserInfoSlim(Guid id, UserSettings userSettings, string userName, string fullName, string email,
		  MiroNex.Common.LanguagePair[] languagePairs, bool isBuiltInAdmin, bool isSubvendor,
		  UserGroupMemberships userGroups, UserStatusWebNext status, UserStatusWebNext[] possibleNextStates, 
		  OriginType origin, bool isLtOnly, string accountType)
		{
			Id = id;
			UserSettings = userSettings;
			UserName = userName;
			FullName = fullName;
			EmailAddress = email;
			LanguagePairs = languagePairs;
			IsBuiltInAdmin = isBuiltInAdmin;
			IsSubvendor = isSubvendor;
			UserGroups = userGroups;
			Status = status;
			PossibleNextStates = possibleNextStates;
			Origin = origin;
			IsLTOnly = isLtOnly;
			AccountType = accountType;
		}
	}

	[DataContract]
	public class UserLanguagePairs
	{
		[DataMember]
		public readonly MiroNex.Common.LanguagePair[] LanguagePairs;

		public UserLanguagePairs(IEnumerable<MiroNex.Common.LanguagePair> languagePairs)
		{
			// Copies the pairs into a new array; unlike GroupsIds in UserGroupMemberships, this
			// field is readonly, so the array reference cannot be replaced, though its elements
			// can still be assigned.
			LanguagePairs = languagePairs.ToArray();
		}
	}

	/// <summary>
	/// Two edit permissions as read-only booleans, convertible to a flag mask.
	/// </summary>
	[DataContract]
	public class UserPrivileges
	{
		[DataMember]
		public readonly bool CanEditInformation;
		[DataMember]
		public readonly bool CanEditLanguagePairs;

		public UserPrivileges(bool canEditInformation, bool canEditLanguagePairs)
		{
			CanEditInformation = canEditInformation;
			CanEditLanguagePairs = canEditLanguagePairs;
		}

		/// <summary>
		/// Builds a bit mask by OR-ing in one enum value per true flag: both false gives 0, only
		/// CanEditInformation gives AllowToEditPersonalData alone, and both true gives the two
		/// values combined. Each enum value is cast to Int16, and the compound |= narrows the int
		/// result of the OR back to Int16.
		/// </summary>
		public Int16 ToFlags()
		{
			Int16 flags = 0;

			if (CanEditInformation)
				flags |= (Int16)UserServiceEditorFlags.AllowToEditPersonalData;

			if (CanEditLanguagePairs)
				flags |= (Int16)UserServiceEditorFlags.AllowToEditLanguagePairs;

			return flags;
		}
	}

	/// <summary>
	/// Editable profile fields, all public mutable fields, unlike the readonly NewUserProfile; it
	/// has no user name or lock flag.
	/// </summary>
	[DataContract]
	public class UserProfile
	{
		[DataMember]
		public string EmailAddress;
		[DataMember]
		public string FullName;
		[DataMember]
		public string PasswordHash;
		[DataMember]
		public string Address;
		[DataMember]
		public string PhoneNumber;
		[DataMember]
		public string MobilePhoneNumber;

		public UserProfile(string emailAddress, string fullName, string passwordHash,
		  string address, string phoneNumber, string mobilePhoneNumber)
		{
			EmailAddress = emailAddress;
			FullName = fullName;
			PasswordHash = passwordHash;
			Address = address;
			PhoneNumber = phoneNumber;
			MobilePhoneNumber = mobilePhoneNumber;
		}
	}

	/// <summary>
	/// Package workflow type plus privileges; both are settable, and Privileges may be null, since
	/// the constructor does not check it.
	/// </summary>
	[DataContract]
	public class UserSettings
	{
		[DataMember]
		public UserPackageWorkflowType PackageWorkflowType { get; set; }

		[DataMember]
		public UserPrivileges Privileges { get; set; }

		public UserSettings(UserPackageWorkflowType packageWorkflowType, UserPrivileges privileges)
		{
			PackageWorkflowType = packageWorkflowType;
			Privileges = privileges;
		}
	}
}
