/*
 * Registers, with a protobuf-net RuntimeTypeModel, which members of the job-progress, licensing,
 * forum, termbase search, project filesystem, archive and translation-memory query types are
 * serialized and under which field numbers. Each method takes the shared model and fetches a
 * type's metadata with Add(type, false), where false turns off protobuf-net's default attribute
 * and naming inference, so a type carries only the members listed here. Repeated Add calls for a
 * type already in the model return its existing metadata, so the chained AddField calls accumulate
 * on one type. The members are named as strings and must match the declared field or property name
 * exactly, case included. The numbers are the wire tags: renumbering or reusing one breaks data
 * exchanged with peers that use the current numbers.
 */
using System;
using ProtoBuf.Meta;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.Networking.Common.CAL;
using RentaZo.Networking.Common.Forum;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.Licensing.Common;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.MorphoWidget;
using RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem;
using RentaZo.Networking.Common.ServerProject.ArchiveProject;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;

namespace RentaZo.Server.Api.Desktop.Model
{
	public static partial class ProtoBufExtensions
	{
		/// <summary>
		/// Maps the two usage figures to tags 1 and 2; a peer sending other tags for this type has
		/// them skipped rather than mapped.
		/// </summary>
		private static void RegisterCustomerPortalLicenseData(this RuntimeTypeModel model)
		{
			// Held in a local so every Add call in the method targets the same type's metadata.
			Type type = typeof(CustomerPortalLicenseData);

			model.Add(type, false)
				.AddField(1, "MaxDailyUsageInLast7Days");
			model.Add(type, false)
				.AddField(2, "MaxDailyUsageInLast30Days");
		}

		/// <summary>
		/// Six settings, tags 1 to 6 in declaration order here; adding a setting means taking the
		/// next free number, 7, not inserting in the middle.
		/// </summary>
		private static void RegisterELMCALProjectSettings(this RuntimeTypeModel model)
		{
			Type type = typeof(ELMCALProjectSettings);

			model.Add(type, false)
				.AddField(1, "LicenseValidTillProjectDeadline");
			model.Add(type, false)
				.AddField(2, "RevokeLicenseWhenUserDeliversAll");
			model.Add(type, false)
				.AddField(3, "LicenseValidAfterLastDeadlineBuffer");
			model.Add(type, false)
				.AddField(4, "AddingUsersToProjectsGrantDesktopLicense");
			model.Add(type, false)
				.AddField(5, "SubvendorsGrantWebLicense");
			model.Add(type, false)
				.AddField(6, "SubvendorsGrantTProLicense");
		}

		/// <summary>
		/// These names are lowercase members, matched by exact spelling, so a rename of the member
		/// in ForumInfo must be mirrored here.
		/// </summary>
		private static void RegisterForumInfo(this RuntimeTypeModel model)
		{
            Type type = typeof(ForumInfo);

            model.Add(type, false)
                .AddField(1, "name");
            model.Add(type, false)
                .AddField(2, "lastPostTime");
            model.Add(type, false)
                .AddField(3, "postCount");
            model.Add(type, false)
                .AddField(4, "id");
		}

		/// <summary>
		/// Names of the form &lt;X&gt;k__BackingField address the storage field behind the
		/// auto-implemented property X, so renaming the property changes the name this lookup
		/// needs.
		/// </summary>
		private static void RegisterJobChangesInfo(this RuntimeTypeModel model)
		{
			Type type = typeof(JobChangesInfo);
			model.Add(type, false)
				.AddField(1, "<IdsOfJobsChanged>k__BackingField");
			model.Add(type, false)
				.AddField(2, "<JobsChanged>k__BackingField");
		}

		/// <summary>
		/// Mixes plain field names with auto-property storage fields; tag 24 names HasExpectedError
		/// directly while tags 19, 20 and 23 go through storage fields, so the two kinds must be
		/// kept apart when the class changes.
		/// </summary>
		private static void RegisterJobInfo(this RuntimeTypeModel model)
		{
			Type type = typeof(JobInfo);
			model.Add(type, false)
				.AddField(1, "<JobId>k__BackingField");
			model.Add(type, false)
				.AddField(2, "<Description>k__BackingField");
			model.Add(type, false)
				.AddField(3, "jobTypeId");
			model.Add(type, false)
				.AddField(4, "projectName");
			model.Add(type, false)
				.AddField(5, "created");
			// The member is spelled isFinishedsuccessfully, lower-case s in the middle, and must
			// stay so for the lookup to match.
			model.Add(type, false)
				.AddField(6, "isFinishedsuccessfully");
			model.Add(type, false)
				.AddField(7, "isSuspended");
			model.Add(type, false)
				.AddField(8, "isPending");
			model.Add(type, false)
				.AddField(9, "resultType");
			model.Add(type, false)
				.AddField(10, "isCancelled");
			model.Add(type, false)
				.AddField(11, "isExecutionFinished");
			model.Add(type, false)
				.AddField(12, "isClosed");
			// Local progress (tags 13 to 15) and global progress (tags 16 and 17) are separate
			// members, each sent under its own number.
			model.Add(type, false)
				.AddField(13, "maxProgress");
			model.Add(type, false)
				.AddField(14, "currentProgress");
			model.Add(type, false)
				.AddField(15, "indeterminateProgress");
			model.Add(type, false)
				.AddField(16, "maxGlobalProgress");
			model.Add(type, false)
				.AddField(17, "currentGlobalProgress");
			model.Add(type, false)
				.AddField(18, "progressSummary");
			model.Add(type, false)
				.AddField(19, "<UnattendedJob>k__BackingField");
			model.Add(type, false)
				.AddField(20, "<HasNonGradualGlobalProgress>k__BackingField");
			model.Add(type, false)
				.AddField(21, "statusMessage");
			model.Add(type, false)
				.AddField(22, "progressLog");
			model.Add(type, false)
				.AddField(23, "<HasWarning>k__BackingField");
			model.Add(type, false)
				.AddField(24, "HasExpectedError");
		}

		/// <summary>
		/// Carries the index of the current item and the list of per-item progress entries; the
		/// items' own layout comes from RegisterProgressForOneItem.
		/// </summary>
		private static void RegisterJobSubtasksWithProgress(this RuntimeTypeModel model)
		{
			Type type = typeof (JobSubtasksWithProgress);
			model.Add(type, false)
				.AddField(1, "currentProgressItemIndex");
			model.Add(type, false)
				.AddField(2, "progresses");
		}

		/// <summary>
		/// A log is only its list of lines under tag 1; each line's shape is set by
		/// RegisterJobProgressLogLine.
		/// </summary>
		private static void RegisterJobProgressLog(this RuntimeTypeModel model)
		{
			Type type = typeof (JobProgressLog);
			model.Add(type, false)
				.AddField(1, "lines");
		}

		/// <summary>
		/// Tag 1 is the member named Parent, sent as a member of each item like the other nine; its
		/// value travels with the item whenever it is set.
		/// </summary>
		private static void RegisterProgressForOneItem(this RuntimeTypeModel model)
		{
			Type type = typeof (ProgressForOneItem);
			model.Add(type, false)
				.AddField(1, "Parent");
			model.Add(type, false)
				.AddField(2, "Prefix");
			model.Add(type, false)
				.AddField(3, "warnings");
			model.Add(type, false)
				.AddField(4, "started");
			model.Add(type, false)
				.AddField(5, "finished");
			// Tags 6 to 8 use storage fields of auto-properties, while 9 and 10 use plain fields,
			// so maxProgress here and the one in JobInfo are separate registrations that only
			// share a name.
			model.Add(type, false)
				.AddField(6, "<ProgressSummary>k__BackingField");
			model.Add(type, false)
				.AddField(7, "<MaxGlobalProgress>k__BackingField");
			model.Add(type, false)
				.AddField(8, "<CurrentGlobalProgress>k__BackingField");
			model.Add(type, false)
				.AddField(9, "maxProgress");
			model.Add(type, false)
				.AddField(10, "currentProgress");
		}

		/// <summary>
		/// A log line is just a colour and a text, tags 1 and 2.
		/// </summary>
		private static void RegisterJobProgressLogLine(this RuntimeTypeModel model)
		{
			Type type = typeof (JobProgressLogLine);
			model.Add(type, false)
				.AddField(1, "Color");
			model.Add(type, false)
				.AddField(2, "Text");
		}

		/// <summary>
		/// Tag 4, DisplayOnExit, follows the three basic message members; keeping it at 4 lets
		/// messages carrying only tags 1 to 3 still be read.
		/// </summary>
		private static void RegisterBroadcastMessage(this RuntimeTypeModel model)
		{
		    Type type = typeof (BroadcastMessage);
			model.Add(type, false)
				.AddField(1, "MessageId");
			model.Add(type, false)
				.AddField(2, "Text");
			model.Add(type, false)
				.AddField(3, "ServerAddress");
		    model.Add(type, false)
		        .AddField(4, "DisplayOnExit");
		}

        /// <summary>
        /// The threshold under tag 2 sits beside the flag under tag 1 that it qualifies; both
        /// travel independently, so a reader gets the threshold even when the flag is false.
        /// </summary>
        private static void RegisterCALNotificationSettings(this RuntimeTypeModel model)
        {
            Type type = typeof(CALNotificationSettings);
            model.Add(type, false)
                .AddField(1, "SendIfLicenseUsageIsHigh");
            model.Add(type, false)
                .AddField(2, "HighLicenseUsageThreshold");
            model.Add(type, false)
                .AddField(3, "SendIfOneLicenseRemains");
            model.Add(type, false)
                .AddField(4, "SendIfLicenseRefused");
            model.Add(type, false)
                .AddField(5, "SendIfUpcomingExpiry");
            model.Add(type, false)
                .AddField(6, "EMailAddress");
        }

	    /// <summary>
	    /// The response wraps one member, the permission list; each entry's layout is given by
	    /// RegisterUserGroupPermission.
	    /// </summary>
	    private static void RegisterGrantedUsersGroupsPermissionsResponse(this RuntimeTypeModel model)
        {
            Type type = typeof(GrantedUsersGroupsPermissionsResponse);
            model.Add(type, false)
                .AddField(1, "Permissions");
        }

	    /// <summary>
	    /// Same members as GrantToUserOrGroupRequest plus Id, UserGroupName and IsUser, but with
	    /// different numbers: LicenseType is 6 here and 2 there, so the two messages are not
	    /// wire-compatible with each other.
	    /// </summary>
	    private static void RegisterUserGroupPermission(this RuntimeTypeModel model)
	    {
	        Type type = typeof (UserGroupPermission);
	        model.Add(type, false)
	            .AddField(1, "Id");
	        model.Add(type, false)
	            .AddField(2, "UserGroupSid");
	        model.Add(type, false)
                .AddField(3, "UserGroupName");
	        model.Add(type, false)
                .AddField(4, "IsUser");
	        model.Add(type, false)
	            .AddField(5, "AllowMultipleCopies");
	        model.Add(type, false)
	            .AddField(6, "LicenseType");
	        model.Add(type, false)
	            .AddField(7, "ExpirationDate");
	    }

	    /// <summary>
	    /// Holds the same grant settings as UserGroupPermission under tags 1 to 4 in its own order,
	    /// with UsersGroupsSid first.
	    /// </summary>
	    private static void RegisterGrantToUserOrGroupRequest(this RuntimeTypeModel model)
	    {
	        Type type = typeof(GrantToUserOrGroupRequest);
	        model.Add(type, false)
	            .AddField(1, "UsersGroupsSid");
	        model.Add(type, false)
	            .AddField(2, "LicenseType");
	        model.Add(type, false)
	            .AddField(3, "ExpirationDate");
	        model.Add(type, false)
	            .AddField(4, "AllowMultipleCopies");
        }

        /// <summary>
        /// Tag 4 is written on one line but, like the others, adds to the metadata fetched for
        /// LicenseRequestResult.
        /// </summary>
        private static void RegisterLicenseRequestResult(this RuntimeTypeModel model)
		{
			Type type = typeof(LicenseRequestResult);
			model.Add(type, false)
				.AddField(1, "Success");
			model.Add(type, false)
				.AddField(2, "ActivationData");
			model.Add(type, false)
				.AddField(3, "RejectionReason");
		    model.Add(type, false).AddField(4, "StandaloneCALServer");
		}

		/// <summary>
		/// A single member, the display language, stored behind an auto-property.
		/// </summary>
		private static void RegisterListQTermLanguagesParams(this RuntimeTypeModel model)
		{
			Type type = typeof(ListQTermLanguagesParams);
			model.Add(type, false)
				.AddField(1, "<DispLang>k__BackingField");
		}

		/// <summary>
		/// The two language lists; their element layouts come from RegisterLocaleLanguage and
		/// RegisterSearchLanguage.
		/// </summary>
		private static void RegisterQTermLanguages(this RuntimeTypeModel model)
		{
			Type type = typeof(QTermLanguages);
			model.Add(type, false)
				.AddField(1, "<LocaleLanguages>k__BackingField");
			model.Add(type, false)
				.AddField(2, "<SearchLanguages>k__BackingField");
		}

		private static void RegisterLocaleLanguage(this RuntimeTypeModel model)
		{
			Type type = typeof(LocaleLanguage);
			model.Add(type, false)
				.AddField(1, "<LangCode>k__BackingField");
			model.Add(type, false)
				.AddField(2, "<LocalizedName>k__BackingField");
		}

		/// <summary>
		/// Shares tags 1 and 2 with LocaleLanguage for the code and localized name, then adds the
		/// main and secondary flags as 3 and 4.
		/// </summary>
		private static void RegisterSearchLanguage(this RuntimeTypeModel model)
		{
			Type type = typeof(SearchLanguage);
			model.Add(type, false)
				.AddField(1, "<LangCode>k__BackingField");
			model.Add(type, false)
				.AddField(2, "<LocalizedName>k__BackingField");
			model.Add(type, false)
				.AddField(3, "<IsMain>k__BackingField");
			model.Add(type, false)
				.AddField(4, "<IsSecondary>k__BackingField");
		}

		/// <summary>
		/// Registered with no members, so instances go out as empty messages and come back as new
		/// instances with no data set.
		/// </summary>
		private static void RegisterListTBsParams(this RuntimeTypeModel model)
		{
			Type type = typeof(ListTBsParams);
			model.Add(type, false);
		}

		/// <summary>
		/// Eleven members; the morpho service address is the latest at tag 11, and any new member
		/// needs tag 12 or above.
		/// </summary>
		private static void RegisterSearchParams(this RuntimeTypeModel model)
		{
			Type type = typeof(SearchParams);
			model.Add(type, false)
				.AddField(1, "<Pattern>k__BackingField");
			model.Add(type, false)
				.AddField(2, "<TbGuids>k__BackingField");
			model.Add(type, false)
				.AddField(3, "<ExactOnly>k__BackingField");
			model.Add(type, false)
				.AddField(4, "<SrcLang>k__BackingField");
			model.Add(type, false)
				.AddField(5, "<TargLang>k__BackingField");
			model.Add(type, false)
				.AddField(6, "<DispLang>k__BackingField");
			model.Add(type, false)
				.AddField(7, "<Locale>k__BackingField");
			model.Add(type, false)
				.AddField(8, "<UtcOffset>k__BackingField");
			// From and Count, tags 9 and 10, sit next to each other and are sent as two separate
			// numbers.
			model.Add(type, false)
				.AddField(9, "<From>k__BackingField");
			model.Add(type, false)
				.AddField(10, "<Count>k__BackingField");
            model.Add(type, false)
                .AddField(11, "<MorphoServiceUrl>k__BackingField");
		}

		/// <summary>
		/// The type is written with its full namespace so the typeof names exactly this
		/// SearchResult regardless of the other imported namespaces.
		/// </summary>
		private static void Register_RentaZoTermbaseCommonServerMorphoWidget_SearchResult(this RuntimeTypeModel model)
		{
			Type type = typeof(RentaZo.Termbase.Common.Server.MorphoWidget.SearchResult);
			model.Add(type, false)
				.AddField(1, "<Terms>k__BackingField");
			model.Add(type, false)
				.AddField(2, "<PrettyPrints>k__BackingField");
			model.Add(type, false)
				.AddField(3, "<Total>k__BackingField");
		}

		/// <summary>
		/// PrettyPrintIdx under tag 6 is sent as a plain number alongside the other five members.
		/// </summary>
		private static void RegisterSearchResultTerm(this RuntimeTypeModel model)
		{
			Type type = typeof(SearchResultTerm);
			model.Add(type, false)
				.AddField(1, "<Text>k__BackingField");
			model.Add(type, false)
				.AddField(2, "<TermId>k__BackingField");
			model.Add(type, false)
				.AddField(3, "<EntryId>k__BackingField");
			model.Add(type, false)
				.AddField(4, "<TbGuid>k__BackingField");
			model.Add(type, false)
				.AddField(5, "<TbName>k__BackingField");
			model.Add(type, false)
				.AddField(6, "<PrettyPrintIdx>k__BackingField");
		}

		/// <summary>
		/// The image is identified by the termbase guid plus a member that holds either an image
		/// guid or a file name under the one tag 2.
		/// </summary>
		private static void RegisterGetImageParams(this RuntimeTypeModel model)
		{
			Type type = typeof(GetImageParams);
			model.Add(type, false)
				.AddField(1, "<TbGuid>k__BackingField");
			model.Add(type, false)
				.AddField(2, "<ImgGuidOrFileName>k__BackingField");
		}

		/// <summary>
		/// Registered with no members, so a TBImage crosses the wire with none of its data.
		/// </summary>
		private static void RegisterTBImage(this RuntimeTypeModel model)
		{
			Type type = typeof(TBImage);
			model.Add(type, false);
		}

		/// <summary>
		/// Uses the same names as SearchParams for the display language, locale, UTC offset and
		/// morpho URL, but with tags 3 to 6 instead of 6 to 8 and 11, so each type's numbers must
		/// be kept on its own.
		/// </summary>
		private static void RegisterGetPrettyPrintParams(this RuntimeTypeModel model)
		{
			Type type = typeof(GetPrettyPrintParams);
			model.Add(type, false)
				.AddField(1, "<TbGuid>k__BackingField");
			model.Add(type, false)
				.AddField(2, "<EntryId>k__BackingField");
			model.Add(type, false)
				.AddField(3, "<DispLang>k__BackingField");
			model.Add(type, false)
				.AddField(4, "<Locale>k__BackingField");
			model.Add(type, false)
				.AddField(5, "<UtcOffset>k__BackingField");
            model.Add(type, false)
                .AddField(6, "<MorphoServiceUrl>k__BackingField");
		}

		/// <summary>
		/// A filesystem is named by project guid plus folder name, tags 1 and 2.
		/// </summary>
		private static void RegisterProjectFilesystemId(this RuntimeTypeModel model)
		{
			Type type = typeof(ProjectFilesystemId);
			model.Add(type, false)
				.AddField(1, "ProjectGuid");
			model.Add(type, false)
				.AddField(2, "FolderName");
		}

		/// <summary>
		/// NoCache and Path are also members of SearchOptions, but Path is tag 2 here and tag 3
		/// there.
		/// </summary>
		private static void RegisterListProjectFilesystemOptions(this RuntimeTypeModel model)
		{
			Type type = typeof(ListProjectFilesystemOptions);
			model.Add(type, false)
				.AddField(1, "NoCache");
			model.Add(type, false)
				.AddField(2, "Path");
		}

		/// <summary>
		/// A single Id member under tag 1.
		/// </summary>
		private static void RegisterFilesystemEntryId(this RuntimeTypeModel model)
		{
			Type type = typeof(FilesystemEntryId);
			model.Add(type, false)
				.AddField(1, "Id");
		}

		/// <summary>
		/// Wraps the listing under one member; its elements follow the layout from
		/// RegisterFilesystemEntry.
		/// </summary>
		private static void RegisterFileSystemContents(this RuntimeTypeModel model)
		{
			Type type = typeof(FileSystemContents);
			model.Add(type, false)
				.AddField(1, "Contents");
		}

		/// <summary>
		/// Four members per entry: the directory flag, the name, the size in bytes and the creation
		/// time.
		/// </summary>
		private static void RegisterFilesystemEntry(this RuntimeTypeModel model)
		{
			Type type = typeof(FilesystemEntry);
			model.Add(type, false)
				.AddField(1, "IsDirectory");
			model.Add(type, false)
				.AddField(2, "Name");
			model.Add(type, false)
				.AddField(3, "FileSizeBytes");
			model.Add(type, false)
				.AddField(4, "Created");
		}

		/// <summary>
		/// Wraps the list of filesystems under tag 1.
		/// </summary>
		private static void RegisterProjectFilesystemsList(this RuntimeTypeModel model)
		{
			Type type = typeof(ProjectFilesystemsList);
			model.Add(type, false)
				.AddField(1, "Filesystems");
		}

		/// <summary>
		/// Fully qualified so the typeof names exactly this SearchOptions regardless of the other
		/// imported namespaces; SearchExpression takes tag 2, moving Path to 3.
		/// </summary>
		private static void RegisterSearchOptions(this RuntimeTypeModel model)
		{
			Type type = typeof(RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem.SearchOptions);
			model.Add(type, false)
				.AddField(1, "NoCache");
			model.Add(type, false)
				.AddField(2, "SearchExpression");
			model.Add(type, false)
				.AddField(3, "Path");
		}

		/// <summary>
		/// Holds both the uploaded file id and the archive store file name as separate members,
		/// tags 1 and 2.
		/// </summary>
		private static void RegisterRestoreProjectArchiveSettings(this RuntimeTypeModel model)
		{
			Type type = typeof(RestoreProjectArchiveSettings);
			model.Add(type, false)
				.AddField(1, "UploadedFileId");
			model.Add(type, false)
				.AddField(2, "ArchiveStoreFileName");
		}

		/// <summary>
		/// Four settings; SearchExpressions under tag 3 is sent like any other member.
		/// </summary>
		private static void RegisterArchiveProjectSettings(this RuntimeTypeModel model)
		{
			Type type = typeof(ArchiveProjectSettings);
			model.Add(type, false)
				.AddField(1, "StoreOnServer");
			model.Add(type, false)
				.AddField(2, "ArchiveName");
			model.Add(type, false)
				.AddField(3, "SearchExpressions");
			model.Add(type, false)
				.AddField(4, "ProjectGuid");
		}

		/// <summary>
		/// Carries one flag under tag 1.
		/// </summary>
		private static void RegisterProjectsToBeArchivedInfo(this RuntimeTypeModel model)
		{
			Type type = typeof(ProjectsToBeArchivedInfo);
			model.Add(type, false)
				.AddField(1, "HasAnyExportedFileStorage");
		}

		/// <summary>
		/// Fifteen filter members under tags 1 to 15; the two date bounds are tags 3 and 4, and the
		/// flags OnlyFlagged and CaseSensitive end the list.
		/// </summary>
		private static void RegisterQueryFilter(this RuntimeTypeModel model)
		{
			Type type = typeof(QueryFilter);
			model.Add(type, false)
				.AddField(1, "SourceWords");
			model.Add(type, false)
				.AddField(2, "TargetWords");
			model.Add(type, false)
				.AddField(3, "ModifiedAfter");
			model.Add(type, false)
				.AddField(4, "ModifiedBefore");
			model.Add(type, false)
				.AddField(5, "Authors");
			model.Add(type, false)
				.AddField(6, "Modifiers");
			model.Add(type, false)
				.AddField(7, "Domain");
			model.Add(type, false)
				.AddField(8, "Subject");
			model.Add(type, false)
				.AddField(9, "ClientID");
			model.Add(type, false)
				.AddField(10, "ProjectID");
			model.Add(type, false)
				.AddField(11, "CustomFilter");
			model.Add(type, false)
				.AddField(12, "Tags");
			model.Add(type, false)
				.AddField(13, "RoleFilterMask");
			model.Add(type, false)
				.AddField(14, "OnlyFlagged");
			model.Add(type, false)
				.AddField(15, "CaseSensitive");
		}

		/// <summary>
		/// The member for tag 3 is the lowercase field penalty, unlike the capitalised names at
		/// tags 1 and 2, and must be spelled that way.
		/// </summary>
		private static void RegisterTMFilter(this RuntimeTypeModel model)
		{
			Type type = typeof(TMFilter);
			model.Add(type, false)
				.AddField(1, "FilterType");
			model.Add(type, false)
				.AddField(2, "Conditions");
			model.Add(type, false)
				.AddField(3, "penalty");
		}

		/// <summary>
		/// Each condition has a property type, a property name and an operator under tags 1 to 3.
		/// </summary>
		private static void RegisterTMFilterCondition(this RuntimeTypeModel model)
		{
			Type type = typeof(TMFilterCondition);
			model.Add(type, false)
				.AddField(1, "PropertyType");
			model.Add(type, false)
				.AddField(2, "PropertyName");
			model.Add(type, false)
				.AddField(3, "Operator");
		}

		/// <summary>
		/// This QueryWindowItem puts entry at tag 6, after the flags, while the TMEngineWrapper one
		/// below puts it at tag 3, so data written from one type cannot be read as the other.
		/// </summary>
		private static void Register_RentaZoTranslationMemoryCommonRemoting_QueryWindowItem(this RuntimeTypeModel model)
		{
			Type type = typeof(RentaZo.TranslationMemory.Common.Remoting.QueryWindowItem);
			model.Add(type, false)
				.AddField(1, "listPosition");
			model.Add(type, false)
				.AddField(2, "key");
			model.Add(type, false)
				.AddField(3, "dupClusterHead");
			model.Add(type, false)
				.AddField(4, "modified");
			model.Add(type, false)
				.AddField(5, "flagged");
			model.Add(type, false)
				.AddField(6, "entry");
		}

		/// <summary>
		/// Uses the m_-prefixed fields of the TMEngineWrapper type; the type is named by its full
		/// path to tell it apart from the other QueryWindowItem.
		/// </summary>
		private static void Register_MemoQTMEngineWrapper_QueryWindowItem(this RuntimeTypeModel model)
		{
			Type type = typeof(RentaZo.TMEngineWrapper.QueryWindowItem);
			model.Add(type, false)
				.AddField(1, "m_ListPosition");
			model.Add(type, false)
				.AddField(2, "m_Key");
			model.Add(type, false)
				.AddField(3, "m_Entry");
			model.Add(type, false)
				.AddField(4, "m_DupClusterHead");
			model.Add(type, false)
				.AddField(5, "m_Modified");
			model.Add(type, false)
				.AddField(6, "m_Flagged");
		}

		/// <summary>
		/// Registers only list position, entry, Modified and DupClusterHead, so other members of
		/// the type are not sent.
		/// </summary>
		private static void RegisterTMEQueryWindowItem(this RuntimeTypeModel model)
		{
			Type type = typeof(TMEQueryWindowItem);
			model.Add(type, false)
				.AddField(1, "listPosition");
			model.Add(type, false)
				.AddField(2, "entry");
			model.Add(type, false)
				.AddField(3, "<Modified>k__BackingField");
			model.Add(type, false)
				.AddField(4, "<DupClusterHead>k__BackingField");
		}

		/// <summary>
		/// Shares tags 1 to 3 with TMEQueryWindowItem for list position, entry and Modified, but
		/// has no tag 4.
		/// </summary>
		private static void RegisterNGTMQueryWindowItem(this RuntimeTypeModel model)
		{
			Type type = typeof(NGTMQueryWindowItem);
			model.Add(type, false)
				.AddField(1, "listPosition");
			model.Add(type, false)
				.AddField(2, "entry");
			model.Add(type, false)
				.AddField(3, "<Modified>k__BackingField");
		}

		/// <summary>
		/// The interface is registered with no members of its own, so these calls give it no fields
		/// to send.
		/// </summary>
		private static void RegisterIQueryWindowItem(this RuntimeTypeModel model)
		{
			Type type = typeof(IQueryWindowItem);
			model.Add(type, false);
		}
	}
}
