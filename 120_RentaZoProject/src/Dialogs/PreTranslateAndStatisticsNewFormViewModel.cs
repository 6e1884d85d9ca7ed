using System;
using System.Linq;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.MT.DTO;
using RentaZo.TranslationEnvironment.MT.GUI.MultiLanguageMTSelector;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Dialogs
{
	/// <summary>
	/// The state of the pre-translate and statistics dialog (PreTranslateAndStatisticsNewForm and its
	/// PreTranslateLookupSettingsControl): the options of an interactive run (PreTranslateOptions and
	/// StatisticsOptions) or of a template's automated action (PreTranslateSettings), loaded into the
	/// controls' values and stored back on OK. Written from its callers (the form, the lookup control,
	/// PreTranslateAndStatisticsController, SPPreTranslateController, AutomatedActionConfigurationFactory);
	/// no part holds it.
	/// </summary>
	public class PreTranslateAndStatisticsNewFormViewModel : IDisposable
	{
		public enum PreTranslateTypes
		{
			Local,
			Online,
			LocalAutomatedAction,
			OnlineAutomatedAction
		}

		/// <summary>
		/// The values of the lookup settings' controls.
		/// </summary>
		public class LookupSettingControlsData
		{
			public bool RbExactMatchIsChecked { get; set; }
			public bool RbExactMatchIsEnabled { get; set; } = true;
			public bool RbExactMatchWithContextIsChecked { get; set; }
			public bool RbExactMatchWithContextIsEnabled { get; set; } = true;
			public bool RbGoodMatchIsChecked { get; set; }
			public bool RbGoodMatchIsEnabled { get; set; } = true;
			public bool RbAnyMatchIsChecked { get; set; }
			public bool RbAnyMatchIsEnabled { get; set; } = true;
			public bool CbOnlyUnambiguousMatchesIsChecked { get; set; }
			public bool CbOnlyUnambiguousMatchesIsEnabled { get; set; } = true;

			public bool PlSelectTMsAndCorporaIsVisible { get; set; } = true;
			public bool LlSelectTMsAndCorporaIsVisible { get; set; } = true;
			public bool LlSelectTMsAndCorporaIsEnable { get; set; } = true;
			public bool LbTMsAndCorporaCountIsVisible { get; set; } = true;
			public string LbTMsAndCorporaCountText { get; set; }
			public bool CbUseWorkingTMIsChecked { get; set; } = true;
			public bool CbUseWorkingTMIsEnabled { get; set; } = true;
			public bool CbUseWorkingTMIsVisible { get; set; }
			public bool CbUseMasterTMIsChecked { get; set; } = true;
			public bool CbUseMasterTMIsEnabled { get; set; } = true;
			public bool CbUseMasterTMIsVisible { get; set; }
			public bool CbUseReferenceTMsIsChecked { get; set; } = true;
			public bool CbUseReferenceTMsIsEnabled { get; set; } = true;
			public bool CbUseReferenceTMsIsVisible { get; set; }
			public bool CbUseLiveDocsCorporaIsChecked { get; set; } = true;
			public bool CbUseLiveDocsCorporaIsEnabled { get; set; } = true;
			public bool CbUseLiveDocsCorporaIsVisible { get; set; }

			public bool PlMachineTranslationIsVisible { get; set; } = true;
			public bool CbUseMTIsChecked { get; set; }
			public bool CbUseMTIsEnabled { get; set; } = true;
			public bool CbUseMTIsVisible { get; set; } = true;
			public bool MultiLanguageMTSelectorControlIsVisible { get; set; } = true;
			public bool CbUseAIQEIsChecked { get; set; }
			public bool CbUseAIQEIsEnabled { get; set; } = true;
			public bool CbUseAIQEIsVisible { get; set; } = true;
			public bool LbAIQEUseWarningIsVisible { get; set; }
			public bool PlMTAnalIsVisible { get; set; } = true;
			public bool PlMTAnalIsEnabled { get; set; } = true;
			public bool LlConfigMTIsVisible { get; set; } = true;
			public bool LlSelectMTPluginsIsVisible { get; set; } = true;
			public bool LlSelectMTPluginsIsEnabled { get; set; } = true;
			public bool LbMTMaxWordsIsVisible { get; set; }
			public bool LbMTMaxWordsIsEnable { get; set; } = true;
			public string LbMTMaxWordsText { get; set; }
			public bool LbMTPluginsCountIsVisible { get; set; }
			public string LbMTPluginsCountText { get; set; }

			public bool PlFragmentAssemblyIsVisible { get; set; } = true;
			public int PlFragmentAssemblyHeight { get; set; }
			public bool CbFragmentSearchIsChecked { get; set; }
			public bool CbFragmentSearchIsEnabled { get; set; } = true;
			public bool LlFragAssSettingsIsEnabled { get; set; }
		}

		/// <summary>The lookup control asks to reload its controls from LookupSettingControlsDatas.</summary>
		public event Action RefreshLookupSettingByViewMoldel;
		/// <summary>The lookup control hides its fragment assembly panel (servers below the minimum version).</summary>
		public event Action DisableFragmentAssemblySettings;
		/// <summary>The user asked to configure the MT plugins: the form closes with Abort.</summary>
		public event Action ConfigureMTPluginClicked;
		/// <summary>The segmentation box's states changed (GbAutoJoinSplitIsEnabled, CbAutoSplitJoinIs*).</summary>
		public event Action TMDrivenSegmentationStatesChanged;
		/// <summary>Automated actions only: whether OK may be pressed.</summary>
		public event Action<bool> SetBtnOkEnability;

		public PreTranslateAndStatisticsNewFormViewModel(PreTranslateTypes preTranslateType, IPreTranslateAndStatisticsSettings settings,
			bool supportsPreTransWithSubsetOfResources, bool supportsStatisticsWithMt, string targetLangCode, object projectDocument,
			bool isWizardStepInPms = false)
		{
			PreTranslateType = preTranslateType;
			SupportsPreTransWithSubsetOfResources = supportsPreTransWithSubsetOfResources;
			SupportsStatisticsWithMt = supportsStatisticsWithMt;
			TargetLangCode = targetLangCode;
			ProjectDocument = projectDocument as ProjectDocument;
			ServerProjectDocument = projectDocument as ServerProjectDocument;
			ShowAllTemplateProperties = !isWizardStepInPms;

			if (IsAutomatedActionSettings)
			{
				AutomatedActionSettings = settings as PreTranslateSettings;
			}
			else
			{
				PretransOptions = settings as PreTranslateOptions;
				if (PretransOptions != null)
				{
					initGuiFromPretransOptions();
				}
			}
			SetLookupEnabledStates();
		}

		#region Kind of run

		public PreTranslateTypes PreTranslateType { get; }
		public bool IsLocal => PreTranslateType == PreTranslateTypes.Local;
		public bool IsOnline => PreTranslateType == PreTranslateTypes.Online;
		public bool IsLocalAutomatedAction => PreTranslateType == PreTranslateTypes.LocalAutomatedAction;
		public bool IsOnlineAutomatedAction => PreTranslateType == PreTranslateTypes.OnlineAutomatedAction;
		public bool IsAutoAction => IsLocalAutomatedAction || IsOnlineAutomatedAction;
		public bool IsAutomatedActionSettings => IsAutoAction;

		public bool SupportsPreTransWithSubsetOfResources { get; }
		public bool SupportsStatisticsWithMt { get; }
		public string TargetLangCode { get; }
		public ProjectDocument ProjectDocument { get; }
		public ServerProjectDocument ServerProjectDocument { get; }
		public bool ShowAllTemplateProperties { get; }

		#endregion

		#region Options

		public PreTranslateOptions PretransOptions { get; set; }
		public PreTranslateSettings AutomatedActionSettings { get; }
		internal AutoJoinSplitSettingsForm.SplitJoinSettings AutomatedSplitJoinSettings { get; set; }

		private StatisticsOptions statisticsOptions;
		/// <summary>
		/// The statistics options of an interactive run; setting them loads the statistics tab's values.
		/// </summary>
		public StatisticsOptions StatisticsOptions
		{
			get => statisticsOptions;
			set
			{
				statisticsOptions = value;
				if (value != null)
				{
					InitGuiFromStatisticsOptions();
				}
			}
		}

		public Scope Scope { get; private set; } = Scope.Project;
		public ScopeSelectionControl ScopeSelector { get; set; }
		public Guid[] SelectedDocOrDivisionGuids { get; set; }
		public bool EnableVersioning { get; set; } = true;
		public bool MtDisabled { get; set; }

		/// <summary>The per-language MT plugin selector of the legacy lookup control (null with the newer one).</summary>
		public MultiLanguageMTSelector MultiLanguageMTSelector { get; set; }

		public bool IsCheckedPerformStatistics { get; private set; }
		public bool IsCheckedCreateProjectTM { get; private set; }

		/// <summary>
		/// True when the resource filter selects neither TMs nor corpora.
		/// </summary>
		public bool HasNoResources
		{
			get
			{
				PreTransFilter filter = PretransOptions?.ResourceFilter;
				return filter != null && filter.TMFilter != null && filter.TMFilter.Length == 0
					&& filter.Corpora != null && filter.Corpora.Length == 0;
			}
		}

		#endregion

		#region Control values

		public LookupSettingControlsData LookupSettingControlsDatas { get; } = new LookupSettingControlsData();

		public bool GbScopeIsVisible { get; set; } = true;
		public bool GbAutoJoinSplitIsEnabled { get; set; } = true;
		public bool CbAutoSplitJoinIsChecked { get; set; }
		public bool CbAutoSplitJoinIsEnabled { get; set; } = true;
		public bool LlAutoJoinSplitOptionsIsEnabled { get; set; }

		public bool RbNoStatusChangeIsChecked { get; set; } = true;
		public bool RbChangeIceSpiceContextIsChecked { get; set; }
		public bool RbChangeContextIsChecked { get; set; }
		public bool RbChangeExactIsChecked { get; set; }
		public bool CbChangeOnlyUnambiguousIsChecked { get; set; }
		public bool CbChangeOnlyUnambiguousIsEnabled { get; set; }
		public bool RbStatusPretransIsChecked { get; set; }
		public bool RbStatusPretransIsEnabled { get; set; }
		public bool RbStatusConfirmedIsChecked { get; set; }
		public bool RbStatusConfirmedIsEnabled { get; set; }
		public bool RbStatusProofreadIsChecked { get; set; }
		public bool RbStatusProofreadIsEnabled { get; set; }
		public bool RbStatusRev1ConfirmedIsChecked { get; set; }
		public bool RbStatusRev1ConfirmedIsEnabled { get; set; }
		public bool CbStatusLockedIsChecked { get; set; }
		public bool CbStatusLockedIsEnabled { get; set; }

		public bool CbMinorVersionBeforeIsChecked { get; set; }
		public bool TxtNoteBeforeIsEnabled { get; set; }
		public string TxtNoteBeforeText { get; set; }
		public bool CbMinorVersionAfterIsChecked { get; set; }
		public bool TxtNoteAfterIsEnabled { get; set; }
		public string TxtNoteAfterText { get; set; }

		public bool CbPerformStatisticsIsChecked { get; set; }
		public bool CbPerformStatisticsWithMtIsChecked { get; set; }
		public bool GbAnalysisIsEnabled { get; set; } = true;
		public bool CbProjectTMsAndCorporaIsChecked { get; set; } = true;
		public bool CbTMCorpusDetailsIsChecked { get; set; } = true;
		public bool CbTMCorpusDetailsIsEnabled { get; set; } = true;
		public bool CbHomogenityIsChecked { get; set; }
		public bool CbHomogenityIsEnabled { get; set; } = true;
		public bool CbCreateProjectTMIsChecked { get; set; }
		public bool CbIncludeLockedRowsIsChecked { get; set; } = true;
		public bool CbIncludeLockedRowsIsEnabled { get; set; } = true;
		public bool CbIncludeSpacesIsChecked { get; set; }
		public bool CbIncludeSpacesIsEnabled { get; set; } = true;
		public bool CbShowWeightedCountsIsChecked { get; set; }
		public bool CbRepetitionPreferenceOver100IsChecked { get; set; } = true;
		public bool CbCrossFileRepetitionIsChecked { get; set; }
		public bool RbRentaZoIsChecked { get; set; } = true;
		public bool RbTradosIsChecked { get; set; }
		public string TbTagWordWeightText { get; set; } = "0.00";
		public bool TbTagWordWeightIsEnabled { get; set; } = true;
		public string TbTagCharWeightText { get; set; } = "0.00";
		public bool TbTagCharWeightIsEnabled { get; set; } = true;

		public bool IsAutoSplitJoinCheckedAndEnabled()
		{
			return CbAutoSplitJoinIsChecked && CbAutoSplitJoinIsEnabled && GbAutoJoinSplitIsEnabled;
		}

		#endregion

		#region Loading

		private void initGuiFromPretransOptions()
		{
			PreTranslateOptions options = PretransOptions;
			loadAcceptance(options.Acceptance);
			LookupSettingControlsDatas.CbOnlyUnambiguousMatchesIsChecked = options.OnlyUnambiguousMatches;
			LookupSettingControlsDatas.CbUseMTIsChecked = options.UseMT;
			LookupSettingControlsDatas.CbUseAIQEIsChecked = options.UseAIQE;
			LookupSettingControlsDatas.CbFragmentSearchIsChecked = options.FragmentAssemblySettings != null;
			CbAutoSplitJoinIsChecked = options.AutoSplitJoin;
			LlAutoJoinSplitOptionsIsEnabled = options.AutoSplitJoin;

			loadConfirmLock(options.ConfirmLockPretranslated, options.ConfirmLockUnambiguousMatchesOnly, options.LockPretranslated, options.FinalTranslationState);

			CbMinorVersionBeforeIsChecked = TxtNoteBeforeIsEnabled = options.CreateSnapShotBeforePretranslate;
			TxtNoteBeforeText = options.NoteToSnapShotBeforePretranslate;
			CbMinorVersionAfterIsChecked = TxtNoteAfterIsEnabled = options.CreateSnapShotAfterPretranslate;
			TxtNoteAfterText = options.NoteToSnapShotAfterPretranslate;

			CbPerformStatisticsIsChecked = options.PerformStatistics;
			CbPerformStatisticsWithMtIsChecked = options.PerformStatisticsWithMt;
		}

		private void loadAcceptance(PreTranslateAcceptance acceptance)
		{
			LookupSettingControlsDatas.RbExactMatchIsChecked = acceptance == PreTranslateAcceptance.ExactMatch;
			LookupSettingControlsDatas.RbExactMatchWithContextIsChecked = acceptance == PreTranslateAcceptance.ExactMatchWithContext;
			LookupSettingControlsDatas.RbGoodMatchIsChecked = acceptance == PreTranslateAcceptance.GoodMatch;
			LookupSettingControlsDatas.RbAnyMatchIsChecked = acceptance == PreTranslateAcceptance.AnyMatch;
		}

		private void loadConfirmLock(StateToConfirmAndLock confirmLock, bool unambiguousOnly, bool lockRows, ExpectedFinalTranslationState finalState)
		{
			RbNoStatusChangeIsChecked = confirmLock == StateToConfirmAndLock.None;
			RbChangeExactIsChecked = confirmLock == StateToConfirmAndLock.ExactMatch;
			RbChangeContextIsChecked = confirmLock == StateToConfirmAndLock.ExactMatchWithContext;
			RbChangeIceSpiceContextIsChecked = confirmLock == StateToConfirmAndLock.ExactMatchWithIceSpiceContext;
			CbChangeOnlyUnambiguousIsChecked = unambiguousOnly;
			CbStatusLockedIsChecked = lockRows;
			RbStatusPretransIsChecked = finalState == ExpectedFinalTranslationState.Pretranslated;
			RbStatusConfirmedIsChecked = finalState == ExpectedFinalTranslationState.Confirmed;
			RbStatusProofreadIsChecked = finalState == ExpectedFinalTranslationState.Proofread;
			RbStatusRev1ConfirmedIsChecked = finalState == ExpectedFinalTranslationState.Reviewer1Confirmed;
		}

		/// <summary>
		/// Loads the statistics tab's values from StatisticsOptions.
		/// </summary>
		public void InitGuiFromStatisticsOptions()
		{
			StatisticsOptions options = statisticsOptions;
			if (options == null)
			{
				return;
			}
			CbProjectTMsAndCorporaIsChecked = options.Analysis;
			CbTMCorpusDetailsIsChecked = options.AnalysisBySource;
			CbTMCorpusDetailsIsEnabled = options.Analysis;
			CbHomogenityIsChecked = options.Homogeneity;
			CbIncludeLockedRowsIsChecked = options.IncludeLockedRows;
			CbIncludeSpacesIsChecked = options.IncludeWhitespaceCharCounts;
			CbShowWeightedCountsIsChecked = options.ShowWeightedCounts;
			CbRepetitionPreferenceOver100IsChecked = options.RepetitionPreferenceOver100;
			CbCrossFileRepetitionIsChecked = !options.DisableCrossFileRepetition;
			// Only 2 is the TRADOS-like count; any other value is the program's own.
			RbTradosIsChecked = options.WordCountMode == 2;
			RbRentaZoIsChecked = !RbTradosIsChecked;
			TbTagWordWeightText = options.TagWordWeightString;
			TbTagCharWeightText = options.TagCharWeightString;
		}

		/// <summary>
		/// Loads every tab's values from the automated action's settings.
		/// </summary>
		public void InitGuiFromAutomatedActionSettings(bool supportsPreTransWithSubsetOfResources)
		{
			PreTranslateSettings settings = AutomatedActionSettings;
			if (settings == null)
			{
				return;
			}
			loadAcceptance(settings.Acceptance);
			LookupSettingControlsDatas.CbOnlyUnambiguousMatchesIsChecked = settings.OnlyUnambiguousMatches;
			LookupSettingControlsDatas.CbUseMTIsChecked = settings.UseMT;
			LookupSettingControlsDatas.CbUseAIQEIsChecked = settings.UseAIQE;
			LookupSettingControlsDatas.CbFragmentSearchIsChecked = settings.PerformFragmentAssembling;
			if (supportsPreTransWithSubsetOfResources)
			{
				LookupSettingControlsDatas.CbUseWorkingTMIsVisible = LookupSettingControlsDatas.CbUseMasterTMIsVisible
					= LookupSettingControlsDatas.CbUseReferenceTMsIsVisible = LookupSettingControlsDatas.CbUseLiveDocsCorporaIsVisible = true;
			}
			LookupSettingControlsDatas.CbUseWorkingTMIsChecked = settings.UseWorkingTM;
			LookupSettingControlsDatas.CbUseMasterTMIsChecked = settings.UseMasterTM;
			LookupSettingControlsDatas.CbUseReferenceTMsIsChecked = settings.UseReferenceTMs;
			LookupSettingControlsDatas.CbUseLiveDocsCorporaIsChecked = settings.UseLiveDocsCorpora;
			CbAutoSplitJoinIsChecked = settings.AutoSplitJoin;
			LlAutoJoinSplitOptionsIsEnabled = settings.AutoSplitJoin;

			loadConfirmLock(settings.ConfirmLockPreTranslated, settings.ConfirmLockUnambiguousMatchesOnly, settings.LockPreTranslated, settings.FinalTranslationState);

			CbMinorVersionBeforeIsChecked = TxtNoteBeforeIsEnabled = settings.CreateSnapShotBeforePreTranslate;
			TxtNoteBeforeText = settings.NoteToSnapShotBeforePreTranslate;
			CbMinorVersionAfterIsChecked = TxtNoteAfterIsEnabled = settings.CreateSnapShotAfterPreTranslate;
			TxtNoteAfterText = settings.NoteToSnapShotAfterPreTranslate;

			CbPerformStatisticsIsChecked = settings.PerformStatistics;
			CbPerformStatisticsWithMtIsChecked = settings.PerformStatisticsWithMT;
			CbProjectTMsAndCorporaIsChecked = settings.UseProjectTMsAndCorpora;
			CbTMCorpusDetailsIsChecked = settings.DetailsBySource;
			CbTMCorpusDetailsIsEnabled = settings.UseProjectTMsAndCorpora;
			CbHomogenityIsChecked = settings.CalculateHomogenity;
			CbCreateProjectTMIsChecked = settings.CreateProjectTM;
			CbIncludeLockedRowsIsChecked = settings.IncludeLockedRows;
			CbIncludeSpacesIsChecked = settings.IncludeSpacesInCharCount;
			CbShowWeightedCountsIsChecked = settings.ShowWeightedCounts;
			CbRepetitionPreferenceOver100IsChecked = settings.RepetitionPreferenceOver100;
			CbCrossFileRepetitionIsChecked = !settings.DisableCrossFileRepetition;
			RbTradosIsChecked = settings.WordCountMode == 2;
			RbRentaZoIsChecked = !RbTradosIsChecked;
			TbTagWordWeightText = settings.TagWordWeight.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
			TbTagCharWeightText = settings.TagCharWeight.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);

			SetLookupEnabledStates();
			SetBtnOkEnability?.Invoke(true);
		}

		#endregion

		#region Storing

		private PreTranslateAcceptance storedAcceptance()
		{
			if (LookupSettingControlsDatas.RbExactMatchWithContextIsChecked)
				return PreTranslateAcceptance.ExactMatchWithContext;
			if (LookupSettingControlsDatas.RbGoodMatchIsChecked)
				return PreTranslateAcceptance.GoodMatch;
			if (LookupSettingControlsDatas.RbAnyMatchIsChecked)
				return PreTranslateAcceptance.AnyMatch;
			return PreTranslateAcceptance.ExactMatch;
		}

		private StateToConfirmAndLock storedConfirmLock()
		{
			if (RbChangeExactIsChecked)
				return StateToConfirmAndLock.ExactMatch;
			if (RbChangeContextIsChecked)
				return StateToConfirmAndLock.ExactMatchWithContext;
			if (RbChangeIceSpiceContextIsChecked)
				return StateToConfirmAndLock.ExactMatchWithIceSpiceContext;
			return StateToConfirmAndLock.None;
		}

		private ExpectedFinalTranslationState storedFinalState(ExpectedFinalTranslationState current)
		{
			if (RbNoStatusChangeIsChecked)
				return ExpectedFinalTranslationState.NoChange;
			if (RbStatusPretransIsChecked)
				return ExpectedFinalTranslationState.Pretranslated;
			if (RbStatusConfirmedIsChecked)
				return ExpectedFinalTranslationState.Confirmed;
			if (RbStatusProofreadIsChecked)
				return ExpectedFinalTranslationState.Proofread;
			if (RbStatusRev1ConfirmedIsChecked)
				return ExpectedFinalTranslationState.Reviewer1Confirmed;
			return current;
		}

		private bool onlyUnambiguousStored(PreTranslateAcceptance acceptance)
		{
			// The unambiguous-only flag survives only for the two exact kinds.
			return LookupSettingControlsDatas.CbOnlyUnambiguousMatchesIsChecked
				&& (acceptance == PreTranslateAcceptance.ExactMatch || acceptance == PreTranslateAcceptance.ExactMatchWithContext);
		}

		/// <summary>
		/// Stores the lookup, segmentation, confirm/lock and versioning values in PretransOptions.
		/// </summary>
		public void StoreGuiInPretransOptions()
		{
			PreTranslateOptions options = PretransOptions;
			if (options == null)
			{
				return;
			}
			options.Acceptance = storedAcceptance();
			options.OnlyUnambiguousMatches = onlyUnambiguousStored(options.Acceptance);
			options.FragmentAssemblySettings = LookupSettingControlsDatas.CbFragmentSearchIsChecked && LookupSettingControlsDatas.CbFragmentSearchIsEnabled
				? TheFragmentAssemblySettings.GetSettings()
				: null;
			options.UseMT = LookupSettingControlsDatas.CbUseMTIsChecked && LookupSettingControlsDatas.CbUseMTIsEnabled && !MtDisabled;
			options.UseAIQE = options.UseMT && LookupSettingControlsDatas.CbUseAIQEIsChecked;
			options.AutoSplitJoin = IsAutoSplitJoinCheckedAndEnabled();
			if (MultiLanguageMTSelector != null && options.UseMT)
			{
				options.SelectedMTPlugins = MultiLanguageMTSelector.SelectedMTPlugins();
			}

			options.ConfirmLockPretranslated = storedConfirmLock();
			options.ConfirmLockUnambiguousMatchesOnly = CbChangeOnlyUnambiguousIsChecked;
			options.LockPretranslated = CbStatusLockedIsChecked;
			options.FinalTranslationState = storedFinalState(options.FinalTranslationState);

			options.CreateSnapShotBeforePretranslate = CbMinorVersionBeforeIsChecked;
			options.NoteToSnapShotBeforePretranslate = TxtNoteBeforeText;
			options.CreateSnapShotAfterPretranslate = CbMinorVersionAfterIsChecked;
			options.NoteToSnapShotAfterPretranslate = TxtNoteAfterText;
		}

		/// <summary>
		/// Stores the statistics tab's values in StatisticsOptions.
		/// </summary>
		public void StoreGuiInStatisticsOptions()
		{
			StatisticsOptions options = statisticsOptions;
			if (options == null)
			{
				return;
			}
			options.Analysis = CbProjectTMsAndCorporaIsChecked;
			options.AnalysisBySource = CbTMCorpusDetailsIsChecked;
			options.Homogeneity = CbHomogenityIsChecked;
			options.IncludeLockedRows = CbIncludeLockedRowsIsChecked;
			options.IncludeWhitespaceCharCounts = CbIncludeSpacesIsChecked;
			options.ShowWeightedCounts = CbShowWeightedCountsIsChecked;
			options.RepetitionPreferenceOver100 = CbRepetitionPreferenceOver100IsChecked;
			options.DisableCrossFileRepetition = !CbCrossFileRepetitionIsChecked;
			options.WordCountMode = (short)(RbTradosIsChecked ? 2 : 1);
			options.TagWordWeightString = TbTagWordWeightText;
			options.TagCharWeightString = TbTagCharWeightText;
		}

		/// <summary>
		/// Stores every tab's values in the automated action's settings.
		/// </summary>
		public void StoreGuiInAutomatedActionSettings()
		{
			PreTranslateSettings settings = AutomatedActionSettings;
			if (settings == null)
			{
				return;
			}
			settings.Acceptance = storedAcceptance();
			settings.OnlyUnambiguousMatches = onlyUnambiguousStored(settings.Acceptance);
			settings.UseMT = LookupSettingControlsDatas.CbUseMTIsChecked && LookupSettingControlsDatas.CbUseMTIsEnabled;
			settings.UseAIQE = LookupSettingControlsDatas.CbUseAIQEIsChecked;
			settings.PerformFragmentAssembling = LookupSettingControlsDatas.CbFragmentSearchIsChecked && LookupSettingControlsDatas.CbFragmentSearchIsEnabled;
			settings.UseWorkingTM = LookupSettingControlsDatas.CbUseWorkingTMIsChecked;
			settings.UseMasterTM = LookupSettingControlsDatas.CbUseMasterTMIsChecked;
			settings.UseReferenceTMs = LookupSettingControlsDatas.CbUseReferenceTMsIsChecked;
			settings.UseLiveDocsCorpora = LookupSettingControlsDatas.CbUseLiveDocsCorporaIsChecked;
			settings.AutoSplitJoin = IsAutoSplitJoinCheckedAndEnabled();
			if (AutomatedSplitJoinSettings != null)
			{
				settings.MinSegmentLength = AutomatedSplitJoinSettings.MinSegmentLength;
				settings.MaxNumberOfSegmentsToJoin = AutomatedSplitJoinSettings.MaxNumberOfSegmentsToJoin;
				settings.MinMatchImprovement = AutomatedSplitJoinSettings.MinMatchImprovement;
			}

			settings.ConfirmLockPreTranslated = storedConfirmLock();
			settings.ConfirmLockUnambiguousMatchesOnly = CbChangeOnlyUnambiguousIsChecked;
			settings.LockPreTranslated = CbStatusLockedIsChecked;
			settings.FinalTranslationState = storedFinalState(settings.FinalTranslationState);

			settings.CreateSnapShotBeforePreTranslate = CbMinorVersionBeforeIsChecked;
			settings.NoteToSnapShotBeforePreTranslate = TxtNoteBeforeText;
			settings.CreateSnapShotAfterPreTranslate = CbMinorVersionAfterIsChecked;
			settings.NoteToSnapShotAfterPreTranslate = TxtNoteAfterText;

			settings.UseProjectTMsAndCorpora = CbProjectTMsAndCorporaIsChecked;
			settings.DetailsBySource = CbTMCorpusDetailsIsChecked;
			settings.CalculateHomogenity = CbHomogenityIsChecked;
			settings.IncludeLockedRows = CbIncludeLockedRowsIsChecked;
			settings.IncludeSpacesInCharCount = CbIncludeSpacesIsChecked;
			settings.ShowWeightedCounts = CbShowWeightedCountsIsChecked;
			settings.RepetitionPreferenceOver100 = CbRepetitionPreferenceOver100IsChecked;
			settings.DisableCrossFileRepetition = !CbCrossFileRepetitionIsChecked;
			settings.WordCountMode = (short)(RbTradosIsChecked ? 2 : 1);
			double weight;
			if (double.TryParse(TbTagWordWeightText, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out weight))
				settings.TagWordWeight = weight;
			if (double.TryParse(TbTagCharWeightText, System.Globalization.NumberStyles.AllowDecimalPoint, System.Globalization.CultureInfo.InvariantCulture, out weight))
				settings.TagCharWeight = weight;
		}

		public void StorePerformStatistics()
		{
			IsCheckedPerformStatistics = CbPerformStatisticsIsChecked;
			if (PretransOptions != null)
				PretransOptions.PerformStatistics = CbPerformStatisticsIsChecked;
			if (AutomatedActionSettings != null)
				AutomatedActionSettings.PerformStatistics = CbPerformStatisticsIsChecked;
		}

		public void StorePerformStatisticsWithMt()
		{
			bool withMt = CbPerformStatisticsWithMtIsChecked && SupportsStatisticsWithMt;
			if (PretransOptions != null)
				PretransOptions.PerformStatisticsWithMt = withMt;
			if (AutomatedActionSettings != null)
				AutomatedActionSettings.PerformStatisticsWithMT = withMt;
		}

		public void StoreCreateProjectTM()
		{
			IsCheckedCreateProjectTM = CbCreateProjectTMIsChecked;
			if (AutomatedActionSettings != null)
				AutomatedActionSettings.CreateProjectTM = CbCreateProjectTMIsChecked;
		}

		#endregion

		#region Behaviour

		/// <summary>
		/// Auto join/split excludes fragment assembly, MT and any match; fragment assembly and MT
		/// exclude each other; only the exact kinds can be limited to unambiguous matches.
		/// </summary>
		public void SetLookupEnabledStates()
		{
			LookupSettingControlsData d = LookupSettingControlsDatas;
			bool autoSplitJoin = IsAutoSplitJoinCheckedAndEnabled();
			d.CbOnlyUnambiguousMatchesIsEnabled = d.RbExactMatchIsChecked || d.RbExactMatchWithContextIsChecked;

			d.CbFragmentSearchIsEnabled = !autoSplitJoin && !d.CbUseMTIsChecked;
			if (!d.CbFragmentSearchIsEnabled)
				d.CbFragmentSearchIsChecked = false;
			d.LlFragAssSettingsIsEnabled = d.CbFragmentSearchIsChecked;

			// Reads the fragment box after it may have been cleared above.
			d.CbUseMTIsEnabled = !autoSplitJoin && !d.CbFragmentSearchIsChecked && !MtDisabled;
			if (!d.CbUseMTIsEnabled)
				d.CbUseMTIsChecked = false;
			d.CbUseAIQEIsEnabled = d.CbUseMTIsChecked;

			d.RbAnyMatchIsEnabled = !autoSplitJoin;
			if (!d.RbAnyMatchIsEnabled && d.RbAnyMatchIsChecked)
			{
				d.RbAnyMatchIsChecked = false;
				d.RbGoodMatchIsChecked = true;
			}
		}

		/// <summary>
		/// Auto join/split is off for a view as active document and for the selected-documents scopes.
		/// </summary>
		public void ScopeSelectionControl_ScopeChanged(Scope scope)
		{
			Scope = scope;
			bool disableAutoJoinSplit = scope == Scope.SelectedDocuments || scope == Scope.SelectedNamedViews;
			if (scope == Scope.ActiveDocument || scope == Scope.FromCursor || scope == Scope.Selection)
			{
				TranslationDocument activeDoc = ClientApplication.Instance.WindowManager.ActiveDocument as TranslationDocument;
				if (activeDoc != null && (activeDoc.IsDynamicView || activeDoc.IsView))
				{
					disableAutoJoinSplit = true;
				}
			}
			GbAutoJoinSplitIsEnabled = !disableAutoJoinSplit;
			TMDrivenSegmentationStatesChanged?.Invoke();
		}

		/// <summary>
		/// Automated actions choose no MT plugins here: the selector links and counts are hidden.
		/// </summary>
		public void HidePluginSelectorControls()
		{
			LookupSettingControlsDatas.LlSelectMTPluginsIsVisible = false;
			LookupSettingControlsDatas.LbMTPluginsCountIsVisible = false;
		}

		/// <summary>
		/// Fills the per-language MT plugin selector: one row for each target language of the run, with
		/// the MT plugins available for the pair and the plugin chosen last time.
		/// </summary>
		public void OnSetSourceLanguageCodeOfMultiLanguageMTSelectorControl(string sourceLangCode)
		{
			if (MultiLanguageMTSelector == null)
			{
				return;
			}
			MultiLanguageMTSelector.SetSourceLanguageCode(sourceLangCode);
			MultiLanguageMTSelector.Clear();
			foreach (string targetLangCode in targetLangCodes())
			{
				var languagePair = new LanguagePair(sourceLangCode, targetLangCode);
				MultiLanguageMTSelector.AddElement(new Bridarix.Utils.Language(targetLangCode), getEveryMTPluginData(languagePair), PretransOptions?.SelectedMTPluginId(languagePair));
			}
		}

		private System.Collections.Generic.IEnumerable<string> targetLangCodes()
		{
			if (TargetLangCode != null)
				return new[] { TargetLangCode };
			if (ServerProjectDocument != null)
				return ServerProjectDocument.TargetLangCodes;
			return ProjectDocument?.TargetLangCodes ?? new System.Collections.Generic.List<string>();
		}

		private SimplePluginData[] getEveryMTPluginData(LanguagePair languagePair)
		{
			if (ServerProjectDocument != null)
			{
				return new ServerProject.SPPreTranslateRemoteHelper(languagePair, ServerProjectDocument).GetEveryMTPluginData();
			}
			return ProjectDocument?.TranslationEnvironments[languagePair.Target.LangCode].MTHandler.GetEveryMTPluginData(languagePair);
		}

		/// <summary>
		/// Opens the TM and LiveDocs corpus picker on the project's TMs and corpora, grouped under each
		/// target language, with the entries of the current resource filter checked (a filter that is
		/// not set checks every entry); OK stores the checked ones in PretransOptions.ResourceFilter,
		/// which the controllers save in the project's preferences.
		/// </summary>
		public void ShowTMAndCorporaSelectorDialog()
		{
			PreTranslateOptions options = PretransOptions;
			if (options == null)
			{
				return;
			}
			PreTransFilter filter = options.ResourceFilter ?? new PreTransFilter();
			var tmItems = new System.Collections.Generic.List<PreTranslateTMAndCorporaSelector.TMOrCorporaListItemViewModel>();
			var corporaItems = new System.Collections.Generic.List<PreTranslateTMAndCorporaSelector.TMOrCorporaListItemViewModel>();
			System.Collections.Generic.List<System.Tuple<System.Guid, string, string>> tms = projectTMs();
			System.Collections.Generic.List<RentaZo.ReferenceDocuments.Common.CorpusInfo> corpora = projectCorpora();
			bool strictSubLangMatching = ServerProjectDocument != null ? ServerProjectDocument.StrictSubLangMatchingLiveDocs : ProjectDocument.StrictSubLangMatchingLiveDocs;

			foreach (string targetLangCode in targetLangCodes())
			{
				string languageName = new RentaZo.Languages.Language(targetLangCode).DisplayName;
				tmItems.Add(new PreTranslateTMAndCorporaSelector.LanguageViewModel(languageName));
				foreach (var tm in tms.Where(tm => tm.Item2 == targetLangCode))
				{
					bool isChecked = filter.TMFilter == null || filter.TMFilter.Any(f => f.TMGuid == tm.Item1 && f.TargetLangCode == targetLangCode);
					tmItems.Add(new PreTranslateTMAndCorporaSelector.TMOrCorporaViewModel(isChecked, tm.Item1, targetLangCode, tm.Item3));
				}

				corporaItems.Add(new PreTranslateTMAndCorporaSelector.LanguageViewModel(languageName));
				foreach (var corpus in corpora.Where(c => c.Languages.Any(lang => HitLanguageHelper.IsCorpusLanguageUsableForTarget(lang, targetLangCode, strictSubLangMatching))))
				{
					bool isChecked = filter.Corpora == null || filter.Corpora.Any(f => f.CorpusGuid == corpus.Guid && f.TargetLangCode == targetLangCode);
					corporaItems.Add(new PreTranslateTMAndCorporaSelector.TMOrCorporaViewModel(isChecked, corpus.Guid, targetLangCode, corpus.Name));
				}
			}

			System.Guid projectGuid = ServerProjectDocument != null ? ServerProjectDocument.ServerProjectGuid : ProjectDocument.ProjectGuid;
			using (var form = new PreTranslateTMAndCorporaSelector.PreTranslateTMAndCorporaSelectorForm(projectGuid, ServerProjectDocument != null, tmItems, corporaItems))
			{
				if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					options.ResourceFilter = new PreTransFilter(form.SelectedTMs, form.CorporaGuids);
				}
			}
		}

		/// <summary>
		/// The project's TMs as (guid, target language, name): the TMs of the open local project, or the
		/// server project's TMs.
		/// </summary>
		private System.Collections.Generic.List<System.Tuple<System.Guid, string, string>> projectTMs()
		{
			if (ServerProjectDocument != null)
			{
				var serverTMs = ServerProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs;
				var tmsOnServer = RentaZo.TranslationMemory.TMFunctions.ListRemoteTMs(ServerProjectDocument.ServerURLForServerProject, serverTMs.Select(tm => tm.Guid).ToArray());
				return serverTMs
					.Select(tm => System.Tuple.Create(tm.Guid, tm.LanguageCode, tmsOnServer.GlobalInfos.FindByGuid(tm.Guid)?.Name)).ToList();
			}
			return RentaZo.TranslationMemory.ProjectTMManager.Instance.GetProjectInfos().GetAll(tm => true)
				.Select(tm => System.Tuple.Create(tm.Guid, tm.LanguageCode, tm.GlobalInfo.Name)).ToList();
		}

		/// <summary>
		/// The project's LiveDocs corpora: those of the open local project, or the server's published
		/// corpora that the server project uses.
		/// </summary>
		private System.Collections.Generic.List<RentaZo.ReferenceDocuments.Common.CorpusInfo> projectCorpora()
		{
			if (ServerProjectDocument != null)
			{
				var corpusFilter = RentaZo.ReferenceDocuments.Common.CorpusListFilter.NoFilter();
				corpusFilter.IsPublished = true;
				return RentaZo.ReferenceDocuments.CorpusManager.CorpusFunctions.GetCorpusInfosForServerConnectedProject(ServerProjectDocument.ServerURLForServerProject, ServerProjectDocument.ServerProjectGuid, corpusFilter)
					.Where(info => ServerProjectDocument.ServerProjectDetailedInfo.ServerProjectRDs.Any(rd => rd.Guid == info.Guid)).ToList();
			}
			return RentaZo.ReferenceDocuments.CorpusManager.ProjectCorpusManager.Instance.ProjectCorpusList.CorpusList.ToList();
		}

		/// <summary>
		/// Opens the MT plugin and AIQE picker with one row for each target language of the run: the MT
		/// plugins available for the pair, the ones selected now (the language is checked when it has
		/// any) and the AIQE provider configured for the language. OK stores the checked languages'
		/// plugins in PretransOptions.SelectedMTPlugins and their AIQE providers in
		/// SelectedLanguageAIQEPairs, which the controllers read back.
		/// </summary>
		public void ShowMTPluginSelectorDialog()
		{
			PreTranslateOptions options = PretransOptions;
			if (options == null)
			{
				return;
			}
			string sourceLangCode = ServerProjectDocument != null ? ServerProjectDocument.SourceLangCode : ProjectDocument.SourceLangCode;
			var items = new System.Collections.Generic.List<PreTranslateMTPluginSelector.MTPluginSelectorItemViewModel>();
			foreach (string targetLangCode in targetLangCodes())
			{
				var languagePair = new LanguagePair(sourceLangCode, targetLangCode);
				var selectedPluginIds = new System.Collections.Generic.List<string>(options.GetSelectedMTPluginIdList(languagePair) ?? new System.Collections.Generic.List<string>());
				var availablePlugins = (getEveryMTPluginData(languagePair) ?? new SimplePluginData[0])
					.Select(plugin => new PreTranslateMTPluginSelector.MTPluginViewModel(plugin.PluginId, plugin.FriendlyName)).ToList();
				AIQEProviders configuredProvider = AIQEProviders.None;
				bool isAIQEConfigured = options.IsAIQEConfigured && options.AIQEProviders != null
					&& options.AIQEProviders.TryGetValue(targetLangCode, out configuredProvider) && configuredProvider != AIQEProviders.None;
				var availableAIQEProviders = isAIQEConfigured ? new System.Collections.Generic.List<AIQEProviders> { configuredProvider } : new System.Collections.Generic.List<AIQEProviders>();
				AIQEProviders selectedAIQEProvider = options.UseAIQE ? options.GetFirstSelectedAIQEForTargetLanguage(targetLangCode) : AIQEProviders.None;
				items.Add(new PreTranslateMTPluginSelector.MTPluginSelectorItemViewModel(selectedPluginIds.Count > 0, new RentaZo.Languages.Language(targetLangCode),
					selectedPluginIds, availablePlugins, isAIQEConfigured, selectedAIQEProvider, availableAIQEProviders));
			}

			using (var form = new PreTranslateMTPluginSelector.PreTranslateMTPluginSelectorForm(ServerProjectDocument != null, 0, items))
			{
				if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				{
					return;
				}
				var checkedItems = form.MTPlugins.Where(item => item.IsChecked).ToList();
				options.SelectedMTPlugins = checkedItems
					.Where(item => item.SelectedMTPlugins != null && item.SelectedMTPlugins.Count > 0)
					.Select(item => new RentaZo.TranslationEnvironment.Common.MT.SelectedMTLanguagePluginPair(sourceLangCode, item.Language.LangCode, new System.Collections.Generic.List<string>(item.SelectedMTPlugins)))
					.ToList();
				options.SelectedLanguageAIQEPairs = checkedItems
					.Where(item => item.IsAIQEChecked && item.SelectedAIQEProvider != AIQEProviders.None)
					.Select(item => new RentaZo.TranslationEnvironment.Common.AIQE.SelectedMTLanguageAIQEPair(sourceLangCode, item.Language.LangCode, item.SelectedAIQEProvider))
					.ToList();
				// StoreGuiInPretransOptions takes UseAIQE from the AIQE box.
				LookupSettingControlsDatas.CbUseAIQEIsChecked = options.SelectedLanguageAIQEPairs.Count > 0;
			}
		}

		public void OnRefreshLookupSettingByViewMoldel()
		{
			RefreshLookupSettingByViewMoldel?.Invoke();
		}

		public void OnDisableFragmentAssemblySettings()
		{
			DisableFragmentAssemblySettings?.Invoke();
			SetLookupEnabledStates();
		}

		public void RbExactMatch_CheckedChanged(object sender, EventArgs e)
		{
			SetLookupEnabledStates();
		}

		public void RbExactMatchWithContext_CheckedChanged(object sender, EventArgs e)
		{
			SetLookupEnabledStates();
		}

		public void CbOnlyUnambiguousMatches_CheckedChanged(object sender, EventArgs e)
		{
			SetLookupEnabledStates();
		}

		public void CbUseMT_CheckedChanged(object sender, EventArgs e)
		{
			SetLookupEnabledStates();
		}

		public void FragmentSearchCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			SetLookupEnabledStates();
		}

		/// <summary>
		/// Edits the fragment assembly settings, which StoreGuiInPretransOptions takes from the user settings.
		/// </summary>
		public void LlFragAssSettings_LinkClicked(object sender, EventArgs e)
		{
			using (var dlg = new FragAssSettingsForm())
			{
				dlg.ShowDialog();
			}
		}

		public void LlConfigMT_LinkClicked(object sender, EventArgs e)
		{
			ConfigureMTPluginClicked?.Invoke();
		}

		#endregion

		public void Dispose()
		{
			RefreshLookupSettingByViewMoldel = null;
			DisableFragmentAssemblySettings = null;
			ConfigureMTPluginClicked = null;
			TMDrivenSegmentationStatesChanged = null;
			SetBtnOkEnability = null;
		}
	}
}
