/*
 * Tells a protobuf-net RuntimeTypeModel, type by type, which members to encode and under which tag
 * number. The types cover translation-memory entries with their segment, tag and change-tracking
 * parts, user and group records, bulk create and update parameters, permission and listing types,
 * login results and an AsiaOnline configuration. Each private extension method adds one type with
 * applyDefaultBehaviour set to false, so only the members named here are encoded, and then maps
 * member names to tags one AddField call at a time. Repeated Add calls for the same type return
 * the MetaType already registered, so the fields build up on one registration. Two methods also
 * declare subtype tags, so data of the derived types travels inside the base type's message.
 */
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.AsiaOnlineMT;
using RentaZo.Security.Client.Login;
using RentaZo.TranslationMemory.Common;
using ProtoBuf;
using ProtoBuf.Meta;
using RentaZo.Common.WCFCommunication;
using Bridarix.Utils;
using RentaZo.Common.Security;
using RentaZo.Common.Data;

namespace RentaZo.Server.Api.Desktop.Model
{
	public static partial class ProtoBufExtensions
	{
		/// <summary>
		/// Maps the 19 members of TMEntry to tags 1 through 19. The tag numbers are the wire
		/// contract: data written under one numbering reads back wrong, or not at all, under
		/// another. So a new member should take tag 20 or higher, and existing tags should not be
		/// renumbered or reused for a different member.
		/// </summary>
		private static void RegisterTMEntry(this RuntimeTypeModel model)
		{
			// The string is a member name, private fields included, and must match the declaration
			// exactly. protobuf-net looks it up by name when this call runs and raises an error if
			// no member matches.
			model.Add(typeof (TMEntry), false).AddField(1, "sourceSegment");
			model.Add(typeof (TMEntry), false).AddField(2, "targetSegment");
			model.Add(typeof (TMEntry), false).AddField(3, "precedingSegment");
			model.Add(typeof (TMEntry), false).AddField(4, "followingSegment");
			model.Add(typeof (TMEntry), false).AddField(5, "ContextID");
			model.Add(typeof (TMEntry), false).AddField(6, "FromAlignment");
			model.Add(typeof (TMEntry), false).AddField(7, "IsCorrected");
			model.Add(typeof (TMEntry), false).AddField(8, "Role");
			model.Add(typeof (TMEntry), false).AddField(9, "modified");
			model.Add(typeof (TMEntry), false).AddField(10, "UserName");
			model.Add(typeof (TMEntry), false).AddField(11, "Subject");
			model.Add(typeof (TMEntry), false).AddField(12, "Domain");
			model.Add(typeof (TMEntry), false).AddField(13, "ClientID");
			model.Add(typeof (TMEntry), false).AddField(14, "ProjectID");
			model.Add(typeof (TMEntry), false).AddField(15, "Key");
			model.Add(typeof (TMEntry), false).AddField(16, "creationDate");
			model.Add(typeof (TMEntry), false).AddField(17, "CreatingUser");
			model.Add(typeof (TMEntry), false).AddField(18, "Document");
			model.Add(typeof (TMEntry), false).AddField(19, "Metadata");
		}

		/// <summary>
		/// Segment gets six tags. Tags 4 and 5 carry the hash value and its hashCalculated flag.
		/// Because both are mapped, the receiver gets the same pair the sender held, rather than a
		/// value without its flag or a flag without its value.
		/// </summary>
		private static void RegisterSegment(this RuntimeTypeModel model)
		{
			model.Add(typeof (Segment), false).AddField(1, "text");
			model.Add(typeof (Segment), false).AddField(2, "iTags");
			model.Add(typeof (Segment), false).AddField(3, "changeTrackData");
			model.Add(typeof (Segment), false).AddField(4, "hash");
			model.Add(typeof (Segment), false).AddField(5, "hashCalculated");
			model.Add(typeof (Segment), false).AddField(6, "finalPlainText");
		}

		private static void RegisterTMEntryMetadata(this RuntimeTypeModel model)
		{
			model.Add(typeof (TMEntryMetadata), false).AddField(1, "props");
		}

		private static void RegisterFormattedString(this RuntimeTypeModel model)
		{
			model.Add(typeof (FormattedString), false).AddField(1, "storedText");
			model.Add(typeof (FormattedString), false).AddField(2, "stateBytes");
		}

		/// <summary>
		/// InlineTag uses the same hash-plus-flag pairing as Segment, here at tags 4 and 5, after
		/// the tag type, name and attributes.
		/// </summary>
		private static void RegisterInlineTag(this RuntimeTypeModel model)
		{
			model.Add(typeof (InlineTag), false).AddField(1, "tagType");
			model.Add(typeof (InlineTag), false).AddField(2, "name");
			model.Add(typeof (InlineTag), false).AddField(3, "attrs");
			model.Add(typeof (InlineTag), false).AddField(4, "hash");
			model.Add(typeof (InlineTag), false).AddField(5, "hashCalculated");
		}

		/// <summary>
		/// The hash pair sits at tags 3 and 4, between Insertions and Deletions at 1 and 2 and the
		/// final and original text and tags at 5 through 8. Tags only need to be unique within this
		/// type, not grouped by meaning, so a new member goes at 9.
		/// </summary>
		private static void RegisterChangeTrackData(this RuntimeTypeModel model)
		{
			model.Add(typeof (ChangeTrackData), false).AddField(1, "Insertions");
			model.Add(typeof (ChangeTrackData), false).AddField(2, "Deletions");
			model.Add(typeof (ChangeTrackData), false).AddField(3, "hash");
			model.Add(typeof (ChangeTrackData), false).AddField(4, "hashCalculated");
			model.Add(typeof (ChangeTrackData), false).AddField(5, "FinalText");
			model.Add(typeof (ChangeTrackData), false).AddField(6, "FinalITags");
			model.Add(typeof (ChangeTrackData), false).AddField(7, "OriginalText");
			model.Add(typeof (ChangeTrackData), false).AddField(8, "OriginalITags");
		}

		private static void RegisterTMCustomProperty(this RuntimeTypeModel model)
		{
			model.Add(typeof (TMCustomProperty), false).AddField(1, "PropertyType");
			model.Add(typeof (TMCustomProperty), false).AddField(2, "Name");
		}

		private static void RegisterAttrValPair(this RuntimeTypeModel model)
		{
			model.Add(typeof (AttrValPair), false).AddField(1, "name");
			model.Add(typeof (AttrValPair), false).AddField(2, "valueString");
			model.Add(typeof (AttrValPair), false).AddField(3, "valueGuid");
		}

		/// <summary>
		/// ChangeTrackRange follows the same pattern: position, length, author and timestamp first,
		/// then the hash pair at 5 and 6.
		/// </summary>
		private static void RegisterChangeTrackRange(this RuntimeTypeModel model)
		{
			model.Add(typeof (ChangeTrackRange), false).AddField(1, "Start");
			model.Add(typeof (ChangeTrackRange), false).AddField(2, "Length");
			model.Add(typeof (ChangeTrackRange), false).AddField(3, "Author");
			model.Add(typeof (ChangeTrackRange), false).AddField(4, "TimeStamp");
			model.Add(typeof (ChangeTrackRange), false).AddField(5, "hash");
			model.Add(typeof (ChangeTrackRange), false).AddField(6, "hashCalculated");
		}

		/// <summary>
		/// This and RegisterTimeStamp map one member each, at tag 1. Since default behaviour is
		/// off, any other member of CharIndex or TimeStamp is left out of the encoded form.
		/// </summary>
		private static void RegisterCharIndex(this RuntimeTypeModel model)
		{
			model.Add(typeof (CharIndex), false).AddField(1, "Value");
		}

		private static void RegisterTimeStamp(this RuntimeTypeModel model)
		{
			model.Add(typeof (TimeStamp), false).AddField(1, "Time");
		}

		/// <summary>
		/// UserHeaderInfo is its own message, so its sid at tag 1 is unrelated to the sid tags on
		/// UserGroupBaseInfo, ObjectPermissionDetails or UserAndGroupBaseInfo.
		/// </summary>
		private static void Register_RenraTormonSecurity_UserHeaderInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof (UserHeaderInfo), false).AddField(1, "sid");
			model.Add(typeof (UserHeaderInfo), false).AddField(2, "userName");
			model.Add(typeof (UserHeaderInfo), false).AddField(3, "domain");
		}

		private static void RegisterUserInfoCollection(this RuntimeTypeModel model)
		{
			// Adds UserInfoCollection with no members mapped by name. Whatever is encoded for it
			// comes from protobuf-net's own handling of the type, not from tags chosen here.
			model.Add(typeof (UserInfoCollection), false);
		}

		/// <summary>
		/// The closed generic SortableBindingList&lt;UserInfo&gt; is added separately. Each
		/// constructed generic type is a distinct Type to the model, so the GroupInfo,
		/// ObjectPermissionDetails and UserAndGroupBaseInfo forms each get their own registration.
		/// </summary>
		private static void Register_RenraTormonData_SortableBindingList_RegisterUserInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof (SortableBindingList<UserInfo>), false);
		}

		/// <summary>
		/// UserInfo's own twelve tags. RegisterUserGroupBaseInfo makes UserInfo a subtype at tag 8,
		/// so these numbers apply inside the subtype's nested message and can overlap the base tags
		/// 1 to 6 without clashing.
		/// </summary>
		private static void Register_RentaZoNetworkingCommonSecurity_UserInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof (UserInfo), false).AddField(1, "userName");
			model.Add(typeof (UserInfo), false).AddField(2, "passwordHash");
			model.Add(typeof (UserInfo), false).AddField(3, "address");
			model.Add(typeof (UserInfo), false).AddField(4, "emailAddress");
			model.Add(typeof (UserInfo), false).AddField(5, "phoneNumber");
			model.Add(typeof (UserInfo), false).AddField(6, "mobilePhoneNumber");
			model.Add(typeof (UserInfo), false).AddField(7, "fullName");
			model.Add(typeof (UserInfo), false).AddField(8, "subVendorType");
			model.Add(typeof (UserInfo), false).AddField(9, "winSID");
			model.Add(typeof (UserInfo), false).AddField(10, "flags");
			model.Add(typeof (UserInfo), false).AddField(11, "status");
			model.Add(typeof (UserInfo), false).AddField(12, "locked");
		}

		/// <summary>
		/// The base members of UserGroupBaseInfo take tags 1 to 6. Its derived types are attached
		/// at the end of the method, on the same MetaType.
		/// </summary>
		private static void RegisterUserGroupBaseInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof (UserGroupBaseInfo), false).AddField(1, "sid");
			model.Add(typeof (UserGroupBaseInfo), false).AddField(2, "disabled");
			model.Add(typeof (UserGroupBaseInfo), false).AddField(3, "deactivated");
			model.Add(typeof (UserGroupBaseInfo), false).AddField(4, "languagePairs");
			model.Add(typeof (UserGroupBaseInfo), false).AddField(5, "originType");
			model.Add(typeof (UserGroupBaseInfo), false).AddField(6, "originDescription");
			// Subtype tags share the base type's number space, so they start at 7, after the six
			// base fields, and a new base member must take 9 or higher. A GroupInfo is written as
			// a UserGroupBaseInfo message whose field 7 holds the GroupInfo members, and a
			// UserInfo is written the same way under field 8. On reading, the field that is
			// present decides which class is built. Changing 7 or 8 breaks the reading of data
			// already written.
			model.Add(typeof (UserGroupBaseInfo), false).AddSubType(7, typeof (GroupInfo)).AddSubType(8, typeof (UserInfo));
		}

		private static void RegisterPasswordResetToken(this RuntimeTypeModel model)
		{
			model.Add(typeof (PasswordResetToken), false).AddField(1, "value");
			model.Add(typeof (PasswordResetToken), false).AddField(2, "expirationDate");
		}

		/// <summary>
		/// These six GroupInfo tags live inside the subtype message at tag 7 of UserGroupBaseInfo,
		/// so they are numbered independently of the base type's members.
		/// </summary>
		private static void Register_RentaZoNetworkingCommonSecurity_GroupInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof (GroupInfo), false).AddField(1, "name");
			model.Add(typeof (GroupInfo), false).AddField(2, "description");
			model.Add(typeof (GroupInfo), false).AddField(3, "serverProjectGuid");
			model.Add(typeof (GroupInfo), false).AddField(4, "isBuiltIn");
			model.Add(typeof (GroupInfo), false).AddField(5, "isSubVendor");
			model.Add(typeof (GroupInfo), false).AddField(6, "flags");
		}

		private static void RegisterUserBriefInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof (UserBriefInfo), false).AddField(1, "UserGuid");
			model.Add(typeof (UserBriefInfo), false).AddField(2, "UserName");
			model.Add(typeof (UserBriefInfo), false).AddField(3, "EmailAddress");
		}

		private static void RegisterGroupInfoCollection(this RuntimeTypeModel model)
		{
			// Same name-free registration as UserInfoCollection: no tags are chosen here for
			// GroupInfoCollection.
			model.Add(typeof (GroupInfoCollection), false);
		}

		private static void Register_RenraTormonData_SortableBindingList_RegisterGroupInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof (SortableBindingList<GroupInfo>), false);
		}

		private static void RegisterCreateMultipleUsersParameter(this RuntimeTypeModel model)
		{
			model.Add(typeof (CreateMultipleUsersParameter), false).AddField(1, "CommonProperties");
			model.Add(typeof (CreateMultipleUsersParameter), false).AddField(2, "IndividualProperties");
		}

		/// <summary>
		/// GroupSids and LanguagePairs are at tags 6 and 7 here. The same member names appear on
		/// UpdateMultipleUsersParameter at tags 7 and 9, because each type numbers its members on
		/// its own.
		/// </summary>
		private static void RegisterCommonPropertiesForMultipleUsers(this RuntimeTypeModel model)
		{
			model.Add(typeof (CommonPropertiesForMultipleUsers), false).AddField(1, "PackageWorkflowType");
			model.Add(typeof (CommonPropertiesForMultipleUsers), false).AddField(2, "UsersSetPassword");
			model.Add(typeof (CommonPropertiesForMultipleUsers), false).AddField(3, "UserCanEditInformation");
			model.Add(typeof (CommonPropertiesForMultipleUsers), false).AddField(4, "UserCanEditLanguageProperties");
			model.Add(typeof (CommonPropertiesForMultipleUsers), false).AddField(5, "LoginDisabled");
			model.Add(typeof (CommonPropertiesForMultipleUsers), false).AddField(6, "GroupSids");
			model.Add(typeof (CommonPropertiesForMultipleUsers), false).AddField(7, "LanguagePairs");
		}

		/// <summary>
		/// EncryptedPassword at tag 4 is mapped like any other member. This registration only
		/// assigns the tag and does not transform the value.
		/// </summary>
		private static void RegisterIndividualPropertiesForUser(this RuntimeTypeModel model)
		{
			model.Add(typeof (IndividualPropertiesForUser), false).AddField(1, "UserName");
			model.Add(typeof (IndividualPropertiesForUser), false).AddField(2, "FullName");
			model.Add(typeof (IndividualPropertiesForUser), false).AddField(3, "EmailAddress");
			model.Add(typeof (IndividualPropertiesForUser), false).AddField(4, "EncryptedPassword");
			model.Add(typeof (IndividualPropertiesForUser), false).AddField(5, "Address");
			model.Add(typeof (IndividualPropertiesForUser), false).AddField(6, "PhoneNumber");
			model.Add(typeof (IndividualPropertiesForUser), false).AddField(7, "MobilePhoneNumber");
			model.Add(typeof (IndividualPropertiesForUser), false).AddField(8, "SubVendorType");
		}

		private static void RegisterLanguagePairOfUser(this RuntimeTypeModel model)
		{
			model.Add(typeof (LanguagePairOfUser), false).AddField(1, "SourceLanguageCode");
			model.Add(typeof (LanguagePairOfUser), false).AddField(2, "TargetLanguageCode");
		}

		/// <summary>
		/// Five tags, one per dictionary-style result member. Each string must stay exactly as the
		/// member is declared, because AddField matches by name.
		/// </summary>
		private static void RegisterUsernameWithErrorResult(this RuntimeTypeModel model)
		{
			model.Add(typeof (UsernameWithErrorResult), false).AddField(1, "ErrorsByUsername");
			model.Add(typeof (UsernameWithErrorResult), false).AddField(2, "PasswordErrorsByUsername");
			model.Add(typeof (UsernameWithErrorResult), false).AddField(3, "IcrErrorsByUsername");
			model.Add(typeof (UsernameWithErrorResult), false).AddField(4, "UserCannotGainICRMembershipErrorsByUsername");
			model.Add(typeof (UsernameWithErrorResult), false).AddField(5, "UserCannotLooseICRMembershipErrorsByUsername");
		}

		/// <summary>
		/// Eleven tags covering the users to change, password resets, the workflow and permission
		/// switches, the group and language-pair lists each followed by its update mode, and the
		/// new status.
		/// </summary>
		private static void RegisterUpdateMultipleUsersParameter(this RuntimeTypeModel model)
		{
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(1, "Users");
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(2, "ResetPasswords");
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(3, "PackageWorkflowType");
			// The name here is UserCanEditInfomation, which is spelled differently from
			// UserCanEditInformation on CommonPropertiesForMultipleUsers. Each string has to match
			// its own type's declaration, so the two strings can only be made alike if the member
			// itself is renamed too.
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(4, "UserCanEditInfomation");
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(5, "UserCanEditLanguageProperties");
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(6, "LoginDisabled");
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(7, "GroupSids");
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(8, "GroupUpdateMode");
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(9, "LanguagePairs");
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(10, "LanguagePairUpdateMode");
			model.Add(typeof (UpdateMultipleUsersParameter), false).AddField(11, "NewStatus");
		}

		private static void RegisterUserGuidWithSubVendorType(this RuntimeTypeModel model)
		{
			model.Add(typeof (UserGuidWithSubVendorType), false).AddField(1, "UserGuid");
			model.Add(typeof (UserGuidWithSubVendorType), false).AddField(2, "SubVendorType");
		}

		private static void RegisterUpdateUserWithPasswordResetParameter(this RuntimeTypeModel model)
		{
			model.Add(typeof (UpdateUserWithPasswordResetParameter), false).AddField(1, "UserGuid");
			model.Add(typeof (UpdateUserWithPasswordResetParameter), false).AddField(2, "ResetPassword");
			model.Add(typeof (UpdateUserWithPasswordResetParameter), false).AddField(3, "PersonalProperties");
			model.Add(typeof (UpdateUserWithPasswordResetParameter), false).AddField(4, "GeneralProperties");
		}

		private static void RegisterPasswordResetTokenInformation(this RuntimeTypeModel model)
		{
			model.Add(typeof (PasswordResetTokenInformation), false).AddField(1, "IsValid");
			model.Add(typeof (PasswordResetTokenInformation), false).AddField(2, "AssociatedUsername");
		}

		private static void RegisterTokenWithNewPassword(this RuntimeTypeModel model)
		{
			model.Add(typeof (TokenWithNewPassword), false).AddField(1, "Token");
			model.Add(typeof (TokenWithNewPassword), false).AddField(2, "EncryptedNewPassword");
		}

		private static void RegisterUserFilterOptions(this RuntimeTypeModel model)
		{
			model.Add(typeof (UserFilterOptions), false).AddField(1, "UserTypes");
		}

		private static void RegisterAccountTypeInfo(this RuntimeTypeModel model)
		{
			// Delegates entirely to AddAccountTypeInfo, so the tag numbers for this type are
			// chosen there rather than by AddField calls in this method.
			model.AddAccountTypeInfo();
		}

		private static void RegisterAssociationsOfGroup(this RuntimeTypeModel model)
		{
			model.Add(typeof (AssociationsOfGroup), false).AddField(1, "usersOfGroup");
			model.Add(typeof (AssociationsOfGroup), false).AddField(2, "workerGroupsOfPmGroup");
		}

		/// <summary>
		/// Reuses the member names usersOfGroup and workerGroupsOfPmGroup from AssociationsOfGroup,
		/// but at tags 2 and 3, after groupInfo at 1. The two types are separate messages, so their
		/// tags are unrelated.
		/// </summary>
		private static void RegisterGroupWithAssociationsParameter(this RuntimeTypeModel model)
		{
			model.Add(typeof (GroupWithAssociationsParameter), false).AddField(1, "groupInfo");
			model.Add(typeof (GroupWithAssociationsParameter), false).AddField(2, "usersOfGroup");
			model.Add(typeof (GroupWithAssociationsParameter), false).AddField(3, "workerGroupsOfPmGroup");
		}

		private static void RegisterObjectPermissionDetailsCollection(this RuntimeTypeModel model)
		{
			model.Add(typeof (ObjectPermissionDetailsCollection), false);
		}

		private static void Register_RenraTormonData_SortableBindingList_RegisterObjectPermissionDetails(
			this RuntimeTypeModel model)
		{
			// A further closed generic registration, distinct from the UserInfo and GroupInfo
			// lists above.
			model.Add(typeof (SortableBindingList<ObjectPermissionDetails>), false);
		}

		private static void RegisterObjectPermissionDetails(this RuntimeTypeModel model)
		{
			model.Add(typeof (ObjectPermissionDetails), false).AddField(1, "id");
			model.Add(typeof (ObjectPermissionDetails), false).AddField(2, "sid");
			model.Add(typeof (ObjectPermissionDetails), false).AddField(3, "name");
			model.Add(typeof (ObjectPermissionDetails), false).AddField(4, "description");
			model.Add(typeof (ObjectPermissionDetails), false).AddField(5, "userOrGroup");
			model.Add(typeof (ObjectPermissionDetails), false).AddField(6, "permissionId");
			model.Add(typeof (ObjectPermissionDetails), false).AddField(7, "expirationDate");
			model.Add(typeof (ObjectPermissionDetails), false).AddField(8, "pcrEnum");
			model.Add(typeof (ObjectPermissionDetails), false).AddField(9, "newlyAdded");
			// Tag 10 maps the hidden storage field behind the HasDifferentPermissionValues
			// auto-property, using its exact C# backing-field name. Renaming that property, or
			// giving it an explicit field, changes the name and makes this lookup fail when the
			// model is built.
			model.Add(typeof (ObjectPermissionDetails), false).AddField(10, "<HasDifferentPermissionValues>k__BackingField");
		}

		private static void RegisterUserAndGroupBaseInfoCollection(this RuntimeTypeModel model)
		{
			model.Add(typeof (UserAndGroupBaseInfoCollection), false);
		}

		private static void Register_RenraTormonData_SortableBindingList_RegisterUserAndGroupBaseInfo(
			this RuntimeTypeModel model)
		{
			model.Add(typeof (SortableBindingList<UserAndGroupBaseInfo>), false);
		}

		/// <summary>
		/// UserAndGroupBaseInfo is a standalone type with thirteen tags and no subtypes, unlike
		/// UserGroupBaseInfo. Although some member names match, disabled, languagePairs, originType
		/// and originDescription have different tag numbers in the two types, so values cannot be
		/// read across them.
		/// </summary>
		private static void RegisterUserAndGroupBaseInfo(this RuntimeTypeModel model)
		{
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(1, "sid");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(2, "name");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(3, "description");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(4, "userOrGroup");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(5, "disabled");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(6, "languagePairs");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(7, "inheritedLanguagePairs");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(8, "originType");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(9, "originDescription");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(10, "packageWorkflowType");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(11, "isServer2ServerConnectionUser");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(12, "userEmailAddress");
			model.Add(typeof (UserAndGroupBaseInfo), false).AddField(13, "status");
		}

		private static void RegisterListUsersAndGroupsParams(this RuntimeTypeModel model)
		{
			// Four tags for the listing options. TargetObject at tag 2 is a single member,
			// whatever value it holds.
			model.Add(typeof (ListUsersAndGroupsParams), false).AddField(1, "CollectUsersOfGroups");
			model.Add(typeof (ListUsersAndGroupsParams), false).AddField(2, "TargetObject");
			model.Add(typeof (ListUsersAndGroupsParams), false).AddField(3, "ExcludeDeleted");
			model.Add(typeof (ListUsersAndGroupsParams), false).AddField(4, "ServerProjectGuidForImplicitPm");
		}

		private static void RegisterListUsersAndGroupsTargetResource(this RuntimeTypeModel model)
		{
			// ResourceGuids is tag 1 inside the subtype message that
			// RegisterListUsersAndGroupsTargetObject places under tag 2 of its base type. The same
			// holds for TopicIdentifiers under tag 3.
			model.Add(typeof (ListUsersAndGroupsTargetResource), false).AddField(1, "ResourceGuids");
		}

		private static void RegisterListUsersAndGroupsTargetTopic(this RuntimeTypeModel model)
		{
			model.Add(typeof (ListUsersAndGroupsTargetTopic), false).AddField(1, "TopicIdentifiers");
		}

		private static void RegisterListUsersAndGroupsTargetObject(this RuntimeTypeModel model)
		{
			model.Add(typeof (ListUsersAndGroupsTargetObject), false).AddField(1, "PCREnum");
			// The base keeps PCREnum at tag 1 and places its two subtypes at 2 and 3, so a new
			// base member needs tag 4 or higher. When read through the base type, a resource
			// target comes back as ListUsersAndGroupsTargetResource and a topic target as
			// ListUsersAndGroupsTargetTopic, chosen by which subtype field is present.
			model.Add(typeof (ListUsersAndGroupsTargetObject), false).AddSubType(2, typeof (ListUsersAndGroupsTargetResource))
				.AddSubType(3, typeof (ListUsersAndGroupsTargetTopic));
		}

		private static void RegisterUserAndGroupBaseInfoContainer(this RuntimeTypeModel model)
		{
			model.Add(typeof (UserAndGroupBaseInfoContainer), false).AddField(1, "UsersAndGroups");
		}

		private static void RegisterServerPublicKey(this RuntimeTypeModel model)
		{
			model.Add(typeof (ServerPublicKey), false).AddField(1, "Key");
		}

		private static void RegisterLoginWithCertificateResult(this RuntimeTypeModel model)
		{
			// AuthResult, SessionKey and ServerVersion go out in that tag order. A reader using a
			// model without tag 3 skips the version rather than failing.
			model.Add(typeof (LoginWithCertificateResult), false).AddField(1, "AuthResult");
			model.Add(typeof (LoginWithCertificateResult), false).AddField(2, "SessionKey");
			model.Add(typeof (LoginWithCertificateResult), false).AddField(3, "ServerVersion");
		}

		private static void RegisterAsiaOnlineConfig(this RuntimeTypeModel model)
		{
			// Every listed member of AsiaOnlineConfig is encoded, Password included. Because
			// default behaviour is off, leaving a member out of this list is what keeps it out of
			// the encoded form under this model.
			model.Add(typeof (AsiaOnlineConfig), false).AddField(1, "WebserviceUrl");
			model.Add(typeof (AsiaOnlineConfig), false).AddField(2, "WebservicePort");
			model.Add(typeof (AsiaOnlineConfig), false).AddField(3, "Username");
			model.Add(typeof (AsiaOnlineConfig), false).AddField(4, "Password");
			model.Add(typeof (AsiaOnlineConfig), false).AddField(5, "AccountNumber");
			model.Add(typeof (AsiaOnlineConfig), false).AddField(6, "AODomCombsPerLangPair");
			model.Add(typeof (AsiaOnlineConfig), false).AddField(7, "WaitTime");
			model.Add(typeof (AsiaOnlineConfig), false).AddField(8, "ProjectIds");
			model.Add(typeof (AsiaOnlineConfig), false).AddField(9, "ProjectNumber");
		}

		private static void RegisterAODomainCombinationsPerLanguagePair(this RuntimeTypeModel model)
		{
			// The language-pair code is at tag 1 and its list of domain combinations at tag 2.
			model.Add(typeof (AODomainCombinationsPerLanguagePair), false).AddField(1, "LanguagePairCode");
			model.Add(typeof (AODomainCombinationsPerLanguagePair), false).AddField(2, "AODomainCombinations");
		}

		private static void RegisterAODomainCombination(this RuntimeTypeModel model)
		{
			// A code and a name at tags 1 and 2. As with every type here, a member added later
			// needs the next free tag, 3, rather than a renumbering.
			model.Add(typeof (AODomainCombination), false).AddField(1, "DomainCombinationCode");
			model.Add(typeof (AODomainCombination), false).AddField(2, "DomainCombinationName");
		}
	}
}
