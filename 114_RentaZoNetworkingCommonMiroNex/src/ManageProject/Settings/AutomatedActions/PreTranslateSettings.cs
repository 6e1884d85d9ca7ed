/*
 * Settings for a pre-translate action, all fixed at construction beside the scope held by
 * AutomatedActionSettingsBase. The members fall into groups: match acceptance and UseMT, optional
 * fragment assembly through a nested FragmentAssemblySettings, automatic split and join limits,
 * confirm and lock choices, snapshots before and after the run with their notes, and statistics
 * options with tag weights. The constructor copies each of its 27 arguments after scope unchecked,
 * so no flag is tied to the values it appears to govern.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	[DataContract]
	public class PreTranslateSettings : AutomatedActionSettingsBase
	{
		[DataMember]
		public PreTranslateAcceptance Acceptance { get; private set; }

		[DataMember]
		public bool OnlyUnambiguousMatches { get; private set; }

		[DataMember]
		public bool UseMT { get; private set; }

		[DataMember]
		public bool PerformFragmentAssembling { get; private set; }

		/// <summary>
		/// FragmentAssemblySettings has public setters, so although this property is private-set,
		/// code holding these settings can still change the nested options; it is stored even when
		/// PerformFragmentAssembling is false, and null is accepted.
		/// </summary>
		[DataMember]
		public FragmentAssemblySettings FragmentAssemblySettings { get; private set; }

		[DataMember]
		public bool AutoSplitJoin { get; private set; }

		/// <summary>
		/// MinSegmentLength, MaxNumberOfSegmentsToJoin and MinMatchImprovement are plain ints with
		/// no range or ordering checks; they are stored whether or not AutoSplitJoin is set.
		/// </summary>
		[DataMember]
		public int MinSegmentLength { get; private set; }

		[DataMember]
		public int MaxNumberOfSegmentsToJoin { get; private set; }

		[DataMember]
		public int MinMatchImprovement { get; private set; }

		/// <summary>
		/// ConfirmLockPreTranslated and LockPreTranslated are separate members, and nothing here
		/// keeps them consistent with each other or with FinalTranslationState.
		/// </summary>
		[DataMember]
		public StateToConfirmAndLock ConfirmLockPreTranslated { get; private set; }

		[DataMember]
		public bool ConfirmLockUnambiguousMatchesOnly { get; private set; }

		[DataMember]
		public ExpectedFinalTranslationState FinalTranslationState { get; private set; }

		[DataMember]
		public bool LockPreTranslated { get; private set; }

		[DataMember]
		public bool CreateSnapShotBeforePreTranslate { get; private set; }

		/// <summary>
		/// Each note is kept even when its matching CreateSnapShot flag is false; a null note is
		/// stored as null.
		/// </summary>
		[DataMember]
		public string NoteToSnapShotBeforePreTranslate { get; private set; }

		[DataMember]
		public bool CreateSnapShotAfterPreTranslate { get; private set; }

		[DataMember]
		public string NoteToSnapShotAfterPreTranslate { get; private set; }

		[DataMember]
		public bool PerformStatistics { get; private set; }

		[DataMember]
		public bool UseProjectTMsAndCorpora { get; private set; }

		[DataMember]
		public bool DetailsBySource { get; private set; }

		[DataMember]
		public bool ShowWeightedCounts { get; private set; }

		[DataMember]
		public bool CalculateHomogenity { get; private set; }

		[DataMember]
		public bool CreateProjectTM { get; private set; }

		[DataMember]
		public bool IncludeLockedRows { get; private set; }

		[DataMember]
		public bool IncludeSpacesInCharCount { get; private set; }

		/// <summary>
		/// Doubles, matching the tag-weight parameters of ReportSettingsBase rather than the float
		/// weights in CreateReviewerChangeReportSettings.
		/// </summary>
		[DataMember]
		public double TagWordWeight { get; private set; }

		[DataMember]
		public double TagCharWeight { get; private set; }

		/// <summary>
		/// With 27 arguments after scope, many of them adjacent bools, callers must follow this
		/// exact order; a misplaced bool compiles and silently lands in the wrong property.
		/// </summary>
		public PreTranslateSettings(AutomatedActionScope scope, PreTranslateAcceptance acceptance, bool onlyUnambiguousMatches, bool useMT, bool performFragmentAssembling, FragmentAssemblySettings fragmentAssemblySettings, bool autoSplitJoin, int minSegmentLength, int maxNumberOfSegmentsToJoin, int minMatchImprovement, StateToConfirmAndLock confirmLockPreTranslated, bool confirmLockUnambiguousMatchesOnly, ExpectedFinalTranslationState finalTranslationState, bool lockPreTranslated, bool createSnapShotBeforePreTranslate, string noteToSnapShotBeforePreTranslate, bool createSnapShotAfterPreTranslate, string noteToSnapShotAfterPreTranslate, bool performStatistics, bool useProjectTMsAndCorpora, bool detailsBySource, bool showWeightedCounts, bool calculateHomogenity, bool createProjectTM, bool includeLockedRows, bool includeSpacesInCharCount, double tagWordWeight, double tagCharWeight)
			: base(scope)
		{
			Acceptance = acceptance;
			OnlyUnambiguousMatches = onlyUnambiguousMatches;
			UseMT = useMT;
			PerformFragmentAssembling = performFragmentAssembling;
			FragmentAssemblySettings = fragmentAssemblySettings;
			AutoSplitJoin = autoSplitJoin;
			MinSegmentLength = minSegmentLength;
			MaxNumberOfSegmentsToJoin = maxNumberOfSegmentsToJoin;
			MinMatchImprovement = minMatchImprovement;
			ConfirmLockPreTranslated = confirmLockPreTranslated;
			ConfirmLockUnambiguousMatchesOnly = confirmLockUnambiguousMatchesOnly;
			FinalTranslationState = finalTranslationState;
			LockPreTranslated = lockPreTranslated;
			CreateSnapShotBeforePreTranslate = createSnapShotBeforePreTranslate;
			NoteToSnapShotBeforePreTranslate = noteToSnapShotBeforePreTranslate;
			CreateSnapShotAfterPreTranslate = createSnapShotAfterPreTranslate;
			NoteToSnapShotAfterPreTranslate = noteToSnapShotAfterPreTranslate;
			PerformStatistics = performStatistics;
			UseProjectTMsAndCorpora = useProjectTMsAndCorpora;
			DetailsBySource = detailsBySource;
			ShowWeightedCounts = showWeightedCounts;
			CalculateHomogenity = calculateHomogenity;
			CreateProjectTM = createProjectTM;
			IncludeLockedRows = includeLockedRows;
			IncludeSpacesInCharCount = includeSpacesInCharCount;
			TagWordWeight = tagWordWeight;
			TagCharWeight = tagCharWeight;
		}
	}
}
