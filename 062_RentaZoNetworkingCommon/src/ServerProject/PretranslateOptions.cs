using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AIQE;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Pre-translation options sent with a server pre-translation job: hit acceptance, fragment assembly, joining,
	/// confirm/lock, snapshots, and the TM/corpus settings the server looks up with (per resource by Guid).
	/// </summary>
	[Serializable]
	public class PretranslateOptions
	{
		public PreTranslateAcceptance Acceptance;
		// Incremental keeps existing translations, Destructive overwrites them (160's SAPreTranslateController sets it from its form).
		public PreTranslateMode Mode;
		public bool OnlyUnambiguousMatches;
		public FragAssSettings FragmentAssemblySettings;
		public List<ImmersiveNumberSettings> NumberRecognizerSettings;
		public ImmersiveNumberSettings SourceDefaultNumberSettings;
		public bool AutoSplitJoin;
		public int MaxNumberOfSegmentsToJoin;
		public int MinMatchImprovement;
		public int MinSegmentLength;
		public bool PerformStatistics;
		public bool UseMT;
		public bool UseAIQE;
		public int GoodMatchRate;
		public int MatchThreshold;
		public bool CreateSnapShotBeforePretranslate;
		public string NoteToSnapShotBeforePretranslate;
		public bool CreateSnapShotAfterPretranslate;
		public string NoteToSnapShotAfterPretranslate;
		public StateToConfirmAndLock ConfirmLockPretranslated;
		public bool ConfirmLockUnambiguousMatchesOnly;
		public bool LockPretranslated;
		public MTInsertedMatchConfirmLockOptions MTInsertedMatchConfirmLockOptions;
		public ExpectedFinalTranslationState FinalTranslationState;
		public bool FinalTranslationStateConfirmedReviewer1;
		public TMSettings ProjectTMSettings;
		public Dictionary<Guid, TMSettings> TMSettingsForTMs;
		public CorpusSettings ProjectCorpusSettings;
		public Dictionary<Guid, CorpusSettings> CorpusSettings;
		public List<RentaZo.TranslationEnvironment.Common.MT.SelectedMTLanguagePluginPair> SelectedMTPlugins;
		public List<SelectedMTLanguageAIQEPair> SelectedAIQEProviders;
		public PreTransFilter ResourceFilter;

		/// <summary>
		/// The state the pre-translated rows get; RentaZo.Common's state enum names Reviewer1Confirmed itself, so
		/// this reads and writes FinalTranslationState.
		/// </summary>
		public ExpectedFinalTranslationState FinalTranslationStateEx
		{
			get { return FinalTranslationState; }
			set { FinalTranslationState = value; }
		}
	}
}
