/*
 * Builds a protobuf-net schema by hand for types used in project changes, document assignments,
 * server packages, project sync, resource info and document or email history. Each method is an
 * extension on RuntimeTypeModel that registers one type. Every call passes false to Add, so
 * attributes on the classes are ignored and only the members named here, under the numbers given
 * here, are written or read. Add returns a type's existing entry once it is in the model, so the
 * repeated Add calls in one method all build up the same entry, one field per call. Base types
 * list their derived classes through AddSubType, and each derived class has its own method for the
 * members it maps.
 */
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Common;
using System;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject.ProjectSync;
using RentaZo.Muse.Common;
using RentaZo.Termbase.Common;
using Bridarix.Utils;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Server.Api.Desktop.Model
{
	public static partial class ProtoBufExtensions
	{
		/// <summary>
		/// Maps six DocumentImportOptions members to tags 1 through 6. The tag, not the line order,
		/// identifies a member on the wire. Moving lines around changes nothing, but renumbering a
		/// member, or giving a new member a number that was used before, makes existing data land
		/// in the wrong member. A new member should take 7 or above.
		/// </summary>
		private static void RegisterDocumentImportOptions(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocumentChange.DocumentImportOptions), false).AddField(1, "RecordVersionHistory");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocumentChange.DocumentImportOptions), false).AddField(2, "ReimportDocument");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocumentChange.DocumentImportOptions), false).AddField(3, "PublishProject");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocumentChange.DocumentImportOptions), false).AddField(4, "BilingualFile");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocumentChange.DocumentImportOptions), false).AddField(5, "UpdateOptions");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocumentChange.DocumentImportOptions), false).AddField(6, "LocalizedImageData");
		}

		/// <summary>
		/// The shared DocAssignment members use tags 1 to 4, so the five derived assignment classes
		/// start at 5. A subtype tag equal to a field tag would put two entries under one number in
		/// the same message.
		/// </summary>
		private static void RegisterDocAssignment(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocAssignment), false).AddField(1, "RoleId");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocAssignment), false).AddField(2, "Deadline");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocAssignment), false).AddField(3, "KeepCurrentDeadline");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocAssignment), false).AddField(4, "IcrConfigId");
			// For example, a SingleUserAssignment is written as a DocAssignment message with
			// RoleId, Deadline, KeepCurrentDeadline and IcrConfigId under 1 to 4, plus field 6
			// holding a nested message with AssignedUser under 1. The reader picks the concrete
			// class from that tag, so 5 to 9 must stay bound to these classes.
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.DocAssignment), false).AddSubType(5, typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.NoUserAssignment)).AddSubType(6, typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.SingleUserAssignment)).AddSubType(7, typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.ChaotsourcingAssignment)).AddSubType(8, typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.BiddingAssignment)).AddSubType(9, typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.SubvendorAssignment));
		}

		/// <summary>
		/// Registers the closed generic dictionary from NotificationMessageTypes to bool, with no
		/// members mapped here. Each pairing of type arguments is a separate Type, so a dictionary
		/// with any other key or value type is not covered by this call.
		/// </summary>
		private static void Register_BridarixUtils_SerializableDictionary_RegisterNotificationMessageTypes_RegisterBoolean(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::Bridarix.Utils.SerializableDictionary<global::RentaZo.Common.NotificationMessageTypes, bool>), false);
		}

		/// <summary>
		/// Maps eleven package content flags to tags 1 to 11. The QTerm flags come after the
		/// LiveDocs flags at 9 to 11 instead of sitting beside the TB flags. Only the numbers
		/// matter on the wire, so a new flag goes at 12 or above, not next to its related flags.
		/// </summary>
		private static void RegisterServerPackageContentOptions(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(1, "IncludeProjectTM");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(2, "IncludeProjectTB");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(3, "IncludeCopyOfTM");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(4, "IncludeCopyOfTB");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(5, "IncludeCopyOfLiveDocs");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(6, "LinkRemoteTM");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(7, "LinkRemoteTB");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(8, "LinkRemoteLiveDocs");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(9, "IncludeProjectQTerm");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(10, "IncludeCopyOfQTerm");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageContentOptions), false).AddField(11, "LinkRemoteQTerm");
		}

		/// <summary>
		/// Maps the two delivery flags of ServerPackageUpdateDeliveryOptions to tags 1 and 2.
		/// </summary>
		private static void RegisterServerPackageUpdateDeliveryOptions(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageUpdateDeliveryOptions), false).AddField(1, "AllowPartialDelivery");
			model.Add(typeof(global::RentaZo.Networking.Common.PackageHub.ServerPackageUpdateDeliveryOptions), false).AddField(2, "AutoConfirmAndUpdateOnDelivery");
		}

		/// <summary>
		/// Registered with no members of its own. A value of this class writes what its base
		/// ProjectMemberAutoAssignInfoForRoleAndLang maps, plus the subtype tag 4 that marks the
		/// concrete class.
		/// </summary>
		private static void RegisterProjectUserDistributeEvenlyAutoAssignInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Common.ProjectUserDistributeEvenlyAutoAssignInfo), false);
		}

		/// <summary>
		/// ProjectUserFirstAcceptAutoAssignInfo is the derived class bound to tag 5 of
		/// ProjectMemberAutoAssignInfoForRoleAndLang.
		/// </summary>
		private static void RegisterProjectUserFirstAcceptAutoAssignInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// The string names the hidden backing field that C# gives the auto-property
			// DeadlineInHours, so the field itself is mapped and not the property. Renaming the
			// property, or giving it an explicit body, changes or removes that field name, and
			// this lookup then no longer finds the member.
			model.Add(typeof(global::RentaZo.Common.ProjectUserFirstAcceptAutoAssignInfo), false).AddField(1, "<DeadlineInHours>k__BackingField");
		}

		/// <summary>
		/// Registered with no members. The class is told apart from its siblings only by subtype
		/// tag 6 in its base's message.
		/// </summary>
		private static void RegisterProjectUserGroupSourcingAutoAssignInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Common.ProjectUserGroupSourcingAutoAssignInfo), false);
		}

		/// <summary>
		/// The base members LanguageCode, RoleId and Members take tags 1 to 3, so the three
		/// auto-assign classes use 4 to 6.
		/// </summary>
		private static void RegisterProjectMemberAutoAssignInfoForRoleAndLang(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Common.ProjectMemberAutoAssignInfoForRoleAndLang), false).AddField(1, "LanguageCode");
			model.Add(typeof(global::RentaZo.Common.ProjectMemberAutoAssignInfoForRoleAndLang), false).AddField(2, "RoleId");
			model.Add(typeof(global::RentaZo.Common.ProjectMemberAutoAssignInfoForRoleAndLang), false).AddField(3, "Members");
			// For example, a ProjectUserFirstAcceptAutoAssignInfo is written with LanguageCode,
			// RoleId and Members under 1 to 3, plus a nested message under 5 that holds the
			// DeadlineInHours backing field under 1.
			model.Add(typeof(global::RentaZo.Common.ProjectMemberAutoAssignInfoForRoleAndLang), false).AddSubType(4, typeof(global::RentaZo.Common.ProjectUserDistributeEvenlyAutoAssignInfo)).AddSubType(5, typeof(global::RentaZo.Common.ProjectUserFirstAcceptAutoAssignInfo)).AddSubType(6, typeof(global::RentaZo.Common.ProjectUserGroupSourcingAutoAssignInfo));
		}

		/// <summary>
		/// DocUpdateOptionsBase maps no fields of its own, so its four derived option classes can
		/// start at tag 1. Any field added to the base later needs a number above 4.
		/// </summary>
		private static void RegisterDocUpdateOptionsBase(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Common.DocUpdateOptionsBase), false).AddSubType(1, typeof(global::RentaZo.Common.DocUpdateOptionsBilingRTF)).AddSubType(2, typeof(global::RentaZo.Common.DocUpdateOptionsMQXLIFF)).AddSubType(3, typeof(global::RentaZo.Common.DocUpdateOptionsTableDocx)).AddSubType(4, typeof(global::RentaZo.Common.DocUpdateOptionsTableRTF));
		}

		/// <summary>
		/// Bound to tag 5 of DocAssignment and registered with no members, so the tag alone
		/// identifies this class when it is read back.
		/// </summary>
		private static void RegisterNoUserAssignment(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.NoUserAssignment), false);
		}

		/// <summary>
		/// SingleUserAssignment sits under tag 6 of DocAssignment.
		/// </summary>
		private static void RegisterSingleUserAssignment(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// This tag counts inside the nested subtype message. Its 1 does not clash with
			// RoleId's tag 1 in the base.
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.SingleUserAssignment), false).AddField(1, "AssignedUser");
		}

		/// <summary>
		/// ChaotsourcingAssignment sits under tag 7 of DocAssignment, and its AssignedUsers member
		/// is numbered from 1 inside that nested message.
		/// </summary>
		private static void RegisterChaotsourcingAssignment(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.ChaotsourcingAssignment), false).AddField(1, "AssignedUsers");
		}

		/// <summary>
		/// BiddingAssignment sits under tag 8 of DocAssignment.
		/// </summary>
		private static void RegisterBiddingAssignment(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// Tags 1 to 5 here count only within this class's nested message. AssignedUser at 4 is
			// independent of the AssignedUser tag 1 in SingleUserAssignment, and neither clashes
			// with the base's own numbers.
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.BiddingAssignment), false).AddField(1, "BiddingGuid");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.BiddingAssignment), false).AddField(2, "BiddingStatus");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.BiddingAssignment), false).AddField(3, "BiddingDeadline");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.BiddingAssignment), false).AddField(4, "AssignedUser");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.BiddingAssignment), false).AddField(5, "BiddingUsers");
		}

		/// <summary>
		/// SubvendorAssignment sits under tag 9 of DocAssignment and maps only GroupGuid.
		/// </summary>
		private static void RegisterSubvendorAssignment(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ModifyProject.SubvendorAssignment), false).AddField(1, "GroupGuid");
		}

		/// <summary>
		/// Maps the three ProjectMemberInfo members to tags 1 to 3.
		/// </summary>
		private static void RegisterProjectMemberInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Common.ProjectMemberInfo), false).AddField(1, "MemberGuid");
			model.Add(typeof(global::RentaZo.Common.ProjectMemberInfo), false).AddField(2, "MemberName");
			model.Add(typeof(global::RentaZo.Common.ProjectMemberInfo), false).AddField(3, "MemberIsSubvendorGroup");
		}

		/// <summary>
		/// Derived from DocUpdateOptionsBase under tag 1, with SourceMustBeIdentical as its only
		/// mapped member.
		/// </summary>
		private static void RegisterDocUpdateOptionsBilingRTF(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Common.DocUpdateOptionsBilingRTF), false).AddField(1, "SourceMustBeIdentical");
		}

		/// <summary>
		/// Derived from DocUpdateOptionsBase under tag 2.
		/// </summary>
		private static void RegisterDocUpdateOptionsMQXLIFF(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Common.DocUpdateOptionsMQXLIFF), false).AddField(1, "UseReceivedSegmentationIfPossible");
			model.Add(typeof(global::RentaZo.Common.DocUpdateOptionsMQXLIFF), false).AddField(2, "MakeChangedRowsEdited");
		}

		/// <summary>
		/// Derived from DocUpdateOptionsBase under tag 3.
		/// </summary>
		private static void RegisterDocUpdateOptionsTableDocx(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// All three entries name auto-property backing fields rather than the properties.
			// Renaming any of TagFormattingMustMatch, SourceMustBeIdentical or
			// ChangeTrackingEnabled means changing the matching string too.
			model.Add(typeof(global::RentaZo.Common.DocUpdateOptionsTableDocx), false).AddField(1, "<TagFormattingMustMatch>k__BackingField");
			model.Add(typeof(global::RentaZo.Common.DocUpdateOptionsTableDocx), false).AddField(2, "<SourceMustBeIdentical>k__BackingField");
			model.Add(typeof(global::RentaZo.Common.DocUpdateOptionsTableDocx), false).AddField(3, "<ChangeTrackingEnabled>k__BackingField");
		}

		/// <summary>
		/// Derived from DocUpdateOptionsBase under tag 4.
		/// </summary>
		private static void RegisterDocUpdateOptionsTableRTF(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// Uses the same three names and the same tags as the Docx options, but here they are
			// looked up by their plain names. Each options class has its own nested message, so
			// the shared numbers do not collide.
			model.Add(typeof(global::RentaZo.Common.DocUpdateOptionsTableRTF), false).AddField(1, "TagFormattingMustMatch");
			model.Add(typeof(global::RentaZo.Common.DocUpdateOptionsTableRTF), false).AddField(2, "SourceMustBeIdentical");
			model.Add(typeof(global::RentaZo.Common.DocUpdateOptionsTableRTF), false).AddField(3, "ChangeTrackingEnabled");
		}

		/// <summary>
		/// Maps the ten clone settings to tags 1 to 10.
		/// </summary>
		private static void RegisterServerProjectCloneSettings(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// Names are matched exactly as written, including the lowercase first letters of tags
			// 1 to 9. A member renamed to another case or spelling is no longer found.
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings), false).AddField(1, "oldServerProjectGuid");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings), false).AddField(2, "projectName");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings), false).AddField(3, "cloneUsers");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings), false).AddField(4, "cloneTMsAndTBs");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings), false).AddField(5, "cloneCorpora");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings), false).AddField(6, "cloneLightResources");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings), false).AddField(7, "enableCommunication");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings), false).AddField(8, "cloneEmailNotifications");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings), false).AddField(9, "contentSourceConnectionInfo");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectCloneSettings), false).AddField(10, "CreatorTimeZone");
		}

		/// <summary>
		/// Registered with no members mapped here, so this call only makes the type known to the
		/// model.
		/// </summary>
		private static void RegisterServerProjectUserInfoCollection(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectUserInfoCollection), false);
		}

		/// <summary>
		/// Maps the four ServerProjectUserHeaderInfo members to tags 1 to 4.
		/// </summary>
		private static void RegisterServerProjectUserHeaderInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectUserHeaderInfo), false).AddField(1, "UserGuid");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectUserHeaderInfo), false).AddField(2, "UserName");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectUserHeaderInfo), false).AddField(3, "UserFullName");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ServerProjectUserHeaderInfo), false).AddField(4, "IsDisabled");
		}

		/// <summary>
		/// Maps the six members of ServerProjectImportInfo to tags 1 to 6.
		/// </summary>
		private static void RegisterServerProjectImportInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// Members that hold objects, such as ResourceInfo or ServerProjectInfo, are written as
			// nested messages. Their contents follow whatever mapping their own types have in this
			// model.
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectImportInfo), false).AddField(1, "ResourceInfo");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectImportInfo), false).AddField(2, "ResourceLastChangeTime");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectImportInfo), false).AddField(3, "ServerProjectInfo");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectImportInfo), false).AddField(4, "TMMetaDefaultValues");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectImportInfo), false).AddField(5, "ChangeTrackingSettings");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectImportInfo), false).AddField(6, "WeightConfig");
		}

		/// <summary>
		/// Groups the five kinds of project resources under tags 1 to 5.
		/// </summary>
		private static void RegisterServerProjectResourceSyncInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// The order of tags here does not have to match the order of the sync info
			// registrations that follow.
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectResourceSyncInfo), false).AddField(1, "Corpora");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectResourceSyncInfo), false).AddField(2, "LightResources");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectResourceSyncInfo), false).AddField(3, "Muses");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectResourceSyncInfo), false).AddField(4, "TermBases");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectResourceSyncInfo), false).AddField(5, "TranslationMemories");
		}

		/// <summary>
		/// Maps the four ServerProjectLightResourceSyncInfo members to tags 1 to 4.
		/// </summary>
		private static void RegisterServerProjectLightResourceSyncInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectLightResourceSyncInfo), false).AddField(1, "Id");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectLightResourceSyncInfo), false).AddField(2, "IsPrimary");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectLightResourceSyncInfo), false).AddField(3, "ResourceTypeName");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectLightResourceSyncInfo), false).AddField(4, "ObjectId");
		}

		/// <summary>
		/// MuseInfo is bound to subtype tag 16 of HrInfo, so these tags 1 to 6 count inside that
		/// nested message. They do not conflict with HrInfo's own tags 1 to 12.
		/// </summary>
		private static void RegisterMuseInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Muse.Common.MuseInfo), false).AddField(1, "ServerUrl");
			model.Add(typeof(global::RentaZo.Muse.Common.MuseInfo), false).AddField(2, "LangCodePair");
			model.Add(typeof(global::RentaZo.Muse.Common.MuseInfo), false).AddField(3, "TrainingSources");
			model.Add(typeof(global::RentaZo.Muse.Common.MuseInfo), false).AddField(4, "SensitivityValue");
			model.Add(typeof(global::RentaZo.Muse.Common.MuseInfo), false).AddField(5, "PrecisionValue");
			model.Add(typeof(global::RentaZo.Muse.Common.MuseInfo), false).AddField(6, "IsPublished");
		}

		/// <summary>
		/// Maps the seven term base sync members to tags 1 to 7. ExcludeFromQA is last at 7, so any
		/// new member starts at 8.
		/// </summary>
		private static void RegisterServerProjectTermBaseSyncInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTermBaseSyncInfo), false).AddField(1, "FilterId");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTermBaseSyncInfo), false).AddField(2, "GlobalInfo");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTermBaseSyncInfo), false).AddField(3, "IsPrimary");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTermBaseSyncInfo), false).AddField(4, "IsPublished");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTermBaseSyncInfo), false).AddField(5, "Rank");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTermBaseSyncInfo), false).AddField(6, "TargetLanguage");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTermBaseSyncInfo), false).AddField(7, "ExcludeFromQA");
		}

		/// <summary>
		/// Maps the five translation memory sync members to tags 1 to 5.
		/// </summary>
		private static void RegisterServerProjectTranslationMemorySyncInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTranslationMemorySyncInfo), false).AddField(1, "GlobalInfo");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTranslationMemorySyncInfo), false).AddField(2, "IsMaster");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTranslationMemorySyncInfo), false).AddField(3, "IsPrimary");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTranslationMemorySyncInfo), false).AddField(4, "IsPublished");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.ProjectSync.ServerProjectTranslationMemorySyncInfo), false).AddField(5, "LanguageCode");
		}

		/// <summary>
		/// CorpusRegisteredInfo is bound to subtype tag 13 of HrInfo, and its eleven members are
		/// numbered within that nested message.
		/// </summary>
		private static void RegisterCorpusRegisteredInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(1, "EnableIndexing");
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(2, "EnablePriorityIndexing");
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(3, "IndexingNextScheduleTime");
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(4, "IndexOnlyIfProjectOrPublished");
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(5, "IndexUpdateFrequency");
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(6, "ScheduledIndexUpdate");
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(7, "SuspendIndexingUntilNextScheduleEvent");
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(8, "IndexedEntryCount");
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(9, "LastUsed");
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(10, "LastModified");
			// The lowercase name langlist must match the member's exact spelling for the lookup to
			// succeed.
			model.Add(typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo), false).AddField(11, "langlist");
		}

		/// <summary>
		/// TBInfo is bound to subtype tag 14 of HrInfo, with nine members numbered inside its own
		/// nested message.
		/// </summary>
		private static void RegisterTBInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Termbase.Common.TBInfo), false).AddField(1, "IsModerated");
			model.Add(typeof(global::RentaZo.Termbase.Common.TBInfo), false).AddField(2, "ModLateDisclosure");
			model.Add(typeof(global::RentaZo.Termbase.Common.TBInfo), false).AddField(3, "IsLogged");
			model.Add(typeof(global::RentaZo.Termbase.Common.TBInfo), false).AddField(4, "IsQTerm");
			model.Add(typeof(global::RentaZo.Termbase.Common.TBInfo), false).AddField(5, "LastModified");
			model.Add(typeof(global::RentaZo.Termbase.Common.TBInfo), false).AddField(6, "NumberOfEntries");
			model.Add(typeof(global::RentaZo.Termbase.Common.TBInfo), false).AddField(7, "Languages");
			model.Add(typeof(global::RentaZo.Termbase.Common.TBInfo), false).AddField(8, "LanguageNewDefaults");
			model.Add(typeof(global::RentaZo.Termbase.Common.TBInfo), false).AddField(9, "LastUsed");
		}

		/// <summary>
		/// TMInfo is bound to subtype tag 15 of HrInfo.
		/// </summary>
		private static void RegisterTMInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// Tags 1 to 12 repeat HrInfo's own range without conflict, because they sit in the
			// nested message under tag 15.
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(1, "LangCodePair");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(2, "EntryNumber");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(3, "UseContext");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(4, "IceSpice");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(5, "AllowReverseLookup");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(6, "AllowMultipleTranslations");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(7, "StoreDocumentName");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(8, "StoreFullPath");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(9, "LastModified");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(10, "LastUsed");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(11, "TMEngineType");
			model.Add(typeof(global::RentaZo.TranslationMemory.Common.TMInfo), false).AddField(12, "DBSchemaState");
		}

		/// <summary>
		/// HrInfo's own members take tags 1 to 12, so its four derived resource classes use 13 to
		/// 16.
		/// </summary>
		private static void RegisterHrInfo(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			// Guid, Version, Name and the other shared members are written once in the base
			// message, whichever derived class the value actually is.
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(1, "Guid");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(2, "Version");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(3, "Name");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(4, "Directory");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(5, "AuthorInfo");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(6, "Description");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(7, "ClientID");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(8, "ProjectID");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(9, "DefaultDomain");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(10, "DefaultSubject");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(11, "IsReadOnly");
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddField(12, "IsIntact");
			// For example, a TMInfo value is written as HrInfo's fields 1 to 12, plus field 15
			// wrapping TMInfo's fields 1 to 12. A protobuf key is the field number shifted left by
			// three, combined with the wire type. Tag 16 with wire type 2 gives 130, which is
			// above 127, so MuseInfo's subtype key takes two bytes while tags 13 to 15 take one.
			model.Add(typeof(global::RentaZo.Common.ResFx.Heavy.HrInfo), false).AddSubType(13, typeof(global::RentaZo.ReferenceDocuments.Common.CorpusRegisteredInfo)).AddSubType(14, typeof(global::RentaZo.Termbase.Common.TBInfo)).AddSubType(15, typeof(global::RentaZo.TranslationMemory.Common.TMInfo)).AddSubType(16, typeof(global::RentaZo.Muse.Common.MuseInfo));
		}

		/// <summary>
		/// Maps the three TBLangOptions members to tags 1 to 3.
		/// </summary>
		private static void RegisterTBLangOptions(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Termbase.Common.TBLangOptions), false).AddField(1, "Language");
			model.Add(typeof(global::RentaZo.Termbase.Common.TBLangOptions), false).AddField(2, "CaseSensitivity");
			model.Add(typeof(global::RentaZo.Termbase.Common.TBLangOptions), false).AddField(3, "PrefixMatching");
		}

		/// <summary>
		/// Registered with no members mapped here, so the model knows the type but this call adds
		/// no fields.
		/// </summary>
		private static void RegisterDocumentHistoryInfoCollection(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.DocumentHistoryInfoCollection), false);
		}

		/// <summary>
		/// Maps the six history filter members to tags 1 to 6. MaxEventCount and SkipCount are
		/// separate fields, 4 and 5, with their own numbers.
		/// </summary>
		private static void RegisterDocumentHistoryItemFilter(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.DocumentHistoryItemFilter), false).AddField(1, "UserName");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.DocumentHistoryItemFilter), false).AddField(2, "DocumentName");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.DocumentHistoryItemFilter), false).AddField(3, "LanguageCode");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.DocumentHistoryItemFilter), false).AddField(4, "MaxEventCount");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.DocumentHistoryItemFilter), false).AddField(5, "SkipCount");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.DocumentHistoryItemFilter), false).AddField(6, "Term");
		}

		/// <summary>
		/// Filter is written as a nested message under tag 1, whose contents follow its type's own
		/// mapping. SupportInMemoryResult is under 2.
		/// </summary>
		private static void RegisterGetFilteredDocumentHistoryRequest(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.GetFilteredDocumentHistoryRequest), false).AddField(1, "Filter");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.GetFilteredDocumentHistoryRequest), false).AddField(2, "SupportInMemoryResult");
		}

		/// <summary>
		/// Maps the three lists of filter values to tags 1 to 3.
		/// </summary>
		private static void RegisterDocumentHistoryFilterValues(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.DocumentHistoryFilterValues), false).AddField(1, "UserNames");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.DocumentHistoryFilterValues), false).AddField(2, "DocumentNames");
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.DocumentHistoryFilterValues), false).AddField(3, "TargetLanguageCodes");
		}

		/// <summary>
		/// GetEmailHistoryRequest maps SupportInMemoryResult to tag 1.
		/// </summary>
		private static void RegisterGetEmailHistoryRequest(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.GetEmailHistoryRequest), false).AddField(1, "SupportInMemoryResult");
		}

		/// <summary>
		/// Uses the same member name and tag as GetEmailHistoryRequest, but the two types are
		/// registered separately. Changing one mapping leaves the other as it is.
		/// </summary>
		private static void RegisterGetArchivedEmailHistoryRequest(this global::ProtoBuf.Meta.RuntimeTypeModel model)
		{
			model.Add(typeof(global::RentaZo.Networking.Common.ServerProject.GetArchivedEmailHistoryRequest), false).AddField(1, "SupportInMemoryResult");
		}
	}
}
