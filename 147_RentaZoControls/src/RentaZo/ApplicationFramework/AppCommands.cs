/*
 * Defines the string IDs that name the application's commands, grouped by region: editing, track
 * changes, aligner, checks, term extraction, find and replace, project window, toolbox and online
 * project management. Each value is the key used to find a command binding; ControllerBase indexes
 * its sender's CommandBindingTable with exactly these strings. Most values repeat their field name
 * letter for letter. The exceptions are the two layout IDs, which join a type path and a layout
 * name with a comma, and the HeyRentaZo sub-commands, which use a dotted prefix. The telemetry
 * list at the end copies field values during static initialization, so it depends on the fields
 * being declared above it.
 */
using System.Collections.Generic;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// This static class contains the command IDs for the application
	/// </summary>
	public static class AppCommands
	{
		#region Menus

		/// <summary>
		/// The fields are public static but not const or readonly. Any code may assign a new value,
		/// and later binding lookups will use it. Because they are not constants, they cannot be
		/// used as switch case labels or attribute arguments; callers must compare them at run time
		/// with ordinary string equality, which is ordinal and case-sensitive.
		/// </summary>
		public static string Cut = "Cut";
		public static string Copy = "Copy";
		public static string Paste = "Paste";
		public static string Bold = "Bold";
		public static string Italic = "Italic";
		public static string Underline = "Underline";
		public static string Superscript = "Superscript";
		public static string Subscript = "Subscript";
		public static string InsertSymbol = "InsertSymbol";
		public static string ToggleCase = "ToggleCase";
		public static string InsertSpecialChar = "InsertSpecialChar";
		public static string CustomizeSymbolShortcuts  = "CustomizeSymbolShortcuts";

		#endregion

		#region Editor

		/// <summary>
		/// This region is nested inside the Menus region, whose closing marker comes after
		/// CustomizeRibbon. Regions only affect folding in the editor and have no effect on the
		/// compiled fields.
		/// </summary>
		public static string Undo = "Undo";
		public static string Redo = "Redo";
		/// <summary>
		/// The Hit commands form a family of IDs that share the "Hit" text. Each is still a
		/// separate key, so a binding registered under one is never found under another.
		/// </summary>
		public static string InsertCurrentHit = "InsertCurrentHit";
		public static string InsertAssembledHit = "InsertAssembledHit";
		public static string ChangeCurrentHit = "ChangeCurrentHit";
		public static string HitInsertTargetIntoTranslation = "HitInsertTargetIntoTranslation";
		public static string HitConcordance = "HitConcordance";
		public static string HitOpenInCorpusDocument = "HitOpenInCorpusDocument";
		
		/// <summary>
		/// Confirm, ConfirmAndOverwrite and ConfirmWithoutUpdate are three distinct keys. The
		/// prefixed forms further down (REWConfirm, FRLConfirm and their WithoutUpdate variants)
		/// are separate strings again, so code that handles "Confirm" does not receive them.
		/// </summary>
		public static string ConfirmAndOverwrite = "ConfirmAndOverwrite";
		public static string Confirm = "Confirm";
		public static string ConfirmWithoutUpdate = "ConfirmWithoutUpdate";
		
		
		public static string HitEdit = "HitEdit";
		public static string HitDelete = "HitDelete";
		public static string HitDeleteSourceAlternative = "HitDeleteSourceAlternative";
		public static string HitDeleteTargetAlternative = "HitDeleteTargetAlternative";
		public static string HitAddSelectionAsAlternative = "HitAddSelectionAsAlternative";
		
		public static string MarkSelectedText = "MarkSelectedText";
		public static string AddComment = "AddComment";
		public static string EditWarnings = "EditWarnings";
		public static string Reject = "Reject";
		public static string RowHistory = "RowHistory";
		public static string RevertOldVersion = "RevertOldVersion";
		public static string WebSearch = "WebSearch" ;
		public static string RunAntidoteCorrector = "RunAntidoteCorrector";
		/// <summary>
		/// Twenty IDs, each the text "InsertHit" followed by one number from 1 to 20. The series
		/// has no member numbered 0 and none above 20, so a name such as InsertHit21 matches no
		/// field here.
		/// </summary>
		public static string InsertHit1 = "InsertHit1";
		public static string InsertHit2 = "InsertHit2";
		public static string InsertHit3 = "InsertHit3";
		public static string InsertHit4 = "InsertHit4";
		public static string InsertHit5 = "InsertHit5";
		public static string InsertHit6 = "InsertHit6";
		public static string InsertHit7 = "InsertHit7";
		public static string InsertHit8 = "InsertHit8";
		public static string InsertHit9 = "InsertHit9";
		public static string InsertHit10 = "InsertHit10";
		public static string InsertHit11 = "InsertHit11";
		public static string InsertHit12 = "InsertHit12";
		public static string InsertHit13 = "InsertHit13";
		public static string InsertHit14 = "InsertHit14";
		public static string InsertHit15 = "InsertHit15";
		public static string InsertHit16 = "InsertHit16";
		public static string InsertHit17 = "InsertHit17";
		public static string InsertHit18 = "InsertHit18";
		public static string InsertHit19 = "InsertHit19";
		public static string InsertHit20 = "InsertHit20";
		public static string DisplayAllHits = "DisplayAllHits";
		/// <summary>
		/// MTConcordance, Concordance, ConcordanceSource and ConcordanceTarget differ from the
		/// earlier HitConcordance key. Despite the shared word, all five are separate IDs.
		/// </summary>
		public static string MTConcordance = "MTConcordance";
		public static string Concordance = "Concordance";
		public static string ConcordanceSource = "ConcordanceSource";
		public static string ConcordanceTarget = "ConcordanceTarget";

		public static string AddTerm = "AddTerm";
		public static string QuickAddTerm = "QuickAddTerm";
		public static string AddNonTrans = "AddNonTrans";
		public static string LookupTerm = "LookupTerm";
		/// <summary>
		/// Nine IDs numbered 1 through 9, each "AddTermToRank" with the number appended. There is
		/// no Rank0 and nothing past 9.
		/// </summary>
		public static string AddTermToRank1 = "AddTermToRank1";
		public static string AddTermToRank2 = "AddTermToRank2";
		public static string AddTermToRank3 = "AddTermToRank3";
		public static string AddTermToRank4 = "AddTermToRank4";
		public static string AddTermToRank5 = "AddTermToRank5";
		public static string AddTermToRank6 = "AddTermToRank6";
		public static string AddTermToRank7 = "AddTermToRank7";
		public static string AddTermToRank8 = "AddTermToRank8";
		public static string AddTermToRank9 = "AddTermToRank9";
		public static string SplitSegments = "SplitSegments";
		public static string JoinSegments = "JoinSegments";

		public static string Close = "Close";
		public static string CloseProject = "CloseProject";
		public static string ChangeSerial = "ChangeSerial";

		/// <summary>
		/// Six tracking IDs share the "MinVersionTracking" prefix in both field name and value.
		/// Each remains its own key; nothing in this class groups them or makes them exclusive.
		/// </summary>
		public static string MinVersionTrackingOff = "MinVersionTrackingOff";
		public static string MinVersionTrackingLastReceived = "MinVersionTrackingLastReceived";
		public static string MinVersionTrackingLastDelivered = "MinVersionTrackingLastDelivered";
		public static string MinVersionTrackingLastInsertedMatch = "MinVersionTrackingLastInsertedMatch";
		public static string MinVersionTrackingCustomMinor = "MinVersionTrackingCustomMinor";
		public static string MinVersionTrackingToggle = "MinVersionTrackingToggle";
		public static string MinVersionTrackingExportChangesToWord = "MinVersionTrackingExportChangesToWord";

		/// <summary>
		/// TagInsertionMode, InsertAllTag and RemoveAllTags are editor keys. They are distinct from
		/// the TM-prefixed tag removal IDs that follow, for example RemoveAllTags versus
		/// TMRemoveAllTags.
		/// </summary>
		public static string TagInsertionMode = "TagInsertionMode";
		public static string InsertAllTag = "InsertAllTag";
		public static string RemoveAllTags = "RemoveAllTags";
		public static string CopySourceToTarget = "CopySourceToTarget";
		

		public static string GoToSegment = "GoToSegment";
		public static string ToggleAutoPropagateEnable = "ToggleAutoPropagateEnable";
		
		/// <summary>
		/// The TM-prefixed IDs carry the prefix inside the string value as well as in the field
		/// name. TMRemoveAllTags and RemoveAllTags therefore never match each other.
		/// </summary>
		public static string TMRemoveTags = "TMRemoveTags";
		public static string TMRemoveAllTags = "TMRemoveAllTags";
		public static string TMRemoveInlineTags = "TMRemoveInlineTags";
		public static string TMRemoveFormatTags = "TMRemoveFormatTags";
		public static string TMRemoveSelectedTags = "TMRemoveSelectedTags";
		public static string TMClearAllFlags = "TMClearAllFlags";
		public static string TMClearFlags = "TMClearFlags";
		public static string TMFlag = "TMFlag";
		public static string TMFlagAll = "TMFlagAll";
		public static string TMJumpToNextFlag = "TMJumpToNextFlag";
		public static string TMReplaceMeta = "TMReplaceMeta";
		public static string TMFilter = "TMFilter";

		/// <summary>
		/// Marking and merge IDs also share the TM prefix. TMBackToNormalMode and TMHelp live in
		/// the same key space as every other ID, with no separate namespace.
		/// </summary>
		public static string TMMarkMaster = "TMMarkMaster";
		public static string TMMarkDelete = "TMMarkDelete";
		public static string TMMarkMerge = "TMMarkMerge";
		public static string TMMarkSkip = "TMMarkSkip";
		public static string TMMergeSelection = "TMMergeSelection";
		public static string TMMergeCurrent = "TMMergeCurrent";
		public static string TMBackToNormalMode = "TMBackToNormalMode";
		public static string TMHelp = "TMHelp";

		public static string TMFilterInSourceOrTarget = "TMFilterInSourceOrTarget";
		public static string InsertNewInlineTag = "InsertNewInlineTag";
		public static string ReorderTags = "ReorderTags";
		public static string CopyNextTagSequence = "CopyNextTagSequence";
		public static string EditInlineTag = "EditInlineTag";
		
		/// <summary>
		/// Four separate IDs. This class only names them; it does not record which, if any, is the
		/// default.
		/// </summary>
		public static string ShortInlineTags = "ShortInlineTags";
		public static string MediumInlineTags = "MediumInlineTags";
		public static string FilteredInlineTags = "FilteredInlineTags";
		public static string LongInlineTags = "LongInlineTags";

		public static string QuickInsertTag = "QuickInsertTag";
		public static string InsertShortcutTag = "InsertShortcutTag";

		/// <summary>
		/// View pane and active-row IDs are plain word values. The three ActiveRow keys differ only
		/// in their suffix text.
		/// </summary>
		public static string ShowViewPane = "ShowViewPane";
		public static string ShowPreviewOnViewPane = "ShowPreviewOnViewPane";
		public static string CustomizeAppearance = "CustomizeAppearance";
		public static string ActiveRowAnywhere = "ActiveRowAnywhere";
		public static string ActiveRowMiddleLeftRight = "ActiveRowMiddleLeftRight";
		public static string ActiveRowHorizontal = "ActiveRowHorizontal";

		/// <summary>
		/// ResetCurrentLayout, SwitchToNextLayout, Layouts and CurrentLayout are ordinary word IDs.
		/// They do not follow the comma-separated form used by the two layout IDs declared below
		/// them.
		/// </summary>
		public static string ResetCurrentLayout = "ResetCurrentLayout";
		public static string SwitchToNextLayout = "SwitchToNextLayout";
		public static string Layouts = "Layouts";
		public static string CurrentLayout = "CurrentLayout";

		public static string MonolingualReview = "MonolingualReview";

		public static string AddAbbreviation = "AddAbbreviation";
		public static string FindAbbreviations = "FindAbbreviations";
		public static string ToggleInvertedColorScheme = "ToggleInvertedColorScheme";

		public static string WrapUp = "WrapUp";
		public static string DeliverAll = "DeliverAll";

		public static string OpenRecent = "OpenRecent";
		public static string CreateProjectReport = "CreateProjectReport";

		public static string MoveSelectedWordsRight = "MoveSelectedWordsRight";
		public static string MoveSelectedWordsLeft = "MoveSelectedWordsLeft";
		public static string DeleteToEndOfSegment = "DeleteToEndOfSegment";
		public static string ToggleInsert = "ToggleInsert";

		/// <summary>
		/// Command ID of the "normal" layout of the translation control.
		/// </summary>
		public static string LayoutDefault = "RentaZo.Translation.TranslationControl,Default";

		/// <summary>
		/// Command ID of the layout of the translation control with results
		/// on top.
		/// </summary>
		public static string LayoutResultsOnTop = "RentaZo.Translation.TranslationControl,ResultsTop";

		#region Track Changes

		/// <summary>
		/// TrackChanges on its own and every TrackChanges-prefixed ID are separate keys. Prefix
		/// matching on "TrackChanges" would catch all twelve of them.
		/// </summary>
		public static string TrackChanges = "TrackChanges";
		public static string TrackChangesModeSelector = "TrackChangesModeSelector";
		public static string TrackChangesShowChanges = "TrackChangesShowChanges";
		public static string TrackChangesFinal = "TrackChangesFinal";
		public static string TrackChangesAccept = "TrackChangesAccept";
		public static string TrackChangesAcceptAndMove = "TrackChangesAcceptAndMove";
		public static string TrackChangesAcceptAll = "TrackChangesAcceptAll";
		public static string TrackChangesReject = "TrackChangesReject";
		public static string TrackChangesRejectAndMove = "TrackChangesRejectAndMove";
		public static string TrackChangesRejectAll = "TrackChangesRejectAll";
		public static string TrackChangesNext = "TrackChangesNext";
		public static string TrackChangesPrev = "TrackChangesPrev";
		#endregion

		#region Aligner

		/// <summary>
		/// The aligner's ExportToTM value is "ExportToTM". It is a different key from
		/// CorpusExportToTM further down.
		/// </summary>
		public static string SynchroLink = "SynchroLink";
		public static string CrossLink = "CrossLink";
		public static string Insertion = "Insertion";
		public static string RemoveLink = "RemoveLink";
		public static string ReviewLink = "ReviewLink";
		public static string RunAligner = "RunAligner";
		public static string RemoveAllAutoLinks = "RemoveAllAutoLinks";
		public static string ConfirmAllAutoLinks = "ConfirmAllAutoLinks";
		public static string ExportToTM = "ExportToTM";

		#endregion

		#region REW

		/// <summary>
		/// Each check-related ID repeats the REW prefix in its value. REWConfirmWithoutUpdate is
		/// therefore distinct from the plain ConfirmWithoutUpdate key.
		/// </summary>
		public static string REWConfirm = "REWConfirm";
		public static string REWMovePrevious = "REWMovePrevious";
		public static string REWMoveNext = "REWMoveNext";
		public static string REWIgnoreAndMove = "REWIgnoreAndMove";
		public static string REWAutoCorrect = "REWAutoCorrect";
		public static string REWRefreshData = "REWRefreshData";
		public static string REWExportReport = "REWExportReport";
		public static string REWIgnoreAll = "REWIgnoreAll";
		public static string REWIgnoreForRow = "REWIgnoreForRow";
		public static string REWConfirmWithoutUpdate = "REWConfirmWithoutUpdate";
		public static string REWHideWarnings = "REWHideWarnings";
		public static string REWHideIgnored = "REWHideIgnored";

		#endregion

		#region TEX

		/// <summary>
		/// Not every ID in this region carries the TEX prefix. CandidateStatistics, the stopword
		/// IDs, AcceptAsTerm, Drop, the merge IDs, SelectAllRows, LookupTermsNow, DynamicFilter,
		/// CopySelectionToTarget, RevertSource and ShowNonPrinting are unprefixed, so the prefix
		/// cannot be used to tell which commands belong here.
		/// </summary>
		public static string TEXExportToTB = "TEXExportToTB";
		public static string TEXExportToTaas = "TEXExportToTaas";
		public static string TEXRestartSession = "TEXRestartSession";
		public static string TEXMovePrevious = "TEXMovePrevious";
		public static string TEXMoveNext = "TEXMoveNext";
		public static string TEXGoTo = "TEXGoTo";
		public static string TEXFilter = "TEXFilter";
		public static string TEXResort = "TEXResort";
		public static string CandidateStatistics = "CandidateStatistics";
		public static string TEXAddSourceAsExample = "TEXAddSourceAsExample";
		public static string TEXAddTargetAsExample = "TEXAddTargetAsExample";
		public static string TEXAddAsTarget = "TEXAddAsTarget";
		public static string TEXGoToNextCandidate = "TEXGoToNextCandidate";
		public static string TEXGoToPreviousCandidate = "TEXGoToPreviousCandidate";
		public static string TEXExportToExcel = "TEXExportToExcel";
		public static string AddAsStopword = "AddAsStopword";
		public static string AddSelectionAsStopword = "AddSelectionAsStopword";
		public static string AddCandidateAsStopword = "AddCandidateAsStopword";
		public static string AddDroppedAsStopword = "AddDroppedAsStopword";
		public static string AcceptAsTerm = "AcceptAsTerm";
		/// <summary>
		/// Drop, Unmerge and similar single-word values are short and generic. Any other ID given
		/// the same text would address the same binding key.
		/// </summary>
		public static string Drop = "Drop";
		public static string MergeCandidates = "MergeCandidates";
		public static string Unmerge = "Unmerge";
		public static string PrefixMergeHide = "PrefixMergeHide";
		public static string HideUnhideShorter = "HideUnhideShorter";
		public static string SelectAllRows = "SelectAllRows";
		public static string ToggleOccurrenceTBResults = "ToggleOccurrenceTBResults";
		public static string LookupTermsNow = "LookupTermsNow";
		public static string DynamicFilter = "DynamicFilter";
		public static string CopySelectionToTarget = "CopySelectionToTarget";
		public static string RevertSource = "RevertSource";
		public static string ShowNonPrinting = "ShowNonPrinting";
		#endregion

		#region FRL
		/// <summary>
		/// The six FRL IDs carry the FRL prefix in their values, which keeps them apart from the
		/// Find &amp; Replace keys declared later.
		/// </summary>
		public static string FRLMoveNext = "FRLMoveNext";
		public static string FRLMovePrevious = "FRLMovePrevious";
		public static string FRLReplace = "FRLReplace";
		public static string FRLReplaceAll = "FRLReplaceAll";
		public static string FRLConfirm = "FRLConfirm";
		public static string FRLConfirmWithoutUpdate = "FRLConfirmWithoutUpdate";
		#endregion

		#region Recycle Bin
		/// <summary>
		/// Recycle bin IDs. MoveToRecycleBin and ViewRecycleBin lack the RecycleBin prefix that the
		/// other four share.
		/// </summary>
		public static string MoveToRecycleBin = "MoveToRecycleBin";
		public static string ViewRecycleBin = "ViewRecycleBin";
		public static string RecycleBinDelete = "RecycleBinDelete";
		public static string RecycleBinRestore = "RecycleBinRestore";
		public static string RecycleBinEmpty = "RecycleBinEmpty";
		public static string RecycleBinBackToNormal = "RecycleBinBackToNormal";
		#endregion

		#region Archive
		/// <summary>
		/// Archive, ArchiveProject and the three archive actions are five distinct keys. "Archive"
		/// alone does not cover the others.
		/// </summary>
		public static string Archive = "Archive";
		public static string ArchiveProject = "ArchiveProject";
		public static string ViewArchive = "ViewArchive";
		public static string RestoreFromArchive = "RestoreFromArchive";
		public static string DeleteArchive = "DeleteArchive";
		#endregion


		/// <summary>
		/// This ID sits inside the Menus region but outside all of its nested regions. The Menus
		/// region closes right after it.
		/// </summary>
		public static string CustomizeRibbon = "CustomizeRibbon";


		#endregion

		#region ProjectWindowContextMenu

		/// <summary>
		/// IDs for the project window context menu. Several are plain words, such as Lock, Assign
		/// and Slice, so their text must not be reused by another command.
		/// </summary>
		public static string ClearComments = "ClearComments";
		public static string ImportReview = "ImportReview";
		public static string ReimportDocument = "ReimportDocument";
		public static string GetChangesFromSource = "GetChangesFromSource";
		public static string ContentConnected = "ContentConnected";
		public static string InCountryReviewOpenReadonlyOnWeb = "InCountryReviewOpenReadonlyOnWeb";
		public static string InCountryReviewCopyUrl = "InCountryReviewCopyUrl";
		public static string InCountryReviewEditConfig = "InCountryReviewEditConfig";
		/// <summary>
		/// The two role variants differ from InCountryReviewEditConfig only by their Rev1 and Rev2
		/// suffixes. Each is its own binding key.
		/// </summary>
		public static string InCountryReviewEditConfigForRolesRev1 = "InCountryReviewEditConfigForRolesRev1";
		public static string InCountryReviewEditConfigForRolesRev2 = "InCountryReviewEditConfigForRolesRev2";
		public static string RemoveTranslationDocument = "RemoveTranslationDocument";
		public static string SendTranslationToSource = "SendTranslationToSource";
		public static string TestGettingChanges = "TestGettingChanges";
		public static string AddCGJobsToProject = "AddCGJobsToProject";
		public static string SendJobsToCG = "SendJobsToCG";
		public static string ExportLeverage = "ExportLeverage";
		public static string ExportTransitProject = "ExportTransitProject";
		public static string OpenTranslationDocument = "OpenTranslationDocument";
		public static string AddToCorpus = "AddToCorpus";
		public static string StartDiscussion = "StartDiscussion";
		public static string CreateView = "CreateView";
		public static string ChangeExportPath = "ChangeExportPath";
		public static string Assign = "Assign";
		public static string AutoAssign = "AutoAssign";
		public static string FirstAccept = "FirstAccept";
		public static string Lock = "Lock";
		/// <summary>
		/// ScopedLock and Lock are separate keys. Stray spaces before the equals sign or semicolon
		/// on nearby lines do not change the string values.
		/// </summary>
		public static string ScopedLock  = "ScopedLock";
		public static string CopyFullPath = "CopyFullPath";
		public static string CopyRelativePath = "CopyRelativePath" ;
		public static string CopyFileName = "CopyFileName" ;
        public static string OpenLocation = "OpenLocation";
		/// <summary>
		/// The export and import IDs each name one command. ExportBilingual and UpdateFromBilingual
		/// are different keys even though they share the word Bilingual.
		/// </summary>
		public static string ExportBilingual = "ExportBilingual";
		public static string ExportStoredPath = "ExportStoredPath";
		public static string ExportDialog = "ExportDialog";
		public static string ExportActiveDocAsText = "ExportActiveDocAsText";
		public static string ImportDocument = "ImportDocument";
		public static string ImportDocumentWithOptions  = "ImportDocumentWithOptions";
		public static string ImportDocumentFolderStructure = "ImportDocumentFolderStructure";
		public static string UpdateFromBilingual = "UpdateFromBilingual";
		public static string PreTranslateAll = "PreTranslateAll";
		public static string TranslateGenerativeAI = "TranslateGenerativeAI";
		public static string XTranslate = "XTranslate";
		public static string RunQA = "RunQA";

		/// <summary>
		/// Statistics, LQAStatistics, EditDistanceStatistics and CandidateStatistics are all
		/// distinct keys. The word they share has no meaning to lookups.
		/// </summary>
		public static string Statistics = "Statistics";
		public static string DeliverProject = "DeliverProject";
		public static string HistoryReports = "HistoryReports";
		public static string CreateDocSnapshot = "CreateDocSnapshot";

		public static string TranscribeImages = "TranscribeImages";
		public static string Images = "Images";
		public static string ImagePack = "ImagePack";
		public static string ExportImageLocalizationPack = "ExportImageLocalizationPack";
		public static string ImportImageLocalizationPack = "ImportImageLocalizationPack";
		
		public static string LQAStatistics = "LQAStatistics";
		public static string EditDistanceStatistics = "EditDistanceStatistics";
		public static string TrackedChangesAnalysis = "TrackedChangesAnalysis";

		public static string OpenPeoplePane = "OpenPeoplePane";

		/// <summary>
		/// SynchronizeMenu, SynchronizeProject and SynchronizeDocument are three separate IDs,
		/// alongside CommitAll.
		/// </summary>
		public static string CommitAll = "CommitAll";
		public static string SynchronizeMenu = "SynchronizeMenu";
		public static string SynchronizeProject = "SynchronizeProject";
		public static string SynchronizeDocument = "SynchronizeDocument";

		/// <summary>
		/// Keys for the project overview sections. People here and OpenPeoplePane above are two
		/// different strings.
		/// </summary>
		public static string ProjectOverview = "ProjectOverview";
		public static string TranslationDocuments = "TranslationDocuments";
		public static string Views = "Views";
		public static string People = "People";
		public static string ReferenceDocuments = "ReferenceDocuments";
		public static string TranslationMemories = "TranslationMemories";
		public static string Termbases = "Termbases";
		public static string Muses = "Muses";
		public static string ProjectSettings = "ProjectSettings";
		public static string LaunchProject = "LaunchProject";
		public static string TurnOffAutopilot = "TurnOffAutopilot";

		/// <summary>
		/// The three OnlinePM IDs differ only in their suffix. ReadOnlyCheckOut in the Online PM
		/// region is yet another separate key.
		/// </summary>
		public static string OnlinePMOpenLocalCopy = "OnlinePMOpenLocalCopy";
		public static string OnlinePMCheckOutLocalCopy = "OnlinePMCheckOutLocalCopy";
		public static string OnlinePMCheckOutReadOnlyLocalCopy = "OnlinePMCheckOutReadOnlyLocalCopy";
		
		public static string ExportDocAsHTML = "ExportDocAsHTML";
		public static string SpecifyExportSettings = "SpecifyExportSettings";
		public static string OpenInWebTrans = "OpenInWebTrans";
		public static string AsiaOnline = "AsiaOnline";

		public static string Slice = "Slice";
		public static string ChangeWorkflowStatus = "ChangeWorkflowStatus";

		/// <summary>
		/// File actions are plain word values. DownloadFileAsZip and DownloadAllAsZip are distinct
		/// keys.
		/// </summary>
		public static string OpenFile = "OpenFile";
		public static string DownloadFile = "DownloadFile";
		public static string DownloadFileAsZip = "DownloadFileAsZip";
		public static string DownloadAllAsZip = "DownloadAllAsZip";
		public static string DeleteFile = "DeleteFile";

		#endregion

		#region ProjectWindowToolbox

		/// <summary>
		/// IDs for the project window toolbox. Exit is also listed in the telemetry list below.
		/// </summary>
		public static string NewProject = "NewProject";
		public static string NewProjectFromTemplate = "NewProjectFromTemplate";
		public static string Exit = "Exit";
		public static string Logs = "Logs";
		public static string NewOnlineProject = "NewOnlineProject";
		public static string NewOnlineProjectFromTemplate = "NewOnlineProjectFromTemplate";
		public static string CheckoutServerProject = "CheckoutServerProject";
		public static string Save = "Save";
		public static string SaveAll = "SaveAll";
		public static string OpenProject = "OpenProject";
		public static string ManageProjects = "ManageProjects";
		public static string Options = "Options";
		public static string ServerAdministrator = "ServerAdministrator";
		public static string ManageLogins = "ManageLogins";
		public static string ReplaceUser = "ReplaceUser";
		public static string RefreshLicense = "RefreshLicense";
		public static string ServerActivation = "ServerActivation";
		public static string ActivationWizard = "ActivationWizard";
		public static string StartupWizard = "StartupWizard";
		public static string Activation = "Activation";
		public static string CheckForUpdates = "CheckForUpdates";
		public static string ProxySettings = "ProxySettings";

		public static string HelpPressed = "HelpPressed";
		public static string GuidesAndVideos = "GuidesAndVideos";

		/// <summary>
		/// Five IDs, Recent1 through Recent5, with the number appended to "Recent". There is no
		/// Recent0 or Recent6, and OpenRecent is a separate key.
		/// </summary>
		public static string Recent1 = "Recent1";
		public static string Recent2 = "Recent2";
		public static string Recent3 = "Recent3";
		public static string Recent4 = "Recent4";
		public static string Recent5 = "Recent5";

		public static string ImportProject = "ImportProject";
		/// <summary>
		/// ImportPackage and its two Into variants are separate keys. ImportPackageIntoOpenProject
		/// in the Online PM region is a fourth.
		/// </summary>
		public static string ImportPackage = "ImportPackage";
		public static string ImportPackageIntoExistingProject = "ImportPackageIntoExistingProject";
		public static string ImportPackageIntoNewProject = "ImportPackageIntoNewProject";

		public static string Communication = "Communication";

		public static string ConnectServerProject = "ConnectServerProject";

		public static string TMDirectEdit = "TMDirectEdit";

		public static string Zen = "Zen";

		public static string DoNotPressThisButton = "DoNotPressThisButton";

		/// <summary>
		/// GoZen, Zen and MostlySilent are distinct plain word IDs.
		/// </summary>
		public static string GoZen = "GoZen";
		public static string MostlySilent = "MostlySilent";
		public static string About = "About";
		public static string ShowResourceCenter = "ShowResourceCenter";

		public static string ShowJobsForm = "ShowJobsForm";

		public static string ShowCorpusIndexingForm = "ShowCorpusIndexingForm";

		/// <summary>LiveDocs ribbon tab commands, written from their caller (120's OnlinePMRibbonControl); no part holds them.</summary>
		public static string CorpusImportDocument = "CorpusImportDocument";
		/// <summary>
		/// ViewEdit, Remove and SetReadOnly are generic single words. A binding registered under
		/// "Remove" answers to any caller that passes that exact text.
		/// </summary>
		public static string CorpusImportReferenceFile = "CorpusImportReferenceFile";
		public static string CorpusImportFolderStructure = "CorpusImportFolderStructure";
		public static string ViewEdit = "ViewEdit";
		public static string AddAlignments = "AddAlignments";
		public static string LinkDocuments = "LinkDocuments";
		public static string CorpusExportToTM = "CorpusExportToTM";
		public static string Remove = "Remove";
		public static string CorpusExport = "CorpusExport";
		public static string CorpusImport = "CorpusImport";
		public static string SetReadOnly = "SetReadOnly";

		/// <summary>
		/// SelectServer and GetLatestAllResources are plain word keys, like the toolbox IDs around
		/// them.
		/// </summary>
		public static string SelectServer = "SelectServer";
		public static string GetLatestAllResources = "GetLatestAllResources";

		public static string PinTemplate = "PinTemplate";

		public static string RecordedWebinars = "RecordedWebinars";

		public static string ManagePinnedTemplates = "ManagePinnedTemplates";
		public static string ManageCGJobs = "ManageCGJobs";

		#endregion

		#region Find & Replace

		/// <summary>
		/// Replace and Find also appear in the telemetry list. FindNext, FindAdvanced and the FRL
		/// IDs do not.
		/// </summary>
		public static string Find = "Find";
		public static string FindNext = "FindNext";
		public static string FindAdvanced = "FindAdvanced";
		public static string Replace = "Replace";
		public static string EscapePressed = "EscapePressed";
		#endregion

		#region Generic

		/// <summary>
		/// SelectAll is a generic key distinct from SelectAllRows in the TEX region.
		/// </summary>
		public static string SelectAll = "SelectAll";

		#endregion

		#region Hey!rentaZo

		/// <summary>
		/// Unlike every other group, the sub-command values contain a dot, for example
		/// "HeyRentaZo.GoToEnd", while the field names have none. These values cannot be rebuilt by
		/// copying the field name. HeyRentaZo itself is the undotted base.
		/// </summary>
		public static string HeyRentaZo = "HeyRentaZo";
		public static string HeyRentaZoSelectPhrase = "HeyRentaZo.SelectPhrase";
		public static string HeyRentaZoGoToStart = "HeyRentaZo.GoToStart";
		public static string HeyRentaZoGoToEnd = "HeyRentaZo.GoToEnd";
		public static string HeyRentaZoFilterPhrase = "HeyRentaZo.FilterPhrase";
		public static string HeyRentaZoResetFilter = "HeyRentaZo.ResetFilter";

		#endregion

		#region Online PM
		/// <summary>
		/// IDs for online project management. Rename is the first entry of the telemetry list.
		/// </summary>
		public static string OpenManage = "OpenManage";
		public static string Rename = "Rename";
		public static string CreateLocalFromTemplate = "CreateLocalFromTemplate";
		public static string CreateRemote = "CreateRemote";
		public static string CreateRemoteFromTemplate = "CreateRemoteFromTemplate";
		public static string PublishOnServer = "PublishOnServer";
		public static string CloneProject = "CloneProject";
		public static string LinkProjectToCPQuote = "LinkProjectToCPQuote";
		public static string UnlinkProjectFromCPQuote = "UnlinkProjectFromCPQuote";
		public static string DeliverProjectToCPExport = "DeliverProjectToCPExport";
		public static string DeliverProjectToCPExternal = "DeliverProjectToCPExternal";
		public static string BackupRentaZo = "BackupRentaZo";
		public static string BackupSelected = "BackupSelected";
		public static string RestoreFromBackup = "RestoreFromBackup";
		public static string ReadOnlyCheckOut = "ReadOnlyCheckOut";
		public static string OpenForManagement = "OpenForManagement";
		public static string ReconnectToCC = "ReconnectToCC";
		public static string ImportPackageIntoOpenProject  = "ImportPackageIntoOpenProject";

		/// <summary>
		/// ImportHandoffUpdatePackage sits after the last grouped ID and inside the Online PM
		/// region. The region closes right after it.
		/// </summary>
		public static string ImportHandoffUpdatePackage = "ImportHandoffUpdatePackage";
        #endregion

        /// <summary>
        /// Returns the same list instance on every call. The IReadOnlyList type offers indexing,
        /// Count and enumeration but no Add or Remove.
        /// </summary>
        public static IReadOnlyList<string> TelemetryBlackList => telemetryBlackList;

        /// <summary>
        /// Built once, when the class is first initialized. Static field initializers run in
        /// textual order, so each field named here has already been assigned. If this declaration
        /// moved above a field, it would capture null for that entry. A field reassigned later does
        /// not change the value stored here. List Contains compares entries one by one with ordinal
        /// string equality.
        /// </summary>
        private static readonly IReadOnlyList<string> telemetryBlackList = new List<string>
        {
        	Rename,
        	Redo,
        	SelectAll,
        	Copy,
        	Cut,
        	Paste,
        	Undo,
        	Italic,
        	Underline,
        	Bold,
        	Close,
        	Confirm,
        	Exit,
        	Replace,
        	SelectAll,
        	Find,
        	EscapePressed
        };
    }
}
