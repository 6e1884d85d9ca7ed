using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Each member's numeric value follows its declaration order, so new actions go at the end;
	/// inserting or reordering here shifts the value of every later member.
	/// </summary>
	public enum AutomatedActionTypes
	{
		/// <summary>
		/// Being first, this is value 0 and therefore what an unassigned or default action type
		/// holds.
		/// </summary>
		Unknown,

		//Post-import project creation / check-in actions
		CreateAnalysisReport,

		//Post-check-out actions
		PreTranslate,

		//Common actions
		LockSegments,

		//Post-check-in actions
		CreateSnapshot,

		//Post-first-accept actions
		CopySourceToTargetWhereEmpty,
		RunPostTranslationAnalysis,

		//Post-checkout actions
		XTranslate,

		//Post-check-in actions
		MQXLIFFExport,
		TwoColumnRTFExport,

		//Testing
		Export,

		/// <summary>
		/// Post-check-in
		/// </summary>
		ConfirmAndUpdate,

		/// <summary>
		/// Needed for flushing TM memory before Delivering. Post-check-in.
		/// </summary>
		DeleteWorkingTMs,

		/// <summary>
		/// Post-check-in.
		/// </summary>
		CreateProgressReport,

		/// <summary>
		/// Post-project-creation.
		/// </summary>
		AutoAssignUsersToDocuments,

		/// <summary>
		/// Post-project-creation.
		/// </summary>
		LaunchProject,

		/// <summary>
		/// Post-checkout.
		/// </summary>
		ReturnToSource,

		/// <summary>
		/// Post-check-in.
		/// </summary>
		PutUpForFirstAccept,

		/// <summary>
		/// Post-first-accept actions.
		/// </summary>
		CalculateEditDistance,

		/// <summary>
		/// Post-language-close actions.
		/// </summary>
		CalculateReviewerEditDistance,

		/// <summary>
		/// Post-check-in actions.
		/// </summary>
		SendToAO,

		/// <summary>
		/// Post-check-in actions.
		/// </summary>
		ChangeWorkflowStatus,

		/// <summary>
		/// Post-check-in actions.
		/// </summary>
		ExecuteCustomCode,

		/// <summary>
		/// This is a Server exports. Pre-import and post-export actions.
		/// </summary>
		ServerSourceDocumentExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerTargetDocumentExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerMQXLIFFExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerTwoColumnRTFExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerTMExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerTBExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerLiveDocsExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerLTExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerQAReportExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerLQAStatisticsExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerLQAErrorListExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerExportChangeTrackedReport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerCreateReviewerChangeReport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerExportContentToCG,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerExportDeliveredCustomerPortalFiles,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerDeliverToCustomerPortal,

		/// <summary>
		/// Pre-translate using numbers only
		/// </summary>
		PopulateNumberOnlySegments,

		/// <summary>
		/// Post-check-in.
		/// </summary>
		TableDocxExport,

		/// <summary>
		/// This is a Server export. Post-Export actions.
		/// </summary>
		ServerTableDocxExport,

		/// <summary>
		/// Post-checkout actions
		/// </summary>
		PreTranslateWithAI,

		/// <summary>
		/// Post-import project creation / check-in actions
		/// </summary>
		CreateAnalysisReportWithMT,
		// 120's ProjectTemplateAutomatedActionEditorControl compares with these; no action info of this version has them.
		NextActionCondition,
		RunTemplateActionsHere,
		RunTemplateActionForTrigger
	}

	public enum TMContextType
	{
		/// <summary>
		/// Explicitly 0 so that a default-initialised context kind reads as Undefined rather than
		/// as one of the real kinds.
		/// </summary>
		Undefined = 0,
		NoContext,
		SimpleContext,
		DoubleContext,
		// 136's TMPropertiesControl (radio buttons None, Simple, IceSpice; Default when none is set).
		None = NoContext,
		Simple = SimpleContext,
		IceSpice = DoubleContext,
		Default = Undefined
	}

	/// <summary>
	/// BeforeImport is value 0, so an unset trigger reads as BeforeImport.
	/// </summary>
	public enum CustomCodeExecutionTriggers
	{
		BeforeImport,
		AfterExport
	}

	/// <remarks>
	/// <b>Note:</b> If you change this code, make sure that the corresponding change is done
	/// in the server-side ProjectUtils!
	/// </remarks>
	public enum AutomatedActionTriggers
	{
		/// <summary>
		/// This is value 0, the default for an unset trigger; as with the other enums, values
		/// follow declaration order, so triggers are appended rather than inserted.
		/// </summary>
		Unknown,

		//These triggers are checked as part of project and document processing

		ProjectCreation,

		BeforeDocumentImport,
		BeforeDocumentReimport,

		AfterDocumentImport,
		AfterDocumentReimport,

		ProjectWrapUp,

		FirstAcceptSucceeded,
		FirstAcceptFailed,

		ProjectLaunched,
		WorkStartedOnDocument,

		AOTranslationReceived,
		AOTranslationFailed,

		DocumentTRDelivered,
		DocumentR1Delivered,
		DocumentR2Delivered,

		DocumentCompleted,
		DocumentRemoved,

		AllDocumentsTRDelivered,
		AllDocumentsR1Delivered,
		AllDocumentsR2Delivered,

		AllDocumentsCompleted,

		AllDocumentsForLanguageCompleted,

		UserDeliveredAllDocuments,

		CompletedDocumentRemoved,

		/// <summary>
		/// Only applicable to charged work groups.
		/// </summary>
		DocumentCompletedInAllLangs,

		/// <summary>
		/// This one is only triggered by the Translator. Accepts too.
		/// </summary>
		UserDeliveredAllDocumentsAsTranslator,

		/// <summary>
		/// The language close trigger.
		/// </summary>
		UserDeliveredAllDocumentsAsTranslatorForLanguage,

		/// <summary>
		/// Important note here: this trigger is NOT part of any "official" order of execution. If a bilingual file is updated
		/// and this trigger is identified then it runs at the end of the default actions list and this trigger happens after all the others are done.
		/// </summary>
		AfterBilingualUpdate,

		/// <summary>
		/// CP Project Delivered
		/// </summary>
		CPProjectDelivered
	}

	/// <summary>
	/// Reviewer1VsTranslator is value 0 and is what an unset comparison reads as.
	/// </summary>
	public enum ChangeTrackedReportComparedVersions
	{
		Reviewer1VsTranslator,
		Reviewer2VsTranslator,
		Reviewer2VsReviewer1,
		// The comparison 120's project reports page starts its change-tracking report settings with (no reviewer
		// choice made yet: the settings form checks none of its buttons for it). New number, after the last.
		SourceWithProjectHistory = 3
	}

	/// <summary>
	/// The first member is value 0 and is what an unset grouping reads as.
	/// </summary>
	public enum ChangeTrackedReportDocumentGrouping
	{
		SeparateFilesPerRewiver,
		SeparateFilesPerTranslator,
		OneFilePerLanguage,
		OneFileForAll,
		// The grouping 120's project reports page starts its change-tracking report settings with (the settings
		// form checks none of its buttons for it). New number, after the last.
		NoGrouping = 4
	}

	/// <summary>
	/// Both is a separate member, not a combination of Local and Online, since this enum is not
	/// marked as flags.
	/// </summary>
	public enum ProjectTemplateViewModes
	{
		Local,
		Online,
		Both,
		// 120's project overview: a template shown whole (None) or as its translators see it; neither leaves out the
		// actions of local or of online projects.
		None,
		ForTranslators,
		// 120's server project overview shows its parent template as the autopilot page does (SaveAsStaticHTMLForAutopilot):
		// the online view.
		Autopilot = Online,
		// 120's AutomatedActionConfigurationFactory: the project management options view; no caller of this version opens it.
		PMOptions = 5
	}

	/// <summary>
	/// Placeholder kinds have no explicit values, so their numbers depend on position; appending
	/// keeps existing numbers stable.
	/// </summary>
	public enum ProjectTemplatePlaceholderType
	{
		Client,
		Project,
		Domain,
		Subject,
		Template,

		Year, //(4 characters)
		TwoDigitYear, //(2-digit year)
		Month, //(number)
		Day, //(number)
		Time, //(HHmm)
		Hour, //(HH)
		Minute, //(mm)

		SrcLangIso2,
		SrcLangIso3,
		TrgLangIso2,
		TrgLangIso3,
		TrgLangListIso2,
		TrgLangListIso3,
		ProjectName,
		ProjectGuid,
		DocumentGuid,
		DocTrgLangIso2,
		DocTrgLangIso3,
		DocsTrgLangListIso2, //document target language list
		DocsTrgLangListIso3, //document target language list
		TMTrgLangIso2,
		TMTrgLangIso3,
		TBLangListIso2,
		TBLangListIso3,
		MuseTrgLangIso2,
		MuseTrgLangIso3,
		InputFilePath,
		OutputFilePath,
		AssignedTo,
		Deadline,
		FinalDeadline,
		WorkflowStatus,
		User,
		RelativePath,
		OrigFileNameExt,
		OrigFileName,
		OrigFileExt,
		MajorVersion,
		MinorVersion,
		Translator,
		/// <summary>
		/// Two members declared on one line still take consecutive values, Reviewer1 before
		/// Reviewer2.
		/// </summary>
		Reviewer1, Reviewer2,
		TMName,
		TBName,
		LiveDocsName,
		CGConnectionName,
		CGProjectId,
		CGProjectName,
		// The placeholders (written "{name}") of 120's custom code command lines, import/export custom actions and
		// project overview.
		ProjectDeadline, ProjectOwnerUserName, ClientUserName, ProjectClient, ProjectTranslationDocumentGuid,
		CustomCodeExecutionInputPath, CustomCodeExecutionOutputPath, TargetDocumentDeadline, TargetLanguage2LetterCode,
		TargetLanguage3LetterCode, DataInput, DataOutput, ProjectNameInBrackets, ClientID, ProjectID, NameOfProjectTemplate,
		// The placeholders 120's edit distance report dialog offers for its export path rule that no member above stands
		// for (appended: the numbers above stay).
		SourceLanguage, DocumentFolders, DocumentFolder, DocumentFilename, DirectProjectSourceLanguage, SubProjectName,
		RentaZoStatisticsFilenamePart, UnknownName, TargetLanguage, DirectProjectTargetLanguage, UnknownFileNameRelativeToDocFolder,
		FileNameRelativeToTheBatchTaskFolder,
		// The placeholders 120's term base naming rule (ProjectTemplateTBEditorControl) offers that no member above stands for.
		SourceLanguageLcid, TargetLanguageLcid, TargetLanguageListLcid, LanguageCounter, DateAsYYMMDD, DateAsMMDDYY, DateAsDDMMYY,
		// The placeholders 120's TM naming rules (ProjectTemplateTMHandler) offer that no member above stands for.
		CurrentDate, CurrentDateAndTime, DateDeadline, TimeDeadline, TargetLanguageIcuCode, TargetLanguageIetfCode, TargetLangaugeTag,
		// The placeholders 120's muse and LiveDocs naming rules and custom code test (ProjectTemplateMuseEditorControl,
		// ProjectTemplateLiveDocEditorControl, RunCustomCodeTestController) offer that no member above stands for.
		TimeZone, ProjectCreator, ProjectDescription, NumberInBatch, NumberOfFilesInBatch, TrgLangList, CurrentWindowsUsername,
		CurrentDateTimeUTC, WorkflowStepName, WorkflowStepUrl,
		// The placeholders 120's automated action settings dialogs offer that no member above stands for (by the dialog that lists it first).
		// AutomatedMQXLIFFExportSettingsForm:
		SourceLanguageCode, SourceLanguageCode_RFC3066, SourceLanguageCode_RentaZo6, DocumentPath,
		DocumentPathWithoutFileName, DocumentName, DocumentExtension, TargetLanguageCode, CreationDate_Year,
		CreationDate_Year_2Digit, CreationDate_Month, CreationDate_Month_2Digit, CreationDate_Day, CreationDate_Day_2Digit,
		TargetLanguageCode_RFC3066, TargetLanguageCode_RentaZo6,
		// AutomatedServerExportChangeTrackDocumentSettingsForm:
		SourceLanguageAbbreviation, ProjectLastSegmentReviewer, ProjectLastSegmentSecondReviewer,
		ProjectLastSegmentTranslator, TargetLanguageAbbreviation, TargetLanguageName, TargetLanguageNameInTargetLanguage,
		// AutomatedServerExportSettingsForm:
		DocumentBaseName, Workflow, DocumentTargetExtension, PackageNameBasedOnTheDeliveryMethod,
		TimeSecondsSincePosixEpoch, CurrentSecond, NumberofPackages, FinishDate, PackageID, PackageName, PackageStartDate,
		// AutomatedServerCreateReviewerChangeReportSettingsForm:
		TargetLanguages, FirstTargetLanguage2, FirstTargetLanguage3, FirstTargetLanguage2TaskTarget,
		FirstTargetLanguage3TaskTarget, UserNameWithoutDomain, FullName, FirstName, LastName,
		// AutomatedServerLQAErrorListExportSettingsForm:
		TranslationDocumentSourcePath, TranslationDocumentTargetPath, TranslationDocumentSourceXlfPath,
		TranslationDocumentTargetXlfPath, DocInProjectName, DocInProjectNameWithoutExtension, SourceLanguageLocaleName,
		TargetLanguageLocaleName, ProjectTimeStamp, ProjectDateStamp, TimeStamp, DateStamp, AutoCalculatedNumber,
		AutoCalculatedDoubleDigitNumber, SymbolNumber, SymbolDoubleDigitNumber, SymbolPercentage, SymbolUnderscore,
		WordCountSource, WordCountTranslated, WordCountRepetition,
		// AutomatedServerLQAStatisticsExportSettingsForm:
		ProjectNaming, TargetLanguagesWithShortName, ProjectDirectory, ProjectExportDirectory,
		ProjectExportDirectoryNetworkStyle, ProjectExportDirectoryWindowsStyle, CreationDate, CreationTime,
		// AutomatedServerQAReportExportSettingsForm:
		SourceLanguageName, SourceLanguageShortcut, SourceLanguageShortCode, SourceLanguageVeryShortCode,
		TargetLanguageShortcut, TargetLanguageShortCode, TargetLanguageVeryShortCode,
		// AutomatedServerTBExportSettingsForm:
		Account, SubAccount, VendorName, Department,
		// AutomatedServerTMExportSettingsForm:
		StartDateInUTC, DueDateInUTC, DueTimeInUTC, DueDateTimeUtc, DueDateTimeLocal, MonthMMM, DayD,
		// AutomatedTableDocxExportSettingsForm:
		SourceDocumentName, SourceDocumentNameWithoutExtension, SourceDocumentExtensionWithoutDot,
		SourceDocumentParentDirectory, TargetLanguageFolderInSourcePath, TargetLanguageRegionFolderInSourcePath,
		SourceLanguageRegionCode, TargetLanguageRegionCode, TargetLanguageCodeFromFilePath,
		TargetLanguageRegionCodeFromFilePath, ProjectCreationYear, ProjectCreationMonth, ProjectCreationDay, RoleFullName,
		RoleId, UserCode,
		// AutomatedTwoColumnRTFExportSettingsForm:
		MultipleDocumentDirectoryPath, MultipleDocumentDirectoryFullPath, MultipleDocumentDirectoryName,
		MultipleDocumentDirectoryRelativePath, ServerDocumentDirectoryPath, ServerDocumentDirectoryFullPath,
		DocumentFilePath, DocumentFullPath, SingleDocumentDirectoryName, SingleDocumentDirectoryRelativePath,
		DocumentSubDir, DocumentListUserName, SourceLanguageCulture, TargetLanguageCulture,
		TargetLanguageCultureSeparatedWithDash, TargetLanguageNameInEnglish, TargetLanguageNameInNativeLanguage,
		MultipleDocumentListNamingOption, MultipleDocumentListMetadata, MultipleDocumentListCounter,
		// ServerAnalysisReportSettingsForm:
		UserId, DateUtcTodayDayMonthYear, DateUtcYear, DateUtcMonth, TargetLangsList, TargetLangsListWithSpaces, DateUtcDay,
		DateUtcHour, TimeUtcMinute, TimeUtcSecond, DateLocalYear, DateLocalMonth, CurrentTargetLang,
		CurrentTargetLangWithSpaces,
		// ServerPostTransAnalysisReportSettingsForm:
		Running, MachineIPAddress, MachineName, TranslatorUsername, DocumentServerId,
		// MidProjectExecuteCustomCodeSettingsForm:
		CustomCodeOriginalArgument, MqXliffDocumentDirectory, TranslationProviderServerUrl
	}

	/// <summary>
	/// Members are distinct bits, so one value can carry several meta fields at once, e.g. Project
	/// | Domain is 5.
	/// </summary>
	[Flags()]
	public enum TemplateResourceMetaMatchType
	{
		/// <summary>
		/// Zero carries no bits, so it cannot be tested with HasFlag; compare against None
		/// directly.
		/// </summary>
		None = 0,
		/// <summary>
		/// Any new field needs the next unused power of two, 16, so that no combination collides
		/// with an existing single value.
		/// </summary>
		Project = 1, Client = 2, Domain = 4, Subject = 8
	}
}
