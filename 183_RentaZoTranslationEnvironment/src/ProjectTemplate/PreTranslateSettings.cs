/*
 * Holds every option of the pre-translate action: which memories and corpora to use, match
 * acceptance, fragment assembly, auto split and join, confirm and lock behaviour, snapshots, and
 * the statistics run. The statistics options go with the IPreTranslateAndStatisticsSettings
 * interface. Fragment assembly options sit in a separate FragAssSettings object, and the outer
 * Clone and IsTheSame call that object's own Clone and IsTheSame. Fields marked OptionalField can
 * be missing from older serialized data. Such fields come back as their type defaults, because
 * field initializers and constructors do not run when the standard formatters deserialize an
 * object.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;


namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class PreTranslateSettings : AutomatedActionSettingsBase, IPreTranslateAndStatisticsSettings
    {
        /// <summary>
        /// The constructor sets ExactMatch as the default acceptance level.
        /// </summary>
        public PreTranslateAcceptance Acceptance;

        /// <summary>
        /// The initializer and the constructor both give true, but serialized data that lacks this
        /// field is read back as false.
        /// </summary>
        [OptionalField]
        public bool UseWorkingTM = true;
        [OptionalField]
        public bool UseMasterTM = true;
        [OptionalField]
        public bool UseReferenceTMs = true;
        [OptionalField]
        public bool UseLiveDocsCorpora = true;
        public bool OnlyUnambiguousMatches;
        public bool UseMT;
        /// <summary>
        /// The constructor runs after this initializer and sets false, so a newly constructed
        /// object starts with false. The true value here is never kept.
        /// </summary>
        [OptionalField]
        public bool UseAIQE = true;

        public bool PerformFragmentAssembling;
        /// <summary>
        /// The constructor always creates an instance. Clone copies it through
        /// FragAssSettings.Clone, and IsTheSame also handles the case where it is null.
        /// </summary>
        public FragAssSettings FragmentAssemblySettings;
        public bool AutoSplitJoin;
        public int MinSegmentLength;
        public bool JoinThird;
        /// <summary>
        /// The constructor sets 2, but older data that lacks the field loads as 0.
        /// </summary>
        [OptionalField]
        public int MaxNumberOfSegmentsToJoin;
        public int MinMatchImprovement;
        public StateToConfirmAndLock ConfirmLockPreTranslated;
        public bool ConfirmLockUnambiguousMatchesOnly;
        public ExpectedFinalTranslationState FinalTranslationState;
        public bool LockPreTranslated;
        public bool CreateSnapShotBeforePreTranslate;
        public string NoteToSnapShotBeforePreTranslate;
        public bool CreateSnapShotAfterPreTranslate;
        public string NoteToSnapShotAfterPreTranslate;
        public  bool PerformStatistics;
        /// <summary>
        /// The constructor does not set this field, so it starts as false both when constructed and
        /// when missing from older data.
        /// </summary>
        [OptionalField]
        public bool PerformStatisticsWithMT;
        public bool UseProjectTMsAndCorpora;
        public bool DetailsBySource;
        /// <summary>
        /// The constructor leaves this field alone, so it defaults to false.
        /// </summary>
        [OptionalField]
        public bool DisableCrossFileRepetition;
        /// <summary>
        /// The constructor keeps the initializer's value of 1, while older data that lacks the
        /// field loads as 0.
        /// </summary>
        [OptionalField]
        public short WordCountMode = 1;
        [OptionalField]
        public bool ShowWeightedCounts;
        public bool CalculateHomogenity;
        public bool CreateProjectTM;
        public bool IncludeLockedRows;
        public bool IncludeSpacesInCharCount;
        /// <summary>
        /// The constructor does not set this field, so it starts as false.
        /// </summary>
        [OptionalField]
        public bool RepetitionPreferenceOver100;
        /// <summary>
        /// IsTheSame compares this value and TagCharWeight with exact double equality, so two
        /// values that differ only by rounding count as a change.
        /// </summary>
        public double TagWordWeight;
        public double TagCharWeight;

        public PreTranslateSettings() 
            : this(AutomatedActionScopes.Documents) {}
        /// <summary>
        /// Every field that has no initializer, and some that have one, are given their default
        /// here. Fields the constructor does not mention keep their initializer value or the type
        /// default.
        /// </summary>
        public PreTranslateSettings(AutomatedActionScopes scope)
            : base(scope)
        {
            this.Acceptance = PreTranslateAcceptance.ExactMatch;
            this.UseWorkingTM = true;
            this.UseMasterTM = true;
            this.UseReferenceTMs = true;
            this.UseLiveDocsCorpora = true;
            this.OnlyUnambiguousMatches = false;
            this.UseMT = false;
            this.UseAIQE = false;
            this.PerformFragmentAssembling = false;
            this.FragmentAssemblySettings = new FragAssSettings();
            this.AutoSplitJoin = false;
            this.MinSegmentLength = 3;
            this.JoinThird = false;
            this.MaxNumberOfSegmentsToJoin = 2;
            this.MinMatchImprovement = 10;
            this.ConfirmLockPreTranslated = RentaZo.Common.StateToConfirmAndLock.None;
            this.ConfirmLockUnambiguousMatchesOnly = false;
            this.FinalTranslationState = ExpectedFinalTranslationState.Confirmed;
            this.LockPreTranslated = false;
            this.CreateSnapShotBeforePreTranslate = false;
            // Null is the default note. IsTheSame compares notes with string ==, so a null note
            // and an empty note count as different.
            this.NoteToSnapShotBeforePreTranslate = null;
            this.CreateSnapShotAfterPreTranslate = false;
            this.NoteToSnapShotAfterPreTranslate = null;
            this.PerformStatistics = true;
            this.UseProjectTMsAndCorpora = true;
            this.DetailsBySource = true;
            this.CalculateHomogenity = false;
            this.CreateProjectTM = false;
            this.IncludeLockedRows = false;
            this.IncludeSpacesInCharCount = false;
            this.TagWordWeight = 0;
            this.TagCharWeight = 0;
            this.ShowWeightedCounts = false;
        }

        /// <summary>
        /// Strings and value fields are copied directly, and FragmentAssemblySettings gets its own
        /// copy. A few lines give a bare name on the right side, such as MaxNumberOfSegmentsToJoin,
        /// WordCountMode and ShowWeightedCounts. In an object initializer a bare name on the right
        /// binds to the current instance, so those lines copy the source values just like the lines
        /// that use this.
        /// </summary>
        public override AutomatedActionSettingsBase Clone()
        {
            return new PreTranslateSettings(Scope)
            {
                Acceptance = this.Acceptance,
                UseWorkingTM = this.UseWorkingTM,
                UseMasterTM = this.UseMasterTM,
                UseReferenceTMs = this.UseReferenceTMs,
                UseLiveDocsCorpora = this.UseLiveDocsCorpora,
                OnlyUnambiguousMatches = this.OnlyUnambiguousMatches,
                UseMT = this.UseMT,
                UseAIQE = this.UseAIQE,
                PerformFragmentAssembling = this.PerformFragmentAssembling,
                FragmentAssemblySettings = this.FragmentAssemblySettings.Clone(),
                AutoSplitJoin = this.AutoSplitJoin,
                MinSegmentLength = this.MinSegmentLength,
                JoinThird = this.JoinThird,
                MaxNumberOfSegmentsToJoin = MaxNumberOfSegmentsToJoin,
                MinMatchImprovement = this.MinMatchImprovement,
                ConfirmLockPreTranslated = this.ConfirmLockPreTranslated,
                ConfirmLockUnambiguousMatchesOnly = this.ConfirmLockUnambiguousMatchesOnly,
                FinalTranslationState = this.FinalTranslationState,
                LockPreTranslated = this.LockPreTranslated,
                CreateSnapShotBeforePreTranslate = this.CreateSnapShotBeforePreTranslate,
                NoteToSnapShotBeforePreTranslate = this.NoteToSnapShotBeforePreTranslate,
                CreateSnapShotAfterPreTranslate = this.CreateSnapShotAfterPreTranslate,
                NoteToSnapShotAfterPreTranslate = this.NoteToSnapShotAfterPreTranslate,
                PerformStatistics = this.PerformStatistics,
                PerformStatisticsWithMT = this.PerformStatisticsWithMT,
                UseProjectTMsAndCorpora = this.UseProjectTMsAndCorpora,
                DetailsBySource = this.DetailsBySource,
                CalculateHomogenity = this.CalculateHomogenity,
                CreateProjectTM = this.CreateProjectTM,
                DisableCrossFileRepetition = this.DisableCrossFileRepetition,
                IncludeLockedRows = this.IncludeLockedRows,
                IncludeSpacesInCharCount = this.IncludeSpacesInCharCount,
                RepetitionPreferenceOver100 = this.RepetitionPreferenceOver100,
                TagWordWeight = this.TagWordWeight,
                TagCharWeight = this.TagCharWeight,
                WordCountMode = WordCountMode,
                ShowWeightedCounts = ShowWeightedCounts
            };
        }

        /// <summary>
        /// The argument must be a PreTranslateSettings that also passes the base check. Then every
        /// field is compared, and the fragment assembly object is compared through the helper,
        /// which handles null.
        /// </summary>
        public override bool IsTheSame(AutomatedActionSettingsBase originalData)
        {
            PreTranslateSettings original = originalData as PreTranslateSettings;
            return original != null
                && base.IsTheSame(originalData)
                && this.Acceptance == original.Acceptance
                && this.UseWorkingTM == original.UseWorkingTM
                && this.UseMasterTM == original.UseMasterTM
                && this.UseReferenceTMs == original.UseReferenceTMs
                && this.UseLiveDocsCorpora == original.UseLiveDocsCorpora
                && this.OnlyUnambiguousMatches == original.OnlyUnambiguousMatches
                && this.UseMT == original.UseMT
                && this.UseAIQE == original.UseAIQE
                && this.PerformFragmentAssembling == original.PerformFragmentAssembling
                && this.FragmentAssemblySettingsIsSame(original.FragmentAssemblySettings)
                && this.AutoSplitJoin == original.AutoSplitJoin
                && this.MinSegmentLength == original.MinSegmentLength
                && this.JoinThird == original.JoinThird
                && this.MaxNumberOfSegmentsToJoin == original.MaxNumberOfSegmentsToJoin
                && this.MinMatchImprovement == original.MinMatchImprovement
                && this.ConfirmLockPreTranslated == original.ConfirmLockPreTranslated
                && this.ConfirmLockUnambiguousMatchesOnly == original.ConfirmLockUnambiguousMatchesOnly
                && this.FinalTranslationState == original.FinalTranslationState
                && this.LockPreTranslated == original.LockPreTranslated
                && this.CreateSnapShotBeforePreTranslate == original.CreateSnapShotBeforePreTranslate
                && this.NoteToSnapShotBeforePreTranslate == original.NoteToSnapShotBeforePreTranslate
                && this.CreateSnapShotAfterPreTranslate == original.CreateSnapShotAfterPreTranslate
                && this.NoteToSnapShotAfterPreTranslate == original.NoteToSnapShotAfterPreTranslate
                && this.PerformStatistics == original.PerformStatistics
                && this.PerformStatisticsWithMT == original.PerformStatisticsWithMT
                && this.UseProjectTMsAndCorpora == original.UseProjectTMsAndCorpora
                && this.DetailsBySource == original.DetailsBySource
                && this.CalculateHomogenity == original.CalculateHomogenity
                && this.CreateProjectTM == original.CreateProjectTM
                && this.DisableCrossFileRepetition == original.DisableCrossFileRepetition
                && this.IncludeLockedRows == original.IncludeLockedRows
                && this.IncludeSpacesInCharCount == original.IncludeSpacesInCharCount
                && this.RepetitionPreferenceOver100 == original.RepetitionPreferenceOver100
                && this.TagWordWeight == original.TagWordWeight
                && this.TagCharWeight == original.TagCharWeight
                && this.ShowWeightedCounts == original.ShowWeightedCounts
                && this.WordCountMode == original.WordCountMode;
        }

        /// <summary>
        /// Two null objects count as the same, and a null object here against a set object in the
        /// argument counts as different. Otherwise the comparison is left to
        /// FragAssSettings.IsTheSame, which returns false when the argument is null. The result is
        /// symmetric: for example, a set object here and a null argument also gives false.
        /// </summary>
        private bool FragmentAssemblySettingsIsSame(FragAssSettings originalFragmentAssemblySettings)
        {
            if (this.FragmentAssemblySettings == null && originalFragmentAssemblySettings == null)
            {// None is set so they are the same.
                return true;
            }
            
            if (FragmentAssemblySettings == null)
            {// One is set so they are not the same.
                return false;
            }

            return this.FragmentAssemblySettings.IsTheSame(originalFragmentAssemblySettings);
        }

        public override bool IsEmpty { get { return false; } }
    }


    /// <summary>
    /// Holds the fragment assembly options that PreTranslateSettings owns. It does not derive from
    /// AutomatedActionSettingsBase, so it has no scope or emptiness of its own.
    /// </summary>
    [Serializable]
    public class FragAssSettings
    {
        public bool IncludeTB;
        public bool IncludeAT;
        public bool IncludeNum;
        public bool IncludeNT;
        public bool IncludeFrag;
        public MatchCoverageType CoverageType;
        public int MinCoverage;
        public bool ExcludeSource;
        /// <summary>
        /// The constructor sets true, but older data that lacks the field loads as false.
        /// </summary>
        [OptionalField]
        public bool ChangeCase;

        public FragAssSettings()
        {
            this.IncludeTB = true;
            this.IncludeAT = true;
            this.IncludeNum = true;
            this.IncludeNT = true;
            this.IncludeFrag = true;
            this.CoverageType = MatchCoverageType.NotFull;
            this.MinCoverage = 50;
            this.ExcludeSource = false;
            this.ChangeCase = true;
        }

        /// <summary>
        /// The copy has every field set from this object, so later changes to either object do not
        /// reach the other.
        /// </summary>
        public FragAssSettings Clone()
        {
            return new FragAssSettings
            {
                IncludeTB = IncludeTB,
                IncludeAT = IncludeAT,
                IncludeNum = IncludeNum,
                IncludeNT = IncludeNT,
                IncludeFrag = IncludeFrag,
                CoverageType = CoverageType,
                MinCoverage = MinCoverage,
                ExcludeSource = ExcludeSource,
                ChangeCase = ChangeCase
            };
        }

        /// <summary>
        /// This returns false for a null argument and otherwise compares all nine fields.
        /// </summary>
        public bool IsTheSame(FragAssSettings originalSettings)
        {
            return originalSettings != null
                && this.IncludeAT == originalSettings.IncludeAT
                && this.IncludeFrag == originalSettings.IncludeFrag
                && this.IncludeNT == originalSettings.IncludeNT
                && this.IncludeNum == originalSettings.IncludeNum
                && this.IncludeTB == originalSettings.IncludeTB
                && this.CoverageType == originalSettings.CoverageType
                && this.MinCoverage == originalSettings.MinCoverage
                && this.ExcludeSource == originalSettings.ExcludeSource
                && this.ChangeCase == originalSettings.ChangeCase;
        }
    }
}
