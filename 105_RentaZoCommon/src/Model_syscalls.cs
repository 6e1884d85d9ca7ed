using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using RentaZo.Activator.Common;
using RentaZo.Common.DocumentUpdate;
using RentaZo.Common.Framework.Modules;
using RentaZo.Common.FreeTextSearchLogic.Language;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using RentaZo.Common.Interfaces;

namespace RentaZo.Common
{
	/// <summary>
	/// Member order fixes the numbers Success 0, Warning 1 and Error 2; reordering changes them.
	/// </summary>
	[Serializable]
	public enum ResultStatus
	{
		Success,
		Warning,
		Error
	}

	public enum ProjectMemberAutoAssignModes
	{
		DistributeEvenly,
		FirstAccept,
		GroupSourcing,
		// 062's ServerProjectAutoAssignInfo name for DistributeEvenly.
		EvenAssignment = DistributeEvenly,
		// 120's LanguageAndRolesViewModel (the mode is not saved: each auto-assign info class gives its own).
		SelectedMembers = DistributeEvenly, FirstAcceptWins = FirstAccept, GroupSourceValue = GroupSourcing
	}

	public enum ExpectedFinalTranslationState
	{
		NoChange,
		Confirmed,
		Proofread,
		Pretranslated,
		CopyFromSourceVersion,
		Reviewer1Confirmed,
		// 022's DocumentAccessor.XTranslateRow (same states, other names)
		Committed = Confirmed,
		Reviewer1Committed = Reviewer1Confirmed,
		Proofreading = Proofread,
		PreTranslated = Pretranslated,
		AsCurrentlyTranslated = CopyFromSourceVersion,
		// 062's XTranslateRequest (a reviewer-1 confirmation travels as Signed plus a flag)
		Signed = Confirmed,
		SignedConfirmedReviewer1 = Reviewer1Confirmed,
		// 214's PreTranslateOptions/PreTranslateJobBase: the default (pre-translated rows keep their state; no confirmation
		// step names it) and AsIs (rows stay unconfirmed pre-translated even where the options confirm). Values of their own.
		Preedited = 6,
		AsIs = 7,
		// 120's SPPreTranslateForm (RentaZo.Project): the older names of its status radios.
		Nothing = NoChange,
		TechnicalNotFinalState = Pretranslated,
		ProofRead = Proofread,
		Confirmed1 = Reviewer1Confirmed
	}

	public enum StateToConfirmAndLock
	{
		None,
		ExactMatch,
		ExactMatchWithContext,
		ExactMatchWithIceSpiceContext,
		// 214's PreTranslateJobBase ("Full confirms matches at 100 or above, InContext only above 100") and 120's PreTranslateForm.
		Full = ExactMatch,
		InContext = ExactMatchWithContext,
		ExactMatchContext = ExactMatchWithContext,
		// 120's SPPreTranslateForm (RentaZo.Project): the older names of its confirm radios.
		Noting = None,
		Exact = ExactMatch,
		Context = ExactMatchWithContext,
		ExactWithIceSpice = ExactMatchWithIceSpiceContext
	}

	public enum PreTranslateAcceptance
	{
		ExactMatch,
		GoodMatch,
		AnyMatch,
		ExactMatchWithContext
	}

	/// <summary>
	/// Members line up by position with XTranslateSourceFilter, so a cast between the two maps each
	/// member to its same-named one.
	/// </summary>
	public enum PretranslateSourceFilter
	{
		ProofreadOnly,
		ProofreadOrConfirmed,
		AllTarget
	}

	public enum PreTranslateWithAGTFormality
	{
		Default,
		Formal,
		Informal
	}

	public enum XTranslateSourceFilter
	{
		ProofreadOnly,
		ProofreadOrConfirmed,
		AllTarget,
		// 214's XTransalteControllerBase: confirmed or proofread rows.
		ConfirmedOrAbove = ProofreadOrConfirmed
	}

	public enum AIQEProviders
	{
		None,
		Taus,
		ModelFront,
		QuavaFen
	}

	public enum XTranslateScenario
	{
		NewRevision,
		MidProjectUpdate,
		// 022's DocumentAccessor.XTranslateRow: the new-revision scenario, where the expected state is applied
		ActiveDocument = NewRevision
	}

	/// <summary>
	/// None (0) and NoFilter (1) are distinct values.
	/// </summary>
	public enum CommonRowFilters
	{
		None,
		NoFilter,
		NotConfirmedProofread,
		ConfirmedProofread,
		PreTranslated,
		Matchrate,
		Error,
		ChangeConflict,
		Repetition,
		NonRepetition,
		Locked,
		NotLocked,
		// The presets the newer filter forms and 120's telemetry name (RowFilterOptions.SetCommonType/GetCommonType).
		FilterResults,
		Type_AllWorkflowSegments,
		OnlyInvolved,
		AllRows = NoFilter,
		Confirmed = ConfirmedProofread,
		NotConfirmed = NotConfirmedProofread,
		Pretranslated = PreTranslated,
		Unlocked = NotLocked,
		HideRepetitions = NonRepetition
	}

	public enum LanguageCompareResult
	{
		ExactMatch,
		Major,
		Different,
		// The TM-rank providers (022's TranslationHitComparer, 120) answer Unknown for a TM not in the project.
		Unknown,
		// 183's FuzzyHitComparer ranks by these names: exact beats sub-language, which beats different.
		Perfect = ExactMatch,
		Reverse = Major,
		NoMatch = Different
	}

	public enum LanguageMode
	{
		None,
		Language,
		LanguagePair,
		// Names the resource handlers use: 074's SegmentationHandler (one language's rules), 082's FilterConfigResourceHandler.
		Single = Language,
		NotApplicable = None,
		// 183's handlers: MT settings (no languages), AutoCorrect lists and segmentation rules (one language each).
		Independent = None,
		SourceUnspecific = Language,
		Multiple = Language,
		// 147's BasicResourcePropertyForm: one language, or a source and a target.
		Monolingual = Language,
		Bilingual = LanguagePair,
		// 222's QA settings: one resource holds the settings of every language, so the resource itself has none.
		MultiLingual = None,
		// 177's IgnoreListResourceHandler: one ignore list a language (its infos are ResourceInfoWithLang).
		Multi = Language,
		// 214's ExportPathResourceHandler: its infos (ExportPathResourceInfo) carry no language.
		Target = None,
		// 016's CorpusSettingsResourceHandler: one resource holds the settings of every language.
		AllLanguages = None
	}

	public enum SourceOrTarget
	{
		Source,
		Target,
		// 022's translation grid: no column active. SourceColumn/TargetColumn are the grid's names
		// for the two columns (the enum is not saved by name).
		None,
		SourceColumn = Source,
		TargetColumn = Target
	}

	public enum SourceOrTargetOrExamples
	{
		Source,
		SourceExample,
		Target,
		TargetExample
	}

	/// <summary>
	/// None is last (2), so default(SourceOrTargetSide) is Source, not None.
	/// </summary>
	public enum SourceOrTargetSide
	{
		Source,
		Target,
		None,
		// 022's TranslationDocument: a find hit in the row's context id.
		Context
	}

	/// <summary>
	/// Likewise None is 4 here, so the default value is SourceSide.
	/// </summary>
	public enum SourceOrTargetOrExamplesSide
	{
		SourceSide,
		SourceExampleSide,
		TargetSide,
		TargetExampleSide,
		None
	}

	/// <summary>
	/// Stored as a byte with implicit, consecutive values. Distribution to WorkForward are 0 to 3,
	/// PMDocumentStatusChange to AutomatedActionFailed are 5 to 44, and PackageCreated is 76. The
	/// values 4 and 45 to 75 have no member. Inserting or reordering a member before
	/// AutomatedActionFailed shifts every later number, so new members need explicit values.
	/// </summary>
	public enum NotificationMessageTypes : byte
	{
		Distribution,
		UserAssignedTo,
		UserTakenFrom,
		WorkForward,
		PMDocumentStatusChange = 5,
		PMProjectStatusChange,
		WorkflowStatusChanged,
		DeadlineChanged,
		WorkReturn,
		CPContentModified,
		CPFailedAutoAssign,
		CPConnectionDeleted,
		CPSkippedUncompletedDocsFromReimport,
		CPDocumentsReimported,
		CPPollingFailed,
		BiddingDistribution,
		BiddingUserAssignedTo,
		BiddingUserTakenFrom,
		BiddingWon,
		BiddingLost,
		BiddingFailed,
		BiddingExpired,
		BiddingExpiredPM,
		BiddingCancelled,
		ChaotsourcingDistribution,
		ChaotsourcingUserAssignedTo,
		ChaotsourcingUserTakenFrom,
		ChaotsourcingUserDeliver,
		AllChaotsourcingUserDeliver,
		ChaotsourcingWorkReturn,
		ChaotsourcingWorkflowStatusChanged,
		SubVendorGroupDistribution,
		SVDeadlineChanged,
		SVGroupAssignedTo,
		SVGroupTakenFrom,
		DiscussionTopicChanged,
		CPContentSentBack,
		CPProgressReport,
		UpcomingDeadline,
		MissedDeadline,
		DistributionInPackageProject,
		UserAssignedToInPackageProject,
		PackageContentChanged,
		AutomatedActionFailed,
		PackageCreated = 76,
		AutomationStepFailed = 77,
		BidAssignedAsEditor = 78,
		BidAutoReject = 79,
		BidDismissed = 80,
		BidInformationChanged = 81,
		BidReceived = 82,
		BidRejected = 83,
		BidRevised = 84,
		BidWinningChanged = 85,
		BidWithdrawn = 86,
		DocumentChangedToAssignmentLevel = 87,
		DocumentChangedToWorkflowLevel = 88,
		DocumentIsDownloaded = 89,
		DocumentIsLocal = 90,
		DocumentReady = 91,
		DocumentRejected = 92,
		GeneralError = 93,
		PoolAssignmentAccepted = 94,
		PoolAssignmentCompleted = 95,
		PoolAssignmentDone = 96,
		PoolAssignmentOngoing = 97,
		PoolAssignmentRejected = 98,
		PoolAssignmentStopped = 99,
		ProjectDocumentIsPackedForDelivery = 100,
		ProjectPaused = 101,
		ProjectResumed = 102,
		PublicPoolAssignments = 103,
		RentazoOnlineStateChange = 104,
		RentazoOnlineStateChangeReminder = 105,
		SubVendorAcceptedNotification = 106,
		SubVendorRejectedNotification = 107,
		SubVendorRevokedNotification = 108,
		SubVendorStoppedNotification = 109,
		// The message types 062's NotificationSettings names.
		ProgressBarProject = 110,
		ProgressBarRow = 111,
		WorkflowManagement = 112,
		CommentMessages = 113,
		SegmentReplaces = 114,
		TranslationBatchFinished_Old = 115,
		DueDateChange = 116,
		IterationLimited = 117,
		LockWarning = 118,
		FileNotFound = 119,
		ExternalResource = 120,
		UpdateCheck = 121,
		FilesAdded = 122,
		BadSegmentWarning = 123,
		TaskList = 124,
		TMExpansion = 125,
		TBExpansion = 126,
		TMTransfer = 127,
		TMMergeRename = 128,
		TMTransferAccepted = 129,
		TMExpansionStarted = 130,
		TMExpansionFinished = 131,
		TMTransferAllAccepted = 132,
		TMTransferRejected = 133,
		TMWasTransferredFinished = 134,
		TMCannotExpandDueToInsufficientLicense = 135,
		TMDocumentStateChanged = 136,
		TBTransferAll = 137,
		TBTransferOne = 138,
		TBTransferFinished = 139,
		AlignTMStarted = 140,
		AlignTMFinished = 141,
		TBTransferAccepted = 142,
		TBTransferAllAccepted = 143,
		TBTransferRejected = 144,
		TBTransferError = 145,
		TMTransferError = 146,
		TBImportFinished = 147,
		TMImportFinished = 148,
		TranslationBatch = 149,
		IsoRelationChanged = 150,
		// The names 120's content source settings page uses for the content connection messages; its
		// ServerProcessingFailed box reads "Notify participants when existing content changes" (reimported documents).
		ContentConnectionChanged = CPContentModified,
		UnsuccessfulAutoAssign = CPFailedAutoAssign,
		ServerPollFails = CPPollingFailed,
		ReimportSkipped = CPSkippedUncompletedDocsFromReimport,
		ContentConnectionDeleted = CPConnectionDeleted,
		ServerProcessingFailed = CPDocumentsReimported,
		// The message types 120's project communication settings page groups that no member above stands for
		// (its other names point at the members above). New numbers, after the last one in use.
		DocumentDeleted = 151,
		CommentToAssignmentAdded = 152,
		CommentInTaskCommentListDeleted = 153,
		NewMessageReceived = 154,
		DocumentAssignmentChanged = 155,
		TargetConditionsNotification = 156,
		BiddingAssignmentClarificationRequested = 157,
		BiddingAssignmentClarified = 158,
		BiddingAssignmentOffered = 159,
		BiddingAssignmentDeclined = 160,
		BiddingAssignmentAccepted = 161,
		BiddingAssignmentReverted = 162,
		BiddingAssignmentReturnedToVendorCM = 163,
		ChaoticContentAssignmentContinued = 164,
		ChaoticContentAssignmentPauaseDnied = 165,
		ChaoticContentAssignmentPauaseGranted = 166,
		ChaoticContentAssignmentPaused = 167,
		ChaoticContentAssignmentPauseRequested = 168,
		SubVendorBiddingAssignmentOffered = 169,
		ProjectTemplateDeletedBySource = 170,
		ApprovalSettingsChanged = 171,
		ScheduleChanged = 172,
		ComMessageReceived = 173,
		MemberLoggedIn = 174,
		AssetSharingSourceProjectLocked = 175,
		AssetSharingSourceProjectUnlocked = 176,
		DocumentEdited = 177,
		// The message types 120's project template notification settings page lists that no member above stands for. New numbers.
		UserCommunicatedWithYou = 178,
		CommunicationOnProjectStarted = 179,
		ServerTaskDeclined = 180,
		ServerTaskMarkedOpenForDelivery = 181,
		ServerTaskMarkedToDo = 182,
		ServerTaskMarkedOpenForReview = 183,
		ServerTaskSubmittedForDelivery = 184,
		ServerTaskNotificationFailed = 185,
		ServerReminderAboutTaskNotificationFailed = 186,
		PackageRevoked = 187,
		PackageRevokedAfterMissingUpload = 188,
		ReviewerNotRentazoUser = 189,
		BiddingProjectFinished = 190,
		BiddingProjectDeadlineExtended = 191,
		BiddingAgencyEmailSent = 192,
		BiddingReviewerModified = 193,
		BiddingWorkflowModified = 194,
		ChaotosourcePackageAwarded = 195,
		ChaotosourceProjectFinished = 196,
		ChaotosourceProjectCanceled = 197,
		ChaotosourceProjectDeadlineExtended = 198,
		ChaotosourceAgencyEmailSent = 199,
		ChaotosourceWorkflowModified = 200,
		SubvendorBided = 201,
		SubvendorPackageAwarded = 202,
		SubvendorProjectFinished = 203,
		UploadPackageManually = 204
	}

	public interface IIdentifiable
	{
		Guid Guid
		{
			get;
		}
	}

	public interface IIdentifiableWithDescription : IIdentifiable
	{
		string GetShortDescription();
	}

	public interface INGTMCustomConfig
	{
		bool SimplifiedSpectreProcessing
		{
			get;
		}

		string NGTMIndexBehaviour
		{
			get;
		}
	}

	public interface IProjectInfo
	{
		string Name
		{
			get;
		}

		string SourceLangCode
		{
			get;
		}

		string ClientID
		{
			get;
			set;
		}

		string ProjectID
		{
			get;
			set;
		}

		string Domain
		{
			get;
			set;
		}

		string Subject
		{
			get;
			set;
		}

		bool IsPackageProject
		{
			get;
		}

		bool StrictSubLangMatchingTM
		{
			get;
		}

		bool StrictSubLangMatchingLiveDocs
		{
			get;
		}
	}

	/// <summary>
	/// Adds a Guid identity alongside the string ProjectID of IProjectInfo.
	/// </summary>
	public interface ProjectInfoWithInternalID : IProjectInfo
	{
		Guid ProjectGuid { get; }
	}

	public interface IDirectoryBased
	{
		string Directory
		{
			get;
		}
	}

	public interface ISupportLanguageCode
	{
		string LanguageCode
		{
			get;
		}
	}

	public interface ISupportSourceTargetLanguageCode
	{
		string SourceLanguageCode
		{
			get;
		}

		string TargetLanguageCode
		{
			get;
		}
	}

	public interface ISupportName
	{
		string Name
		{
			get;
		}
	}

	public interface ISelectableCategoryTabPage
	{
		void BeforeSelected();

		void AfterSelected();

		void OnUnselected();
	}

	public enum RentaZoXmlITagType
	{
		Open,
		Close,
		OpenClose,
		// 177's SegmentExpandedFormatConverter
		Opening = Open,
		Closing = Close,
		Standalone = OpenClose,
		// 147's preview file helper
		StartTag = Open,
		EndTag = Close,
		StartMonoTag = OpenClose
	}

	public enum RentaZoXmlReaderStates
	{
		sbase,
		sscript,
		scomment,
		scdata,
		stag,
		sdtd,
		sentity,
		sconditionalcomment,
		// 177's SegmentExpandedFormatConverter: the reader stands on a tag.
		ParagraphStarted = stag,
		// 147's preview file helper: the reader stands on text, a tag, a comment.
		Text = sbase,
		Tag = stag,
		Comment = scomment
	}
}

namespace RentaZo.Common.Application
{
	public enum XliffExportCompressOptions
	{
		ExportIndividually,
		CompressInSingleFile
	}
}

namespace RentaZo.Common.AsyncWorkUnit
{
	/// <summary>
	/// A mutable static field with no initializer, so it is null until some caller assigns it.
	/// </summary>
	public static class AsyncJobStoragePath
	{
		public static string StoragePath;
	}

	public interface IWorkUnitPersistentStorageService
	{
		IEnumerable<PersistentWorkUnitInfo> GetNextQueuedWorkUnits(int topN);

		void StoreNewWorkUnit(PersistentWorkUnitInfo wuinfo);

		IEnumerable<PersistentWorkUnitInfo> ListAndFilterWorkUnits(IListWorkUnitsFilter filter);

		void UpdateWorkUnit(PersistentWorkUnitInfo wuinfo);

		IEnumerable<PersistentWorkUnitInfo> ListAndDeleteFinishedWorkUnits(DateTime? finishedBefore);

		PersistentWorkUnitInfo DeleteWorkUnit(Guid id);

		PersistentWorkUnitInfo GetWorkUnit(Guid id);
	}

	/// <summary>
	/// Separates a run that changed nothing from one that changed data and one that could not run
	/// at all.
	/// </summary>
	public enum ProcessResult
	{
		ExecutedNoChange,
		ExecutedChanged,
		CannotExecute
	}

	public interface IWorkUnitExecutor
	{
		bool PrepareForProcessing();

		ProcessResult ProcessWorkUnit(object state);
	}

	public interface IWorkUnitJob : Job.IJob, Job.IJobInfoProvider, IDisposable
	{
		string JobTypeId
		{
			get;
		}

		bool LogExceptionToJobInfo
		{
			get;
			set;
		}
	}

	public interface IWorkerThreadsForAsyncJobs
	{
		void SetCallback(Action callback);

		void SetNumberOfThreads(int numberOfWorkerThreads);

		void BeginStopAllThreads();

		void WaitForWorkerThreadsStop(CancellationToken cancelGracefulWaiting);
	}

	public static class WorkUnitTypes
	{
		public const string AsiaOnlineMT = "AsiaOnlineMT";

		public const string AutomatedAction = "AutomatedAction";

		public const string ServerJob = "ServerJob";

		/// <summary>
		/// The id text is "CPAutomation", not the member name; anything matching on the id must use
		/// that text.
		/// </summary>
		public const string CustomerPortalAutomation = "CPAutomation";
	}

	public interface IWorkUnitModelConverter
	{
		object ToModel(object dto);
	}

	public interface IWorkUnitDtoConverter
	{
		object ToDto(object model);
	}

	public interface IListWorkUnitsFilter
	{
		bool IsMatch(PersistentWorkUnitInfo wuinfo);

		bool IsMatch(PersistentWorkUnitMeta wuinfo);
	}

	/// <summary>
	/// Decides whether workUnitToRun may start, given the list of work units already live.
	/// </summary>
	public interface IWorkUnitSelectionPolicy
	{
		bool WorkUnitCanRun(PersistentWorkUnitInfo workUnitToRun, List<PersistentWorkUnitInfo> liveWorkUnits);
	}
}

namespace RentaZo.Common.DocumentUpdate
{
	public static class RowUpdateConstants
	{
		public const string TableRtfTagFormatWarning = "#MQ-TwoColRtf-TagFormatWarning";

		public const string TableDocxTagFormatWarning = "#MQ-TableDocx-TagFormatWarning";

		public const string TableDocxPhoneticGuideWarning = "#MQ-TableDocx-PhoneticGuideWarning";

		public const string TableDocxSourcePhoneticGuideWarning = "#MQ-TableDocx-SourcePhoneticGuideWarning";
	}
}

namespace RentaZo.Common.Framework.Modules
{
	public interface IUnsignedPluginsApprove
	{
		IEnumerable<string> GetAllowedUnsignedPlugins(string[] namesOfUnsignedPlugins);
	}
}

namespace RentaZo.Common.FreeTextSearchLogic.Parse
{
	public enum ParsePhase
	{
		Property,
		Operator,
		Arguments,
		Qualifiers,
		Completed,
		Fail,
		ArgumentTest
	}

	public enum ParseUnitType
	{
		LogicalOperator,
		FilterExpression,
		LeftParenthesis,
		RightParenthesis
	}

	public enum SuggestionProviderModes
	{
		None,
		Append,
		Overwrite
	}

	[Flags]
	public enum KeywordContext
	{
		/// <summary>
		/// Despite [Flags], None is bit 1, not 0. It combines with the other flags like any of
		/// them, and the value 0 has no name.
		/// </summary>
		None = 1,
		SearchBox = 2,
		EditGrid = 4,
		// 160's UserManagementSearchConfigurator: a keyword offered in every context.
		All = None | SearchBox | EditGrid,
		// The newer name of All (120's ProjectSearchConfigurator and StorageViewerSearchConfigurator).
		Anywhere = All,
		// 120's StorageViewerSearchConfigurator: words offered for autocompletion in every context (Scope.AddKeywords takes them like any other).
		Anywhere_Autocompletion = All
	}

	/// <summary>
	/// These are const, so their values are copied into callers at compile time. The same holds for
	/// the other const classes here, and changing one needs dependent assemblies rebuilt.
	/// </summary>
	public static class EditGridCellTypes
	{
		public const ushort Text = 100;

		public const ushort Combo = 200;

		public const ushort Date = 300;

		public const ushort Number = 400;
	}

	public interface IAnalysisCoordinatorBase
	{
		Scope GlobalScope { get; }

		ILexicalAnalyzer LexicalAnalyzer { get; }

		void Init(ICustomConfigurator config, Glossary glossary);
	}

	public interface IParser
	{
		Scope RootScope { get; set; }

		List<ParseUnit> ScanCriteria(System.Linq.Expressions.ParameterExpression paramExpression, List<Word> words);
	}

	public interface IAnalysisCoordinator<T> : IAnalysisCoordinatorBase
	{
		FreeTextSearchParseResult<T> GetParseResult(FreeTextSearchParams searchParams);
	}

	public interface ICustomConfigurator
	{
		bool EFCoreBasedSearch { get; }

		string ResourcePrefix { get; }

		IParser Parser { get; }

		IAnalysisCoordinatorBase AnalysisCoordinator { get; }

		string ShortDatePattern { get; }

		string GetLocalizedText(string key, System.Globalization.CultureInfo cultureInfo);

		void BuildRepo(ElementRepository repo);

		void ConfigureScopes(Scope scope, ElementRepository repo);
	}

	public interface ILexicalAnalyzer
	{
		List<Word> Analyze(string strExpr);
	}

	public interface ISyntaxAnalyzer
	{
		Language.ExpressionBuilder ConstructSyntaxTree(System.Linq.Expressions.ParameterExpression parameterExpression, List<Word> words);
	}
}

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
	// RentaZo.Common.Word (the older segment model) would hide the query's Word of the using above.
	using Word = RentaZo.Common.FreeTextSearchLogic.Parse.Word;
	public interface IParse
	{
		bool Parse(ref int pos, List<Word> words, Scope scope, ParseState parseState);
	}

	/// <summary>
	/// Levels rise numerically: None 0, OnlySubTree 10, Full 20.
	/// </summary>
	public static class LINQProviderSupport
	{
		public const byte None = 0;

		public const byte OnlySubTree = 10;

		public const byte Full = 20;
	}

	public static class LangElementIds
	{
		public const string AND = "And";

		public const string OR = "Or";

		public const string NOT = "Not";

		public const string YES = "Yes";

		public const string NO = "No";

		public const string NEXT_WEEK = "Nextweek";

		public const string LAST_WEEK = "Lastweek";

		public const string TODAY = "Today";

		public const string NEXT_MONTH = "Nextmonth";

		public const string LAST_MONTH = "Lastmonth";

		public const string YESTERDAY = "Yesterday";

		public const string TOMORROW = "Tomorrow";

		public const string WEEK = "Week";

		public const string MONTH = "Month";

		public const string YEAR = "Year";

		public const string DAY = "Day";

		public const string CONTAINS = "Contains";

		public const string BEGINS_WITH = "BeginsWith";

		public const string ENDS_WITH = "EndsWith";

		public const string NOT_CONTAINS = "NotContains";

		public const string MATCH = "Match";

		public const string BETWEEN = "Between";

		public const string BEFORE = "Before";

		public const string AFTER = "After";

		public const string DAY_EQUALS = "Dayequals";

		public const string ONDAY = "OnDay";

		public const string WITHIN = "Within";

		public const string ONE_OF = "OneOf";

		public const string EQUALS = "Equals";

		public const string NOT_EQUALS = "NotEquals";

		public const string GREATER_THAN = ">";

		public const string LESS_THAN = "<";

		/// <summary>
		/// NOT_GREATER_THAN is the "&lt;=" symbol and NOT_LESS_THAN is "&gt;=": each negated
		/// comparison maps to the equivalent inclusive operator.
		/// </summary>
		public const string NOT_GREATER_THAN = "<=";

		public const string NOT_LESS_THAN = ">=";

		public const string TYPE_STRING = "string";

		public const string TYPE_NUMBER = "number";

		public const string TYPE_DATE = "date";

		public const string TYPE_OBJECT = "object";
	}
}

namespace RentaZo.Common.Interfaces
{
	/// <summary>
	/// Success is 0, so an unset InitResult reads as success.
	/// </summary>
	public enum InitResult
	{
		Success,
		WordApiError,
		WordNoDictionary,
		HunspellNoDictionary,
		HunspellSomeDictionariesFailed,
		HunspellAllDictionariesFailed,
		// The names 022's SpellingForm tests the spellers' results against.
		InitSuccessful = Success,
		WordEngineNotFound = WordApiError,
		NoDictionary = WordNoDictionary,
		HunspellNoDictionariesLoaded = HunspellNoDictionary,
		HunspellSomeDictionariesNotLoaded = HunspellSomeDictionariesFailed,
		HunspellEngineNotFound = HunspellAllDictionariesFailed
	}

	public interface ISpeller
	{
		InitResult Initialize(string lang);

		bool CheckNextWord(string word);

		/// <summary>
		/// GetSuggestions takes no word, so its result can only come from state the speller keeps
		/// from earlier calls such as CheckNextWord.
		/// </summary>
		List<string> GetSuggestions();

		void UnInitialize(bool disposing);
	}

	public interface ILightResourceCompatibilityHandler : IDataWithTimestamp
	{
		IDataWithTimestamp GetCompatibleFormat(RentaZoVersion targetVersion);

		bool ValidateSave(RentaZoVersion targetVersion, RentaZoVersion editedVersion, IDataWithTimestamp originalData);
	}

	public interface ISupportChangeSet : IDataWithTimestamp
	{
		object ChangeSet { get; }

		bool DataIsOnServerSide { get; set; }
	}
}
