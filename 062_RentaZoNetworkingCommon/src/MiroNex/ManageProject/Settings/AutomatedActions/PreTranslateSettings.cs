/*
 * Immutable settings for an automated pre-translation action. The values fall into groups: match
 * acceptance with MT and fragment assembly options, automatic split and join limits, confirm and
 * lock behavior, optional snapshots with notes before and after the run, and statistics options
 * with tag weights. The constructor copies each argument to the field of the same name and passes
 * the scope to AutomatedActionSettingsBase.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class PreTranslateSettings : AutomatedActionSettingsBase {
		/// <summary>
		/// The acceptance policy is paired with OnlyUnambiguousMatches, which the constructor
		/// stores separately and does not check against it.
		/// </summary>
		[DataMember] public readonly PreTranslateAcceptance Acceptance;
		[DataMember] public readonly bool OnlyUnambiguousMatches;
		[DataMember] public readonly bool UseMT;
		/// <summary>
		/// FragmentAssemblySettings is stored even when PerformFragmentAssembling is false, so an
		/// object can carry assembly settings that are switched off.
		/// </summary>
		[DataMember] public readonly bool PerformFragmentAssembling;
		[DataMember] public readonly FragmentAssemblySettings FragmentAssemblySettings;
		/// <summary>
		/// The three int limits below go with AutoSplitJoin; they are stored as given with no range
		/// check here, so a caller must pass values that the consuming code accepts.
		/// </summary>
		[DataMember] public readonly bool AutoSplitJoin;
		[DataMember] public readonly int MinSegmentLength;
		[DataMember] public readonly int MaxNumberOfSegmentsToJoin;
		[DataMember] public readonly int MinMatchImprovement;
		/// <summary>
		/// Confirm and lock choices: which state to confirm and lock, whether only unambiguous
		/// matches qualify, the expected final state, and a separate lock switch.
		/// </summary>
		[DataMember] public readonly StateToConfirmAndLock ConfirmLockPreTranslated;
		[DataMember] public readonly bool ConfirmLockUnambiguousMatchesOnly;
		[DataMember] public readonly ExpectedFinalTranslationState FinalTranslationState;
		[DataMember] public readonly bool LockPreTranslated;
		/// <summary>
		/// Each snapshot switch has its own note string, and the note is stored even when its
		/// switch is off.
		/// </summary>
		[DataMember] public readonly bool CreateSnapShotBeforePreTranslate;
		[DataMember] public readonly string NoteToSnapShotBeforePreTranslate;
		[DataMember] public readonly bool CreateSnapShotAfterPreTranslate;
		[DataMember] public readonly string NoteToSnapShotAfterPreTranslate;
		/// <summary>
		/// The statistics options end with two double tag weights, which are stored without bounds.
		/// </summary>
		[DataMember] public readonly bool PerformStatistics;
		[DataMember] public readonly bool UseProjectTMsAndCorpora;
		[DataMember] public readonly bool DetailsBySource;
		[DataMember] public readonly bool ShowWeightedCounts;
		[DataMember] public readonly bool CalculateHomogenity;
		[DataMember] public readonly bool CreateProjectTM;
		[DataMember] public readonly bool IncludeLockedRows;
		[DataMember] public readonly bool IncludeSpacesInCharCount;
		[DataMember] public readonly double TagWordWeight;
		[DataMember] public readonly double TagCharWeight;

		/// <summary>
		/// The argument order follows the field order, and many adjacent arguments share a type
		/// (bool, int, double), so a swapped pair still compiles; naming the arguments at call
		/// sites keeps them matched.
		/// </summary>
		public PreTranslateSettings(AutomatedActionScope scope, PreTranslateAcceptance acceptance, bool onlyUnambiguousMatches, bool useMT, bool performFragmentAssembling, FragmentAssemblySettings fragmentAssemblySettings, bool autoSplitJoin, int minSegmentLength, int maxNumberOfSegmentsToJoin, int minMatchImprovement, StateToConfirmAndLock confirmLockPreTranslated, bool confirmLockUnambiguousMatchesOnly, ExpectedFinalTranslationState finalTranslationState, bool lockPreTranslated, bool createSnapShotBeforePreTranslate, string noteToSnapShotBeforePreTranslate, bool createSnapShotAfterPreTranslate, string noteToSnapShotAfterPreTranslate, bool performStatistics, bool useProjectTMsAndCorpora, bool detailsBySource, bool showWeightedCounts, bool calculateHomogenity, bool createProjectTM, bool includeLockedRows, bool includeSpacesInCharCount, double tagWordWeight, double tagCharWeight) : base(scope) {
			this.Acceptance = acceptance;
			this.OnlyUnambiguousMatches = onlyUnambiguousMatches;
			this.UseMT = useMT;
			this.PerformFragmentAssembling = performFragmentAssembling;
			this.FragmentAssemblySettings = fragmentAssemblySettings;
			this.AutoSplitJoin = autoSplitJoin;
			this.MinSegmentLength = minSegmentLength;
			this.MaxNumberOfSegmentsToJoin = maxNumberOfSegmentsToJoin;
			this.MinMatchImprovement = minMatchImprovement;
			this.ConfirmLockPreTranslated = confirmLockPreTranslated;
			this.ConfirmLockUnambiguousMatchesOnly = confirmLockUnambiguousMatchesOnly;
			this.FinalTranslationState = finalTranslationState;
			this.LockPreTranslated = lockPreTranslated;
			this.CreateSnapShotBeforePreTranslate = createSnapShotBeforePreTranslate;
			this.NoteToSnapShotBeforePreTranslate = noteToSnapShotBeforePreTranslate;
			this.CreateSnapShotAfterPreTranslate = createSnapShotAfterPreTranslate;
			this.NoteToSnapShotAfterPreTranslate = noteToSnapShotAfterPreTranslate;
			this.PerformStatistics = performStatistics;
			this.UseProjectTMsAndCorpora = useProjectTMsAndCorpora;
			this.DetailsBySource = detailsBySource;
			this.ShowWeightedCounts = showWeightedCounts;
			this.CalculateHomogenity = calculateHomogenity;
			this.CreateProjectTM = createProjectTM;
			this.IncludeLockedRows = includeLockedRows;
			this.IncludeSpacesInCharCount = includeSpacesInCharCount;
			this.TagWordWeight = tagWordWeight;
			this.TagCharWeight = tagCharWeight;
		}
	}
}
