/*
 * Drives pre-translation and statistics runs over the documents of a local project, from the
 * user's dialog or an embedding or automated job down to the individual resource lookups. Each
 * static Execute entry point waits for resource loading and suspends document GUI events. It then
 * builds the options, either from saved preferences validated against the project's current TMs,
 * corpora and MT plugins or from the caller's settings, and runs one controller instance as a job.
 * Document GUI events are resumed and a change event is fired in a finally block. While the job
 * runs, the base job calls the overridden hooks here: RunChecks and initPretranslate gate the run
 * with permission prompts, the scope managers feed documents through onDocumentStart, and
 * target-language changes restart batch lookups. The do…Lookup methods route every lookup to the
 * project's TM, corpus, term base and MT managers, filtered by the resource filter in
 * pretransOptions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Diagnostics;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Job;
using RentaZo.Common.Project;
using RentaZo.Common.ResFx;
using RentaZo.Common.Telemetry;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.CoreStructures.Versioning;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.Logic.Telemetry;
using RentaZo.Project.POVReports;
using RentaZo.Project.Services;
using RentaZo.QA;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using RentaZo.TranslationEnvironment.FuzzyHitComparer;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.TranslationEnvironment.Common.MT;
using Bridarix.Utils;
using RentaZo.Application;
using Segment = RentaZo.CoreStructures.Segment;
using CorpusManager = RentaZo.ReferenceDocuments.CorpusManager;
using ExceptionHandler = RentaZo.Controls.Application.ExceptionHandler;
using FragAssSettings = RentaZo.TranslationEnvironment.Common.FragAssSettings;
using PreTranslateAcceptance = RentaZo.Common.PreTranslateAcceptance;
using HashHelper = Bridarix.Telemetry.Utils.HashHelper;
using TranslationRow = RentaZo.CoreStructures.TranslationRow; // not 147's old grid row RentaZo.Controls.TranslationRow

namespace RentaZo.Project
{
    /// <summary>
    /// Job controller for local projects: the base job owns the processing loop, and this class
    /// supplies scope construction, resource lookups, permission checks, reports and telemetry; it
    /// also acts as the ITMInfoProvider handed to the fuzzy hit comparer in compareFuzzyHits.
    /// </summary>
    internal class PreTranslateAndStatisticsController : PreTranslateAndStatisticsJob<IGuiContextOwnerForm>, ITMInfoProvider
    {
        /// <remarks>
        /// Do not put into the common base.
        /// </remarks>
        [ThreadStatic]
        static QASegmentInfoProvider threadStaticQASegmentInfoProvider = new QASegmentInfoProvider();

        /// <summary>
        /// A [ThreadStatic] field initializer runs only once, on the thread that first initializes
        /// the class, so every other thread starts with null; this getter therefore lazily creates
        /// one provider per thread on first access.
        /// </summary>
        static QASegmentInfoProvider ThreadStaticQASegmentInfoProvider
        {
            get
            {
                if (threadStaticQASegmentInfoProvider == null)
                {
                    threadStaticQASegmentInfoProvider = new QASegmentInfoProvider();
                }
                return threadStaticQASegmentInfoProvider;
            }
        }

        /// <summary>
        /// Decides whether onFinishStatisticsResult generates and stores a report; the constructors
        /// overwrite it, and the pretranslate-only constructor turns it on only when statistics
        /// options were passed.
        /// </summary>
        private bool createReport = true;

        /// <summary>
        /// Set in onDocumentStart to the document being processed; doVeldeViklationLookup,
        /// doNonTranslatableLookup, doTBLookup and doTMLookup read its translation environment and
        /// target language, so they depend on a document having started.
        /// </summary>
        TranslationDocument currentDocument;

        /// <summary>
        /// Explicit document list for Scope.SpecifiedDocuments runs; when it is null and the scope
        /// is not SpecifiedDocuments, the scope managers are built from the scope value instead.
        /// </summary>
        ProjectTranslationDocumentInfo[] documents;

        protected IProjectDocument projectDocument;

        /// <summary>
        /// Shared pretranslation constructor: GoodMatchRate is copied from the project's TM default
        /// before refineMatchThresholds runs, because the GoodMatch acceptance copies that rate
        /// into both thresholds. Statistics are switched on only when statisticsOptions is not
        /// null.
        /// </summary>
        private PreTranslateAndStatisticsController(IProjectDocument projectDocument, Scope scope, ProjectTranslationDocumentInfo[] documents, PreTranslateOptions pretransOptions, StatisticsOptions statisticsOptions, bool isAutomatedAction)
            : base((ProjectInfoWithInternalID)projectDocument, pretransOptions, isAutomatedAction)
        {
            this.projectDocument = projectDocument;
            this.scope = scope;
            this.documents = documents;
            pretransOptions.GoodMatchRate = projectDocument.TMDefaultSettings.GoodMatchThreshold;
            // pretransCorpusLookupSettings is already available here because the base constructor
            // has run, so the corpus threshold is set together with the TM threshold.
            refineMatchThresholds(pretransOptions, pretransCorpusLookupSettings);
            if (statisticsOptions != null)
            {
                this.statisticsOptions = statisticsOptions;
                isStatisticsRunning = true;
                // The tag strictness is read only for statistics runs, and it comes from the
                // project's TM settings, or their default, for the project guid.
                iTagStrictness = getTagStrictnessSetting(projectDocument);
            }
        }

        /// <summary>
        /// Statistics-only constructor: the base receives the statistics options and the project's
        /// tag strictness, and pretranslation options are not supplied.
        /// </summary>
        private PreTranslateAndStatisticsController(IProjectDocument projectDocument, StatisticsOptions statisticsOptions)
            : base((ProjectInfoWithInternalID)projectDocument, statisticsOptions, getTagStrictnessSetting(projectDocument))
        {
            this.projectDocument = projectDocument;
        }

        public PreTranslateAndStatisticsController(
            ProjectDocument projectDocument,
            Scope scope,
            StatisticsOptions statisticsOptions,
            bool createReport = true)
            : this(projectDocument, statisticsOptions)
        {
            // A scope of SpecifiedDocuments needs a document list, which this overload cannot
            // take, so the document-array overloads must be used for it.
            if (scope == Scope.SpecifiedDocuments)
            {
                throw new ArgumentException("Wrong ctor is used.");
            }

            this.createReport = createReport;

            this.scope = scope;
        }

        public PreTranslateAndStatisticsController(
            ProjectDocument projectDocument,
            ProjectTranslationDocumentInfo[] scopeDocuments,
            StatisticsOptions statisticsOptions,
            bool createReport = true)
            : this(projectDocument, statisticsOptions)
        {
            // Same as the ProjectDocument overload below; the scope is forced to
            // SpecifiedDocuments, so the scope managers use scopeDocuments rather than the project
            // scope.
            this.createReport = createReport;

            scope = Scope.SpecifiedDocuments;
            documents = scopeDocuments;
        }

        internal PreTranslateAndStatisticsController(
            IProjectDocument projectDocument,
            ProjectTranslationDocumentInfo[] scopeDocuments,
            StatisticsOptions statisticsOptions,
            bool createReport = true)
            : this(projectDocument, statisticsOptions)
        {
            // Counterpart for callers that hold only an IProjectDocument, for example a project
            // whose document objects are not of the concrete ProjectDocument type.
            this.createReport = createReport;

            scope = Scope.SpecifiedDocuments;
            documents = scopeDocuments;
        }

        /// <summary>
        /// ctor to use for pretranslate only. If you should need statistics too, then explicitly set the statisticsOptions variable.
        /// The segment event frequency is very high this way, so it is advised to use always a progress form instead of a GUI embedded in the wizard.
        /// </summary>
        internal PreTranslateAndStatisticsController(
            IProjectDocument projectDocument,
            ProjectTranslationDocumentInfo[] scopeDocuments,
            PreTranslateOptions pretransOptions,
            StatisticsOptions statisticsOptions = null)
            : this(projectDocument, Scope.SpecifiedDocuments, scopeDocuments, pretransOptions, statisticsOptions, false)
        {
            // In this pretranslate-only path a report is produced only if the caller also asked
            // for statistics.
            this.createReport = statisticsOptions != null;
            // Fragment lookup in corpora is enabled exactly when fragment assembly settings exist;
            // the private constructor it chains to does not set this flag.
            this.pretransCorpusLookupSettings.FragmentLookup = (pretransOptions.FragmentAssemblySettings != null);

            // RunChecks, endBatchLookup and the target-language callback all read
            // statisticsOptions.Analysis or Homogeneity, so a default options object is supplied
            // when none was passed.
            if (this.statisticsOptions == null)
            {
                this.statisticsOptions = new StatisticsOptions();
            }
        }

        #region Static ExecuteXXX methods
        /// <summary>
        /// Interactive entry point: loads saved options, shows the pre-translate and statistics
        /// dialog, saves the user's choices per project, runs the job with a progress form and
        /// refreshes the affected open documents. Cancelling the dialog returns early, and the
        /// finally block still resumes GUI events.
        /// </summary>
        public static void ExecutePreTranslationAndStatistics(Form ownerForm, ProjectDocument projectDocument)
        {
            if (projectDocument == null)
            {
                throw new ArgumentNullException("projectLevel");
            }

            //MQ-3565: Files and views referring to each other must not be accessed before making sure the
            //'refer to' file is loaded completely. Refer to file is MemoTranslationDocument, which is TranslationDocument_LiveDocs.
            projectDocument.WaitForAsyncResourceLoading(true, true);

            try
            {
                // Document GUI refresh events are suspended for the whole run, and the finally
                // block below resumes them and fires one change event for the project.
                RentaZo.Controls.GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Document);

                // The newer subset-of-resources filtering is assumed on a local ("my computer")
                // URL and otherwise needs a minimum server version; MT plugin and AIQE preferences
                // are only loaded and stored when it is supported.
                bool isNewTMFilteringSupported = Defines.IsMyComputerUrl(projectDocument.ServerURLForServerProject) || ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.PreTransWithSubsetOfResources, projectDocument.ServerURLForServerProject);
                var pretransOptions = LocalPretranslateOptions.LoadUserSettings();
                // Saved TM and corpus filters are re-validated against what is currently in the
                // project, so TMs or corpora that were removed, or local ones whose folder no
                // longer exists, drop out.
                pretransOptions.ResourceFilter = getAndValidatePreTransPreferences(projectDocument);

                if (isNewTMFilteringSupported)
                {
                    pretransOptions.SelectedMTPlugins = getAndValidateSelectedMTPlugins(projectDocument);
                    pretransOptions.AIQEProviders = getValidAIQEConfiguration(projectDocument);
                    // IsAIQEConfigured counts target languages that have an AIQE provider
                    // collection at all; UseAIQE further requires that a configured provider is
                    // actually among the selected language pairs.
                    pretransOptions.IsAIQEConfigured = pretransOptions.AIQEProviders.Count > 0;
                    if (pretransOptions.IsAIQEConfigured)
                    {
                        pretransOptions.SelectedLanguageAIQEPairs = AIQEProviderHelper.GetSelectedAIQEProviders(projectDocument, pretransOptions.AIQEProviders, getProvidersFromProjectSettings(projectDocument));
                    }
                    if (pretransOptions.IsAIQEConfigured && AIQEProviderHelper.IsConfiguredProviderSelected(pretransOptions.AIQEProviders, pretransOptions.SelectedLanguageAIQEPairs))
                    {
                        pretransOptions.UseAIQE = true;
                    }
                    else
                    {
                        pretransOptions.UseAIQE = false;
                    }
                    // Target languages that have several MT plugins selected but no AIQE provider
                    // get their plugin list cleared.
                    checkAIQEInCaseOfMultipleMTPluginSelection(pretransOptions);
                }

                var statisticsOptions = StatisticsPreferences.Load();

                // The user's snapshot settings are saved here because a local copy project forces
                // both to false for the dialog; the saved values are swapped back in after the
                // dialog closes.
                bool veldeVikOld = pretransOptions.CreateSnapShotAfterPretranslate;
                bool storeOld = pretransOptions.CreateSnapShotBeforePretranslate;

                // Statistics with a subset of resources follows the same rule as above: a local
                // URL, or a server at or above the MT statistics version.
                bool isStatisticsWithSubsetOfResourcesSupported = Defines.IsMyComputerUrl(projectDocument.ServerURLForServerProject) || ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.MtStatistics, projectDocument.ServerURLForServerProject);

                using (var viewmodel = new Dialogs.PreTranslateAndStatisticsNewFormViewModel(Dialogs.PreTranslateAndStatisticsNewFormViewModel.PreTranslateTypes.Local, pretransOptions, isNewTMFilteringSupported, isStatisticsWithSubsetOfResourcesSupported, null, projectDocument))
                {
                    if (projectDocument.IsLocalCopyProject)
                    {
                        pretransOptions.CreateSnapShotAfterPretranslate = false;
                        pretransOptions.CreateSnapShotBeforePretranslate = false;
                        // Versioning is disabled in the dialog for local copy projects, so the
                        // user cannot turn snapshots back on.
                        viewmodel.EnableVersioning = false;
                    }
                    viewmodel.StatisticsOptions = statisticsOptions;
                    using (var wizzardForm = new Dialogs.PreTranslateAndStatisticsNewForm(viewmodel))
                    {
                        wizzardForm.ShowDialog(ownerForm);
                        if (wizzardForm.DialogResult != DialogResult.OK)
                        {
                            return;
                        }

                        Scope scope = viewmodel.Scope;
                        pretransOptions = viewmodel.PretransOptions;
                        if (projectDocument.IsLocalCopyProject)
                        {
                            //MQ-8657 It must be rolled back, because the viewmodel version will be saved.
                            swapBoolValues(ref pretransOptions.CreateSnapShotAfterPretranslate, ref veldeVikOld);
                            swapBoolValues(ref pretransOptions.CreateSnapShotBeforePretranslate, ref storeOld);
                        }
                        // The saved user settings keep the original snapshot flags, but this run
                        // never creates snapshots for a local copy project.
                        LocalPretranslateOptions.SaveUserSettings(pretransOptions);

                        // Both conversions flatten the per-language selections into plugin or
                        // provider per language pairs and return null when nothing is selected.
                        var ptselectedMTPlugins = getPreTransSelectedMTPluginsFromViewModel(viewmodel.PretransOptions.SelectedMTPlugins);
                        var ptselectedAIQEProviders = getPreTransSelectedAIQEProvidersFromViewModel(viewmodel.PretransOptions);

                        ProjectPreferences projectPref;
                        // When a project entry exists, only the resource filter is always
                        // overwritten; the MT and AIQE selections keep their previous values if
                        // the server lacks the newer filtering. A new entry stores null for them
                        // in that case.
                        if (ProjectPreferencesStore.Instance.Preferences.TryGetValue(projectDocument.ProjectGuid, out projectPref))
                        {
                            projectPref.PreTransResourceFilter = viewmodel.PretransOptions.ResourceFilter;
                            if (isNewTMFilteringSupported)
                            {
                                projectPref.PreTransSelectedMTPlugins = ptselectedMTPlugins;
                                projectPref.PreTransSelectedAIQEProviders = ptselectedAIQEProviders;
                            }
                        }
                        else
                        {
                            ProjectPreferencesStore.Instance.Preferences.Add(projectDocument.ProjectGuid,
                                new ProjectPreferences()
                                {
                                    PreTransResourceFilter = viewmodel.PretransOptions.ResourceFilter,
                                    PreTransSelectedMTPlugins = isNewTMFilteringSupported ? ptselectedMTPlugins : null,
                                    PreTransSelectedAIQEProviders = isNewTMFilteringSupported ? ptselectedAIQEProviders : null
                                });
                        }
                        ProjectPreferencesStore.Instance.Save();
                        if (projectDocument.IsLocalCopyProject)
                        {
                            pretransOptions.CreateSnapShotAfterPretranslate = false;
                            pretransOptions.CreateSnapShotBeforePretranslate = false;
                        }
                        // The statistics options are handed to StatisticsPreferences.Save before
                        // ShowCounts, StatusReport and CountTarget are cleared, so the Save call
                        // receives the user's values while this run uses the cleared flags.
                        if (viewmodel.IsCheckedPerformStatistics)
                        {
                            statisticsOptions = viewmodel.StatisticsOptions;
                            StatisticsPreferences.Save(statisticsOptions);
                            statisticsOptions.ShowCounts = false;
                            statisticsOptions.StatusReport = false;
                            statisticsOptions.CountTarget = false;
                        }
                        try
                        {
                            // Target number format overrides matter only for fragment assembly,
                            // while the source defaults are applied on every run.
                            if (pretransOptions.FragmentAssemblySettings != null)
                            {
                                applyTargetLanguageNumberSettings(pretransOptions, projectDocument);
                            }
                            applySourceNumberSettings(pretransOptions, projectDocument);

                            // The null is cast so the call binds to the private constructor that
                            // takes a document array; with a null list the scope managers fall
                            // back to the wizard's scope. Statistics options are passed only when
                            // the user ticked statistics.
                            var pretransStatClient = new PreTranslateAndStatisticsController(projectDocument, scope, (ProjectTranslationDocumentInfo[])null, pretransOptions, viewmodel.IsCheckedPerformStatistics ? statisticsOptions : null, false) { CreateProjectTM = viewmodel.IsCheckedCreateProjectTM };

                            // The term base hit ordering for fragment assembly is taken from the
                            // global lookup settings at start time.
                            pretransStatClient.fragAssTBHitOrderByRank = LookupSettings.Instance.OrderTBHitsPrimarilyByRank;
                            ClientJobExecuter.ExecuteWithProgressForm(pretransStatClient, ownerForm);

                            // For project-wide and multi-document scopes, every project
                            // translation document that currently has a control is refreshed; for
                            // any other scope, only the active window is refreshed, and only if it
                            // hosts a TranslationControl.
                            if (scope == Scope.Project
                                || scope == Scope.OpennedDocuments
                                || scope == Scope.ProjectViews
                                || scope == Scope.SelectedDocuments
                                || scope == Scope.SelectedNamedViews)
                            {
                                foreach (ProjectTranslationDocumentInfo trinfo in projectDocument.TranslationInfos)
                                {
                                    if (trinfo.Document != null && trinfo.Document.DocumentControl != null)
                                    {
                                        trinfo.Document.RefreshAllErrorsFast();
                                        if (pretransOptions.AutoSplitJoin)
                                        {
                                            // Only when AutoSplitJoin is set is the preview
                                            // re-rendered over the whole row range, 0 to RowCount
                                            // − 1.
                                            trinfo.Document.UpdateHtmlPreview(0, trinfo.Document.RowCount - 1, true, true);
                                        }
                                        trinfo.Document.DocumentControl.UpdateView();
                                    }
                                }
                            }
                            else
                            {
                                if (ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl is TranslationControl)
                                {
                                    TranslationDocument translationDocument = (TranslationDocument)ClientApplication.Instance.WindowManager.ActiveDocument;
                                    translationDocument.RefreshAllErrorsFast();
                                    if (pretransOptions.AutoSplitJoin)
                                    {
                                        translationDocument.UpdateHtmlPreview(0, translationDocument.RowCount - 1, true, true);
                                    }
                                    translationDocument.DocumentControl.UpdateView();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            string errorMessage = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.PreTranslateController");
                            RentazoAppException outerException = new RentazoAppException(errorMessage, e);
                            ExceptionHandler.Instance.ProcessException(outerException, true);
                        }
                    }
                }
            }
            finally
            {
                RentaZo.Controls.GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Document);
                RentaZo.Controls.GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Document, projectDocument.ProjectGuid, null);
            }
        }

        /// <summary>
        /// Returns the AIQE provider per language pairs stored in the project preferences, or null
        /// when the project has no entry or the entry holds no providers.
        /// </summary>
        private static AIQEProviderLanguagePair[] getProvidersFromProjectSettings(ProjectDocument projectDocument)
        {
            ProjectPreferences prefs;
            ProjectPreferencesStore.Instance.Preferences.TryGetValue(projectDocument.ProjectGuid, out prefs);

            if (prefs?.PreTransSelectedAIQEProviders?.Providers != null)
            {
                return prefs.PreTransSelectedAIQEProviders.Providers;
            }
            return null;
        }

        /// <summary>
        /// Flattens each selected language and its provider list into one pair per provider. For
        /// example, de with [A, B] and fr with [A] become (A, de), (B, de) and (A, fr). An empty
        /// result returns null rather than an empty wrapper.
        /// </summary>
        private static PreTransSelectedAIQEProviders getPreTransSelectedAIQEProvidersFromViewModel(PreTranslateOptions pretransOptions)
        {
            List<AIQEProviderLanguagePair> tempList = new List<AIQEProviderLanguagePair>();
            if (pretransOptions.SelectedLanguageAIQEPairs?.Count > 0)
            {
                foreach (var selectedAIQEPair in pretransOptions.SelectedLanguageAIQEPairs)
                {
                    foreach (var aiqeProvider in selectedAIQEPair.AIQEProviderList)
                    {
                        tempList.Add(new AIQEProviderLanguagePair(aiqeProvider, selectedAIQEPair.TargetLangCode));
                    }
                }
            }
            if (tempList.Count > 0)
            {
                return new PreTransSelectedAIQEProviders(tempList.ToArray());
            }
            return null;
        }

        /// <summary>
        /// Flattens the selected plugins per language in the same way. Entries whose
        /// PreTranslationPluginIdList is null are skipped, and null is returned when no pair
        /// remains, so the preferences then store null.
        /// </summary>
        private static PreTransSelectedMTPlugins getPreTransSelectedMTPluginsFromViewModel(List<SelectedMTLanguagePluginPair> selectedMTPlugins)
        {
            List<MTPluginLanguagePair> tempList = new List<MTPluginLanguagePair>();
            if (selectedMTPlugins != null)
            {
                foreach (var selectedMTPlugin in selectedMTPlugins)
                {
                    if (selectedMTPlugin.PreTranslationPluginIdList != null)
                    {
                        foreach (var plugin in selectedMTPlugin.PreTranslationPluginIdList)
                        {
                            tempList.Add(new MTPluginLanguagePair(plugin, selectedMTPlugin.TargetLangCode));
                        }
                    }
                }
            }
            if (tempList.Count > 0)
            {
                return new PreTransSelectedMTPlugins(tempList.ToArray());
            }
            return null;
        }

        /// <summary>
        /// For each target language with more than one selected plugin, the plugin list is cleared
        /// when no AIQE provider is selected for that language. For example, de with [P1, P2] and
        /// no AIQE becomes null, while fr with only [P1] is kept.
        /// </summary>
        private static void checkAIQEInCaseOfMultipleMTPluginSelection(PreTranslateOptions pretransOptions)
        {
            foreach (var pairs in pretransOptions.SelectedMTPlugins)
            {
                if (pairs.PreTranslationPluginIdList?.Count() > 1)
                {
                    var results = pretransOptions.GetFirstSelectedAIQEForTargetLanguage(pairs.TargetLangCode);
                    if (results.Equals(AIQEProviders.None))
                    {
                        pairs.PreTranslationPluginIdList = null;
                    }
                }
            }
        }

        //MQ-8211
        //We should send telemetry data about MT resource
        // - Only if pretranslation or statistics are happening with MT-resource
        // - We  don't send any project guids or resource guids.
        // - We are sending data from the Pretranslation dialogue.
        private static string convertLookupLevel(LookupLevels level)
        {
            // Maps each lookup level to the string sent in MT telemetry; a value outside the four
            // handled levels throws ArgumentOutOfRangeException instead of sending an unknown
            // string.
            switch (level)
            {
                case LookupLevels.Always:
                    return "always";
                case LookupLevels.Never:
                    return "never";
                case LookupLevels.OnNoExactTMMatch:
                    return "onNoExactTMMatch";
                case LookupLevels.OnNoGoodTMMatch:
                    return "onNoGoodTMMatch";
                default:
                    throw new ArgumentOutOfRangeException("level");
            }
        }

        /// <summary>
        /// Builds the pretranslation resource filter from saved project preferences, keeping only
        /// resources that still exist. Without saved TM filters, the TM filter is null; without
        /// saved corpora, every usable corpus is included for each project target language it can
        /// serve.
        /// </summary>
        private static PreTransFilter getAndValidatePreTransPreferences(ProjectDocument projectDocument)
        {
            CorpusFilter[] validatedCorporumFilters = null;
            ProjectPreferences prefs;
            ProjectPreferencesStore.Instance.Preferences.TryGetValue(projectDocument.ProjectGuid, out prefs);

            // Remote TMs always count as present; a local TM counts only when its directory exists
            // on disk.
            TMLanguageFilter[] tmsInProject = ProjectTMManager.Instance.GetProjectInfos().GetAll(tm => true)
                .Where(tm => !((GlobalInfo)tm.GlobalInfo).IsLocal() || Directory.Exists(((GlobalInfo)tm.GlobalInfo).Directory))
                .Select(tm => new TMLanguageFilter(tm.Guid, tm.LanguageCode))
                .ToArray();

            // Saved TM filters are kept only if a project TM matches both the TM guid and the
            // target language.
            var validatedTMFilters = prefs?.PreTransResourceFilter?.TMFilter?.Where(f => TMLanguageFilterHelper.MatchesFilter(tmsInProject, f.TMGuid, f.TargetLangCode)).ToArray();

            var corporaInProject = CorpusManager.ProjectCorpusManager.Instance.ProjectCorpusList;
            if (prefs?.PreTransResourceFilter?.Corpora == null)
            {
                // Default corpus selection: corpora whose local folder is missing are skipped, and
                // each remaining corpus yields one filter per matching project target language.
                validatedCorporumFilters = corporaInProject.CorpusList
                    .Where(c => !c.IsLocal() || Directory.Exists(c.FullPath))
                    .SelectMany(corpus => getMatchingCorpusLanguages(corpus, projectDocument.TargetLangCodes, projectDocument.StrictSubLangMatchingLiveDocs))
                    .ToArray();
            }
            else
            {
                // The indexer returns null for a corpus guid that is no longer in the project, and
                // such filters are dropped before the local-folder check can dereference them.
                validatedCorporumFilters = prefs.PreTransResourceFilter.Corpora
                    .Where(c => corporaInProject[c.CorpusGuid] != null && (!corporaInProject[c.CorpusGuid].IsLocal() || Directory.Exists(corporaInProject[c.CorpusGuid].FullPath))).ToArray();
            }

            return new PreTransFilter(validatedTMFilters, validatedCorporumFilters);
        }

        /// <summary>
        /// Yields one CorpusFilter per project language that at least one corpus language can
        /// serve. For example, project languages [de, fr] and a corpus usable only for de give a
        /// single (corpus, de) filter. The strictSubLangMatching flag controls how sub-languages
        /// are matched.
        /// </summary>
        private static IEnumerable<CorpusFilter> getMatchingCorpusLanguages(CorpusInfo corpus, List<string> projectLanguages, bool strictSubLangMatching)
        {
            return projectLanguages
                .Where(projectLang => corpus.Languages.Any(lang => HitLanguageHelper.IsCorpusLanguageUsableForTarget(lang, projectLang, strictSubLangMatching)))
                .Select(projectLang => new CorpusFilter(corpus.Guid, projectLang));
        }

        /// <summary>
        /// Returns the MT plugins to preselect per target language. It starts from the plugins
        /// available for each language, keeps the saved selections whose plugin is still available
        /// for that language, and falls back to each language's default pretranslation plugins when
        /// no saved selection survives.
        /// </summary>
        private static List<TranslationEnvironment.Common.MT.SelectedMTLanguagePluginPair> getAndValidateSelectedMTPlugins(ProjectDocument projectDocument)
        {
            List<TranslationEnvironment.Common.MT.SelectedMTLanguagePluginPair> pairs = null;
            ProjectPreferences prefs;
            ProjectPreferencesStore.Instance.Preferences.TryGetValue(projectDocument.ProjectGuid, out prefs);

            Dictionary<string, List<MTPluginLanguagePair>> tempPairs = new Dictionary<string, List<MTPluginLanguagePair>>();
            foreach (string targetLangCode in projectDocument.TargetLangCodes)
            {
                TranslationEnvironment.TranslationEnvironment curTranslationEnvironment = projectDocument.TranslationEnvironments[targetLangCode];
                // Languages whose MT handler returns no plugin data get no entry in tempPairs, so
                // saved selections for them are discarded and they take no part in the fallback.
                var pluginsForCurrentLang = curTranslationEnvironment.MTHandler.GetEveryMTPluginData(new LanguagePair(projectDocument.SourceLangCode, targetLangCode));
                if (pluginsForCurrentLang != null)
                {
                    // Plugin ids are made distinct, so a plugin listed under several settings
                    // appears only once per language.
                    tempPairs.Add(targetLangCode, pluginsForCurrentLang?.Select(plugin => plugin.PluginId).Distinct().Select(id => new MTPluginLanguagePair(id, targetLangCode)).ToList() ?? new List<MTPluginLanguagePair>());
                }
            }

            if (prefs?.PreTransSelectedMTPlugins?.Plugins != null)
            {
                Dictionary<string, List<MTPluginLanguagePair>> validatedProjectSettings = new Dictionary<string, List<MTPluginLanguagePair>>();
                foreach (var plugin in prefs.PreTransSelectedMTPlugins.Plugins)
                {
                    // For example, with de offering {A, B} and saved pairs (A, de), (C, de) and
                    // (A, fr) where fr has no data, only (A, de) survives, giving de: [A].
                    if (tempPairs.ContainsKey(plugin.TargetLangCode) && isCurrentLanguagePluginPairAvailable(tempPairs[plugin.TargetLangCode], plugin))
                    {
                        if (validatedProjectSettings.ContainsKey(plugin.TargetLangCode))
                        {
                            validatedProjectSettings[plugin.TargetLangCode].Add(plugin);
                        }
                        else
                        {
                            validatedProjectSettings.Add(plugin.TargetLangCode, new List<MTPluginLanguagePair>() { plugin });
                        }
                    }
                }

                if (validatedProjectSettings.Count > 0)
                {
                    pairs = new List<TranslationEnvironment.Common.MT.SelectedMTLanguagePluginPair>();
                    foreach (var pair in validatedProjectSettings)
                    {
                        var pluginIdList = pair.Value.Select(plugin => plugin.PluginId).ToList();
                        pairs.Add(new TranslationEnvironment.Common.MT.SelectedMTLanguagePluginPair(projectDocument.SourceLangCode, pair.Key, pluginIdList));
                    }
                }
            }

            // Reached when there are no saved preferences or none of them is still valid;
            // languages whose handler returns null plugin ids are left out.
            if (pairs == null)
            {
                pairs = new List<TranslationEnvironment.Common.MT.SelectedMTLanguagePluginPair>();
                foreach (var langCode in tempPairs.Keys)
                {
                    TranslationEnvironment.TranslationEnvironment curTranslationEnvironment = projectDocument.TranslationEnvironments[langCode];
                    var pluginIds = curTranslationEnvironment.MTHandler.GetPreTranslationPluginIds(new LanguagePair(projectDocument.SourceLangCode, langCode));
                    if (pluginIds != null)
                    {
                        pairs.Add(new TranslationEnvironment.Common.MT.SelectedMTLanguagePluginPair(projectDocument.SourceLangCode, langCode, pluginIds));
                    }
                }
            }

            return pairs;
        }

        /// <summary>
        /// Compares plugin ids only, because the caller has already chosen the list for the pair's
        /// target language.
        /// </summary>
        private static bool isCurrentLanguagePluginPairAvailable(List<MTPluginLanguagePair> pairs, MTPluginLanguagePair currentPair)
        {
            foreach(MTPluginLanguagePair pair in pairs)
            {
                if(pair.PluginId.Equals(currentPair.PluginId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps each target language that has AIQE providers to its first provider. A non-null but
        /// empty collection still adds an entry holding FirstOrDefault's default value, and that
        /// entry counts toward IsAIQEConfigured.
        /// </summary>
        private static Dictionary<string, AIQEProviders> getValidAIQEConfiguration(ProjectDocument projectDocument)
        {
            Dictionary<string, AIQEProviders> pairs = new Dictionary<string, AIQEProviders>();
            foreach (string targetLangCode in projectDocument.TargetLangCodes)
            {
                TranslationEnvironment.TranslationEnvironment curTranslationEnvironment = projectDocument.TranslationEnvironments[targetLangCode];
                var aiqeProviders = curTranslationEnvironment.MTHandler.GetAIQEProviders(new LanguagePair(projectDocument.SourceLangCode, targetLangCode));
                if (aiqeProviders != null)
                {
                    pairs.Add(targetLangCode, aiqeProviders.FirstOrDefault());
                }
            }
            return pairs;
        }

        /// <summary>
        /// Entry point for a job that embeds pretranslation of content-source documents: the
        /// options come from the caller, no dialog is shown and no statistics run. The controller
        /// is registered with the embedding job and the method waits for it to finish.
        /// </summary>
        public static void ExecutePreTranslationAndStatistics(RentaZo.Common.Job.JobBase embeddingJob, ProjectTranslationDocumentInfo[] documents, ProjectDocument projectDocument, ContentSourcePreTransOptions options)
        {
            if (projectDocument == null)
            {
                throw new ArgumentNullException("projectDocument");
            }

            //MQ-3565: Files and views referring to each other must not be accessed before making sure the
            //'refer to' file is loaded completely. Refer to file is MemoTranslationDocument, which is TranslationDocument_LiveDocs.
            projectDocument.WaitForAsyncResourceLoading(true, true);

            try
            {
                RentaZo.Controls.GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Document);

                // Number settings are applied only with fragment search, and in that case both
                // target and source settings are applied.
                PreTranslateOptions pretransOptions = buildContentSourcePretransOptions(options);
                if (options.FragmentSearch)
                {
                    applyTargetLanguageNumberSettings(pretransOptions, projectDocument);
                    applySourceNumberSettings(pretransOptions, projectDocument);
                }

                var pretransStatClient = new PreTranslateAndStatisticsController(projectDocument, Scope.SpecifiedDocuments, documents, pretransOptions, null, false);
                if (options.FragmentSearch)
                {
                    pretransStatClient.fragAssTBHitOrderByRank = LookupSettings.Instance.OrderTBHitsPrimarilyByRank;
                }
                // The private constructor does not set fragment lookup, so it is set here from
                // whether fragment assembly settings were built.
                pretransStatClient.pretransCorpusLookupSettings.FragmentLookup = (pretransOptions.FragmentAssemblySettings != null);

                try
                {
                    // Errors raised while registering or waiting are wrapped and reported through
                    // the exception handler, as in the interactive path.
                    ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, pretransStatClient, true, true, true);
                }
                catch (Exception e)
                {
                    string errorMessage = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.PreTranslateController");
                    RentazoAppException outerException = new RentazoAppException(errorMessage, e);
                    ExceptionHandler.Instance.ProcessException(outerException, true);
                }
            }
            finally
            {
                RentaZo.Controls.GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Document);
                RentaZo.Controls.GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Document, projectDocument.ProjectGuid, null);
            }
        }

        /// <summary>
        /// Entry point for automated actions: maps PreTranslateSettings onto pretranslation and
        /// statistics options and runs the job embedded and marked as automated. The outcome is
        /// returned as a result object, so job failures are not thrown.
        /// </summary>
        public static ClientAutomatedActionResult ExecuteAutomatedPreTranslationAndStatistics(IJob embeddingJob, ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] documents, PreTranslateSettings settings)
        {
            if (projectDocument == null)
            {
                throw new ArgumentNullException("projectDocument");
            }

            projectDocument.WaitForAsyncResourceLoading(true, true);

            var pretransOptions = new PreTranslateOptions();
            pretransOptions.Acceptance = settings.Acceptance;
            pretransOptions.OnlyUnambiguousMatches = settings.OnlyUnambiguousMatches;
            pretransOptions.UseMT = settings.UseMT;
            pretransOptions.UseAIQE = settings.UseAIQE;
            pretransOptions.SelectedMTPlugins = new List<TranslationEnvironment.Common.MT.SelectedMTLanguagePluginPair>();
            pretransOptions.SelectedLanguageAIQEPairs = new List<TranslationEnvironment.Common.AIQE.SelectedMTLanguageAIQEPair>();   
            // MT plugins and AIQE providers are filled only when MT is on, per target language,
            // from the project-level MT handler, and only when the returned lists are not empty;
            // otherwise both selection lists stay empty.
            if (pretransOptions.UseMT)
            {
                foreach (string langCode in projectDocument.TargetLangCodes)
                {
                    var pluginIds = projectDocument.MTHandler.GetPreTranslationPluginIds(new LanguagePair(projectDocument.SourceLangCode, langCode));
                    if (pluginIds?.Count > 0)
                    {
                        pretransOptions.SelectedMTPlugins.Add(new TranslationEnvironment.Common.MT.SelectedMTLanguagePluginPair(projectDocument.SourceLangCode, langCode, pluginIds));
                    }
                    var aiqeProviders = projectDocument.MTHandler.GetAIQEProviders(new LanguagePair(projectDocument.SourceLangCode, langCode));
                    if (aiqeProviders?.Count > 0)
                    {
                        pretransOptions.SelectedLanguageAIQEPairs.Add(new TranslationEnvironment.Common.AIQE.SelectedMTLanguageAIQEPair(projectDocument.SourceLangCode, langCode, aiqeProviders));
                    }
                }
            }
            // Fragment assembly settings are null unless PerformFragmentAssembling is set, and
            // that null is what later switches fragment-related behaviour off, as in
            // isSnapShotEnabledAfterPretranslate.
            pretransOptions.FragmentAssemblySettings = !settings.PerformFragmentAssembling ? null : new FragAssSettings(
                settings.FragmentAssemblySettings.IncludeTB
                , settings.FragmentAssemblySettings.IncludeAT
                ,settings.FragmentAssemblySettings.IncludeNum
                ,settings.FragmentAssemblySettings.IncludeNT
                ,settings.FragmentAssemblySettings.IncludeFrag
                ,settings.FragmentAssemblySettings.CoverageType
                ,settings.FragmentAssemblySettings.MinCoverage
                ,settings.FragmentAssemblySettings.ExcludeSource
                ,settings.FragmentAssemblySettings.ChangeCase
                );
            pretransOptions.AutoSplitJoin = settings.AutoSplitJoin;
            pretransOptions.MinSegmentLength = settings.MinSegmentLength;
            pretransOptions.MaxNumberOfSegmentsToJoin = settings.MaxNumberOfSegmentsToJoin;
            pretransOptions.MinMatchImprovement = settings.MinMatchImprovement;
            pretransOptions.ConfirmLockPretranslated = settings.ConfirmLockPreTranslated;
            pretransOptions.ConfirmLockUnambiguousMatchesOnly = settings.ConfirmLockUnambiguousMatchesOnly;
            pretransOptions.FinalTranslationState = settings.FinalTranslationState;
            pretransOptions.LockPretranslated = settings.LockPreTranslated;
            pretransOptions.CreateSnapShotBeforePretranslate = settings.CreateSnapShotBeforePreTranslate;
            pretransOptions.NoteToSnapShotBeforePretranslate = settings.NoteToSnapShotBeforePreTranslate;
            pretransOptions.CreateSnapShotAfterPretranslate = settings.CreateSnapShotAfterPreTranslate;
            pretransOptions.NoteToSnapShotAfterPretranslate = settings.NoteToSnapShotAfterPreTranslate;

            {
                // TMs are selected by role: the primary TM needs UseWorkingTM, the master needs
                // UseMasterTM, and any other TM needs UseReferenceTMs. A TM that is both primary
                // and master is included if either flag is set. Local TMs also need an existing
                // directory.
                pretransOptions.ResourceFilter = new PreTransFilter()
                {
                    TMFilter = projectDocument.TMProjectInfos.GetAll(tm => !((GlobalInfo)tm.GlobalInfo).IsLocal() || Directory.Exists(((GlobalInfo)tm.GlobalInfo).Directory))
                        .Where(tm => (tm.IsPrimary && settings.UseWorkingTM) || (tm.IsMaster && settings.UseMasterTM) || (!tm.IsPrimary && !tm.IsMaster && settings.UseReferenceTMs))
                        .Select(tm => new TMLanguageFilter(tm.Guid, tm.LanguageCode))
                        .ToArray(),
                    Corpora = settings.UseLiveDocsCorpora ?
                        projectDocument.RDProjectInfos.CorpusList
                        .Where(c => !c.IsLocal() || Directory.Exists(c.FullPath))
                        .SelectMany(corpus => corpus.Languages.Select(lang => new CorpusFilter(corpus.Guid, lang)))
                        .ToArray()
                        : new CorpusFilter[0]
                };

                // Statistics run only when PerformStatistics is set; Analysis follows
                // UseProjectTMsAndCorpora, and the three display flags are cleared just as in the
                // interactive path.
                StatisticsOptions statisticsOptions = null;
                if (settings.PerformStatistics)
                {
                    statisticsOptions = new StatisticsOptions();
                    statisticsOptions.Analysis = settings.UseProjectTMsAndCorpora;
                    statisticsOptions.AnalysisBySource = settings.DetailsBySource;
                    statisticsOptions.Homogeneity = settings.CalculateHomogenity;
                    statisticsOptions.IncludeLockedRows = settings.IncludeLockedRows;
                    statisticsOptions.IncludeWhitespaceCharCounts = settings.IncludeSpacesInCharCount;
                    statisticsOptions.ShowWeightedCounts = settings.ShowWeightedCounts;
                    statisticsOptions.TagWordWeight = settings.TagWordWeight;
                    statisticsOptions.TagCharWeight = settings.TagCharWeight;
                    statisticsOptions.DisableCrossFileRepetition = settings.DisableCrossFileRepetition;
                    statisticsOptions.RepetitionPreferenceOver100 = settings.RepetitionPreferenceOver100;
                    statisticsOptions.WordCountMode = settings.WordCountMode;
                    statisticsOptions.ShowCounts = false;
                    statisticsOptions.StatusReport = false;
                    statisticsOptions.CountTarget = false;
                }

                RentaZo.Controls.GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Document);

                try
                {
                    if (pretransOptions.FragmentAssemblySettings != null)
                    {
                        applyTargetLanguageNumberSettings(pretransOptions, projectDocument);
                    }
                    applySourceNumberSettings(pretransOptions, projectDocument);

                    // Scope is SelectedDocuments with the explicit document list, and the final
                    // true marks the run as automated, which also changes the report's creator to
                    // "n/a" in onFinishStatisticsResult.
                    var pretransStatClient = new PreTranslateAndStatisticsController(projectDocument, Scope.SelectedDocuments, documents, pretransOptions, statisticsOptions, true) { CreateProjectTM = settings.CreateProjectTM };

                    //It does not have to throw exception, because the job will end up with a success or failure, and that Success,Failure, error message, exception will be propagated to the embedder job info.
                    ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(embeddingJob, pretransStatClient, false, false, true);
                    // These flags are set during the job when the requested final state could not
                    // be applied; they are turned into warnings on the embedding job's log instead
                    // of failing it.
                    if (pretransStatClient.confirmedInsteadOfProofreadWarningShowed)
                    {
                        embeddingJob.JobInfo.LogWarningLocalized(ExceptionMessageSources.Strings, "Project.PreTranslationController.PreTranslateController.ProofreadStatusNotPossible");
                    }
                    if (pretransStatClient.confirmedInsteadOfReviewer1ConfirmedWarningShowed)
                    {
                        embeddingJob.JobInfo.LogWarningLocalized(ExceptionMessageSources.Strings, "Project.PreTranslationController.PreTranslateController.Reviewer1ConfirmedStatusNotPossible");
                    }

                    // Open documents are refreshed only after a successful run, and SyncInvoke
                    // runs each refresh on the document control's thread.
                    if (pretransStatClient.JobInfo.IsFinishedsuccessfully)
                    {
                        foreach (ProjectTranslationDocumentInfo trinfo in projectDocument.TranslationInfos)
                        {
                            if (trinfo.Document != null && trinfo.Document.DocumentControl != null)
                            {
                                InvokeHelper.SyncInvoke(trinfo.Document.DocumentControl, new Action(() =>
                                {
                                    trinfo.Document.RefreshAllErrorsFast();
                                    trinfo.Document.DocumentControl.UpdateView();
                                }));
                            }
                        }
                    }
                    // The processed-document count is taken from the documents array length.
                    return new ClientAutomatedActionResult(pretransStatClient.JobInfo.IsFinishedsuccessfully, pretransStatClient.JobInfo.Exception, documents.Length, null);
                }
                finally
                {
                    RentaZo.Controls.GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Document);
                    RentaZo.Controls.GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Document, projectDocument.ProjectGuid, null);
                }
            }
        }

        /// <summary>
        /// Opens the statistics dialog in local project mode as a modal window, with document GUI
        /// events suspended while it is open and a change event fired after it closes.
        /// </summary>
        public static void ExecuteStatisticsOnClient(Form ownerForm, ProjectDocument projectDocument)
        {
            if (projectDocument == null)
            {
                throw new ArgumentNullException("projectLevel");
            }

            //MQ-3565: Files and views referring to each other must not be accessed before making sure the
            //'refer to' file is loaded completely. Refer to file is MemoTranslationDocument, which is TranslationDocument_LiveDocs.
            projectDocument.WaitForAsyncResourceLoading(true, true);

            RentaZo.Controls.GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Document);

            try
            {

                using (StatisticsForm statForm = new StatisticsForm())
                {
                    statForm.SetLocalProjectMode(projectDocument);
                    statForm.ShowDialog(ownerForm);
                }
            }
            finally
            {
                RentaZo.Controls.GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Document);
                RentaZo.Controls.GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Document, projectDocument.ProjectGuid, null);
            }
        }

        /// <summary>
        /// When diagnostic measurement is enabled in the client development config, TM and corpus
        /// batch lookups are measured around the base job; the finally block stops both
        /// measurements even if the job throws.
        /// </summary>
        public override void DoJob()
        {
            IClientDevConfig config = ClientDevConfig.Instance;
            if (config.DiagnosticMeasurementIsEnabled)
            {
                tmDiagnosticManager = new DiagnosticManager<TMBatchLookupDiagnosticResult>(new DiagnosticManagerSettings("TM batch lookup", false, config.DiagnosticMeasurementResultCount));
                corpusDiagnosticManager = new DiagnosticManager<CorpusBatchLookupDiagnosticResult>(new DiagnosticManagerSettings("Corpus batch lookup", false, config.DiagnosticMeasurementResultCount));

                tmDiagnosticManager.StartMeasurement();
                corpusDiagnosticManager.StartMeasurement();

                try
                {
                    base.DoJob();
                }
                finally
                {
                    tmDiagnosticManager.StopMeasurement(false);
                    corpusDiagnosticManager.StopMeasurement(false);
                }
            }
            else
            {
                base.DoJob();
            }
        }

        /// <summary>
        /// Pre-run validation that returns false to abort. Open-document scopes must share one
        /// target language, and with analysis on, TMs lacking rights can be removed at the user's
        /// choice. Corpora lacking lookup rights only cause a continue-or-abort prompt.
        /// </summary>
        public bool RunChecks()
        {
            //we have to move this check from the UI to here, because we
            //don't know the scope settings (i. e. selected folders recursively) at the time of display of the dialog
            if (scope == Scope.OpennedDocuments || scope == Scope.OpennedViews)
            {
                string targetLangCodeOfOpennedDocuments = null;
                // The first open translation document fixes the expected target language; the
                // first document with a different one raises the warning and aborts, and
                // non-translation documents are ignored.
                foreach (Document doc in ClientApplication.Instance.WindowManager.OpennedDocuments)
                {
                    if (doc is TranslationDocument)
                    {
                        if (targetLangCodeOfOpennedDocuments == null)
                        {
                            targetLangCodeOfOpennedDocuments = ((TranslationDocument)doc).TargetLangCode;
                        }
                        else if (((TranslationDocument)doc).TargetLangCode != targetLangCodeOfOpennedDocuments)
                        {
                            string message = RentaZoResourceManager.Instance.GetString("Project.Statistics.OpenDocumentsScope.MultipleTragetLansgWarning");
                            string caption = AppDefines.AppName;
                            GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                }
            }
            if (statisticsOptions.Analysis)
            {
                // The TM filter may be null when no filter was saved; it is passed on unchanged to
                // GetProjectInfos.
                TMLanguageFilter[] tmsInProject = pretransOptions.ResourceFilter?.TMFilter;
                foreach (String targetLangCode in projectDocument.TargetLangCodes)
                {
                    TMProjectInfoCollection tmsInfos = ProjectTMManager.Instance.GetProjectInfos(targetLangCode, tmsInProject);
                    // Only the first count per language is stored here; it is overwritten only
                    // after TMs are removed below.
                    if (!tmCountsPerTargetLangs.ContainsKey(targetLangCode))
                    {
                        tmCountsPerTargetLangs.Add(targetLangCode, tmsInfos.Count);
                    }

                    List<TMProjectInfo> accessDenied = new List<TMProjectInfo>();
                    foreach (TMProjectInfo tm in tmsInfos)
                    {
                        // Only remote TMs are checked, each through an authorization manager for
                        // its URL that runs silently, and a TM without the Import permission goes
                        // into the denied list.
                        if (tm.GlobalInfo.TMType == TMType.Remote)
                        {
                            IAuthorizationManager am = RemotingObjectFactory.GetAuthorizationManager(tm.GlobalInfo.Url, RentaZo.Common.Remoting.RemotingGuiBehavior.Silent);

                            if (!am.HasRight(tm.GlobalInfo.Guid, TranslationMemoryPCR.Permissions.Import))
                            {
                                accessDenied.Add(tm);
                            }
                        }
                    }
                    if (accessDenied.Count > 0)
                    {
                        string message = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.TMRightProblems");
                        string tmsString = "";
                        foreach (TMProjectInfo tm in accessDenied)
                        {
                            tmsString += "\n\t" + tm.GlobalInfo.Name;
                        }

                        DialogResult result = GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext, String.Format(message, tmsString), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                        // Yes removes the denied TMs from the project and recounts that language;
                        // No aborts the whole run.
                        if (result == DialogResult.Yes)
                        {
                            foreach (TMProjectInfo tm in accessDenied)
                            {
                                ProjectTMManager.Instance.RemoveFromProject(tm.GlobalInfo, tm.LanguageCode);
                            }
                            tmsInfos = ProjectTMManager.Instance.GetProjectInfos(targetLangCode, tmsInProject);
                            tmCountsPerTargetLangs[targetLangCode] = tmsInfos.Count;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                // The corpus count does not depend on the language, so it is stored once.
                corpusCount = CorpusManager.ProjectCorpusManager.Instance.ProjectCorpusList.CorpusList.Where(c => matchCorpusFilter(c.Guid)).Count();
                // Corpora without the Lookup permission trigger a prompt only if at least one of
                // them passes the current corpus filter; answering anything but Yes aborts. Unlike
                // TMs, these corpora stay in the project.
                List<CorpusInfo> corporaWithoutImportRights = CorpusManager.ProjectCorpusManager.Instance.CheckPermissionsProject(CorpusPCR.Permissions.Lookup);
                if (corporaWithoutImportRights != null && corporaWithoutImportRights.Count > 0 && corporaWithoutImportRights.Any(e => matchCorpusFilter(e.Guid)))
                {
                    string message = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.RDRightsProblem");

                    if (GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext, String.Format(message, String.Join(", ", corporaWithoutImportRights.Select(ci => ci.Name).ToArray())), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the diagnostic record for one TM batch lookup item from the project, the document
        /// and row, and the source segment's tag count and text.
        /// </summary>
        protected override TMBatchLookupDiagnosticScopeItem getTMBatchLookupScopeItem(IScopeItem scopeItem)
        {
            return new TMBatchLookupDiagnosticScopeItem(projectDocument.ProjectGuid,
                projectDocument.ProjectName,
                scopeItem.DocumentInfo.DocumentGuid,
                scopeItem.DocumentInfo.DisplayName,
                scopeItem.DocumentInfo.TargetLangCode,
                scopeItem.RowIndex,
                scopeItem.SourceSegment.FinalView.NumberOfTags,
                scopeItem.SourceSegment.FinalText.ToString());
        }

        /// <summary>
        /// Corpus counterpart of the diagnostic record; it carries no segment data.
        /// </summary>
        protected override CorpusBatchLookupDiagnosticScopeItem getCorpusBatchLookupScopeItem(IScopeItem scopeItem)
        {
            return new CorpusBatchLookupDiagnosticScopeItem(projectDocument.ProjectGuid,
                projectDocument.ProjectName,
                scopeItem.DocumentInfo.DocumentGuid,
                scopeItem.DocumentInfo.DisplayName,
                scopeItem.DocumentInfo.TargetLangCode,
                scopeItem.RowIndex);
        }

        /// <summary>
        /// Corpus batch lookups go to the project corpus manager, whose batch was opened for the
        /// current language pair in onTargetLanguageOfProcessedDocumentsChanged.
        /// </summary>
        protected override CorpusHit[,][] doCorpusBatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options)
        {
            return CorpusManager.ProjectCorpusManager.Instance.BatchLookupBest(segments, precedingSegments, followingSegments, contextIDs, options);
        }

        protected override RentaZo.TranslationMemory.Common.TMHit[,][] doTMBatchLookupBest(RentaZo.TranslationMemory.Common.BatchLookupBestItem[] lookupItems, bool unambiguityCheck, int matchRateThreshold, int matchRateThresholdPretranslate, RentaZo.CoreStructures.LSCOptions lscOptions, RentaZo.Common.LanguagePair languagePair)
        {
            // The pretranslate flag passed on is null while pretranslating and false for a
            // statistics-only run.
            bool? batchLookupIsPretranslate = null;
            if (!isPreTranslationRunning)
            {
                batchLookupIsPretranslate = false;
            }
            return ProjectTMManager.Instance.BatchLookupBest(lookupItems, unambiguityCheck, matchRateThreshold, matchRateThresholdPretranslate, lscOptions, batchLookupIsPretranslate, languagePair, project.StrictSubLangMatchingTM);
        }

        /// <summary>
        /// Closes the TM and corpus batches under the same condition that
        /// onTargetLanguageOfProcessedDocumentsChanged uses to open them.
        /// </summary>
        protected override void endBatchLookup()
        {
            if (isPreTranslationRunning || statisticsOptions.Analysis)
            {
                ProjectTMManager.Instance.EndBatchLookup();
                CorpusManager.ProjectCorpusManager.Instance.EndBatchLookupBest();
            }
        }

        /// <summary>
        /// Builds a scope manager used only for versioning: it has no document callbacks, it is
        /// read-only unless pretranslating, and it uses the same language list, locked-row rule and
        /// document or scope choice as initializeScopeManager, so the two must change together.
        /// </summary>
        protected override void initializeVersioningScopeManager(bool delayDocumentClosingOfEveryDocumentToTheEndOfScope = false)
        {
            ScopeManager scopeManager;
            // When the project has no current target language, all target languages are in scope;
            // otherwise only the current one. Locked rows are excluded only when statistics run
            // with IncludeLockedRows off.
            ScopeManagerOptions scopeManagerOptions = new ScopeManagerOptions(null, null, projectDocument, projectDocument.CurrentLanguagePair.Target == null ? new List<string>(projectDocument.TargetLangCodes) : new List<string>(new string[] { projectDocument.CurrentTargetLangCode }), true, isStatisticsRunning ? statisticsOptions.IncludeLockedRows : true);
            if (!isPreTranslationRunning)
            {
                scopeManagerOptions.IsReadOnlyScope = true;
            }

            if (documents != null || scope == Scope.SpecifiedDocuments)
            {
                scopeManager = new ScopeManager(documents, scopeManagerOptions, delayDocumentClosingOfEveryDocumentToTheEndOfScope);
            }
            else
            {
                scopeManager = new ScopeManager(scope, scopeManagerOptions, delayDocumentClosingOfEveryDocumentToTheEndOfScope);
            }

            if (isPreTranslationRunning)
            {
                scopeManager.UndoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.PreTranslate", null);
            }
            scopeManagerForVersioning = scopeManager;
        }

        /// <summary>
        /// Builds the scope manager that drives processing: onDocumentStart and onDocumentEnd are
        /// called per document, and a target-language callback lets batch lookups and homogeneity
        /// TMs switch language pairs during the run.
        /// </summary>
        protected override void initializeScopeManager(bool delayDocumentClosingOfEveryDocumentToTheEndOfScope = false)
        {
            ScopeManager scopeManager;
            ScopeManagerOptions scopeManagerOptions = new ScopeManagerOptions(onDocumentStart, onDocumentEnd, projectDocument, projectDocument.CurrentLanguagePair.Target == null ? new List<string>(projectDocument.TargetLangCodes) : new List<string>(new string[] { projectDocument.CurrentTargetLangCode }), true, isStatisticsRunning ? statisticsOptions.IncludeLockedRows : true);
            if (!isPreTranslationRunning)
            {
                scopeManagerOptions.IsReadOnlyScope = true;
            }

            if (documents != null || scope == Scope.SpecifiedDocuments)
            {
                scopeManager = new ScopeManager(documents, scopeManagerOptions, delayDocumentClosingOfEveryDocumentToTheEndOfScope);
            }
            else
            {
                scopeManager = new ScopeManager(scope, scopeManagerOptions, delayDocumentClosingOfEveryDocumentToTheEndOfScope);
            }
            scopeManager.TargetLanguageChangedCallback = onTargetLanguageOfProcessedDocumentsChanged;

            if (isPreTranslationRunning)
            {
                scopeManager.UndoMessage = RentaZoResourceManager.Instance.GetTrickyString("UndoMessage.PreTranslate", null);
            }
            this.scopeManager = scopeManager;
        }

        /// <summary>
        /// A report is produced only when createReport is set; automated runs record "n/a" as
        /// creator and the automated creation method, and the report is stored in the project
        /// through storeReport.
        /// </summary>
        protected override void onFinishStatisticsResult(StatisticsResult.StatInfo result)
        {
            if (createReport)
            {
                PreTranslateAndStatisticsCommon.GenerateReportFromStatisticsResult(result, statisticsOptions, isStartedFromAutoAction ? "n/a" : projectDocument.CreatedBy, isStartedFromAutoAction ? ReportCreationMethod.AutomatedAction : ReportCreationMethod.Manual, storeReport);
            }
        }

        /// <summary>
        /// The comparer receives this controller as its TM info provider, so TM rank and language
        /// comparisons come from GetTMRankInfo and CompareTMLanguageToDocumentLanguage below.
        /// </summary>
        protected override int compareFuzzyHits(IFuzzyHit hit1, IFuzzyHit hit2)
        {
            return FuzzyHitComparer.CompareFuzzyHits(hit1, hit2, new FuzzyHitComparerTMOptions(false, this, project.StrictSubLangMatchingTM));
        }

        /// <summary>
        /// The lookup uses the current document's translation environment with default options; the
        /// highlighting output is discarded.
        /// </summary>
        protected override List<VeldeViklatableHit> doVeldeViklationLookup(TranslationRow translationRow)
        {
            NonVeldeVikLookUpOptions lookupOptions = new NonVeldeVikLookUpOptions(false, null, null);

            List<Highlight> highlighting;
            return new List<VeldeViklatableHit>(currentDocument.TranslationEnv.VeldeViklationManager.Lookup(translationRow.Source, out highlighting, lookupOptions));
        }

        /// <summary>
        /// The lookup reads the controller's pretransCorpusLookupSettings, whose language codes
        /// onTargetLanguageOfProcessedDocumentsChanged keeps current, and narrows corpora with new
        /// CorpusFilter copies of the resource filter; a null filter is passed as null.
        /// </summary>
        protected override CorpusHit[] doCorpusLookup(Segment sourceseg, Segment precedingseg, Segment followingseg, string contextID, CorpusLookupSettings lookupSettings)
        {
            return CorpusManager.ProjectCorpusManager.Instance.Lookup(sourceseg, precedingseg, followingseg, contextID, pretransCorpusLookupSettings, pretransOptions.ResourceFilter?.Corpora?.Select(corpus => new CorpusFilter(corpus.CorpusGuid, corpus.TargetLangCode)).ToArray()).CorpusHits;
        }

        /// <summary>
        /// A null plugin id or the literal "Off" means no MT service; any other id is usable only
        /// if the document data resolves a plugin name for it.
        /// </summary>
        protected override bool canServiceBeUsedForBatchLookup(string lookupPluginId, PreTranslateDocumentDataBase documentData)
        {
            if (lookupPluginId == null || lookupPluginId == "Off")
            {
                return false;
            }
            String pluginName = documentData.GetPreTranslationPluginName(lookupPluginId);

            return pluginName != null;
        }

        /// <summary>
        /// Runs an MT batch lookup for the document's language pair with request metadata. Each
        /// active row gets a SegmentIndex counting from 0 in the order of activeIndexes; for
        /// example, rows [4, 9] get indexes 0 and 1. The document data must be
        /// LocalPreTranslateDocumentData.
        /// </summary>
        protected override MachineTranslatableHit[] doMTLookup(Segment[] segm, Segment[] tmSource, Segment[] tmTarget, List<int> activeIndexes, PreTranslateDocumentDataBase documentData, out Exception[] exceptions)
        {
            LanguagePair languagePair = new LanguagePair(project.SourceLangCode, documentData.TargetLanguageCode);
            List<MTRequestSegmentMetadata> segmentLevelMetadata = new List<MTRequestSegmentMetadata>();
            if (activeIndexes != null)
            {
                int counter = 0;
                foreach (int index in activeIndexes)
                {
                    TranslationRow translationRow = documentData.DocumentAccessor[index];
                    segmentLevelMetadata.Add(new MTRequestSegmentMetadata
                    {
                        SegmentID = translationRow.RowID,
                        SegmentStatus = translationRow.Decoration.TranslationState,
                        SegmentIndex = counter
                    });
                    counter++;
                }
            }

            MTRequestMetadata metaData = new MTRequestMetadata()
            {
                ProjectID = project.ProjectID,
                ClientID = project.ClientID,
                Domain = project.Domain,
                Subject = project.Subject,
                DocumentID = documentData.DocumentId,
                ProjectGuid = project.ProjectGuid,
                SegmentLevelMetadata = segmentLevelMetadata,
            };
            // Plugins and AIQE providers are taken from the pretranslation options for this exact
            // language pair.
            var selectedPlugins = pretransOptions.GetSelectedMTPluginIdList(languagePair);
            var selectedAIQEProviders = pretransOptions.GetSelectedAIQEForCurrentLanguagePair(languagePair);
            MTLookupOptions batchLookupOptions = new MTLookupOptions(languagePair, segm, tmSource, tmTarget, selectedPlugins, selectedAIQEProviders, metaData);
            MachineTranslatableHit[] result = ((LocalPreTranslateDocumentData)documentData).Lookup(batchLookupOptions, out exceptions);

            return result;
        }

        /// <summary>
        /// Same pattern as the other current-document lookup: default options, and the highlighting
        /// output is discarded.
        /// </summary>
        protected override NonTranslatableHit[] doNonTranslatableLookup(TranslationRow translationRow)
        {
            NonVeldeVikLookUpOptions lookupOptions = new NonVeldeVikLookUpOptions(false, null, null);

            List<Highlight> highlighting;
            return currentDocument.TranslationEnv.NonTranslatableManager.Lookup(translationRow.Source, out highlighting, lookupOptions);
        }

        /// <summary>
        /// A recognizer is created for each call, and it applies the source and target number
        /// settings held by the job.
        /// </summary>
        protected override NumberHit[] doNumberLookup(Segment sourceSegment)
        {
            INumberRecognizer numberRecognizer = numberRecognizerFactory.CreateForLookup(false);
            return numberRecognizer.Lookup(sourceSegment, sourceNumberSettings, targetNumberSettings).ToArray();
        }

        protected override TBHit[] doTBLookup(Segment sourceseg)
        {
            return ProjectTBManager.Instance.Lookup(sourceseg, currentDocument.TranslationEnv.LanguagePair);
        }

        /// <summary>
        /// The TM lookup is narrowed to the project source language, the current document's target
        /// language and the TM filter.
        /// </summary>
        protected override TMHit[] doTMLookup(BasicLookupParams lookupParams)
        {
            return ProjectTMManager.Instance.Lookup(lookupParams, -1, project.SourceLangCode, currentDocument.DocumentInfo.TargetLangCode, pretransOptions.ResourceFilter?.TMFilter);
        }

        /// <summary>
        /// A snapshot after pretranslation is made only when requested and when neither auto
        /// split/join nor fragment assembly is used. For example, CreateSnapShotAfterPretranslate
        /// with AutoSplitJoin on yields false.
        /// </summary>
        protected override bool isSnapShotEnabledAfterPretranslate()
        {
            return (pretransOptions.CreateSnapShotAfterPretranslate
                && !pretransOptions.AutoSplitJoin
                && pretransOptions.FragmentAssemblySettings == null);
        }

        protected override String getCurrentUsername()
        {
            return projectDocument.GetUserNamePovider().UserName;
        }

        /// <summary>
        /// The match threshold comes from the hit's own TM or corpus settings when they exist; any
        /// other hit, or a resource without settings, falls back to the project's default TM match
        /// threshold.
        /// </summary>
        protected override int getAnyMatchRate(IFuzzyHit hit)
        {
            if (hit is RentaZo.TranslationMemory.Common.TMHit)
            {
                if (ProjectTMManager.Instance.TMSettingsManager != null && ProjectTMManager.Instance.TMSettingsManager[hit.SourceResourceGuid] != null)
                {
                    return ProjectTMManager.Instance.TMSettingsManager[hit.SourceResourceGuid].MatchThreshold;
                }
            }
            else if (hit is CorpusHit)
            {
                if (CorpusManager.ProjectCorpusManager.Instance.CorpusSettingsManager != null && CorpusManager.ProjectCorpusManager.Instance.CorpusSettingsManager[hit.SourceResourceGuid] != null)
                {
                    return CorpusManager.ProjectCorpusManager.Instance.CorpusSettingsManager[hit.SourceResourceGuid].MatchThreshold;
                }
            }

            return projectDocument.TMDefaultSettings.MatchThreshold;
        }

        /// <summary>
        /// Good-match threshold lookup in three steps: the resource's own settings, then the TM or
        /// corpus manager's project default, and finally the caller's defaultGoodMatchRate.
        /// </summary>
        protected override int getGoodMatchRate(int defaultGoodMatchRate, IFuzzyHit hit)
        {
            if (hit is RentaZo.TranslationMemory.Common.TMHit)
            {
                if (ProjectTMManager.Instance.TMSettingsManager != null)
                {
                    if (ProjectTMManager.Instance.TMSettingsManager[hit.SourceResourceGuid] != null)
                    {
                        return ProjectTMManager.Instance.TMSettingsManager[hit.SourceResourceGuid].GoodMatchThreshold;
                    }
                    else if (ProjectTMManager.Instance.TMSettingsManager.ProjectTMDefaultSettings != null)
                    {
                        return ProjectTMManager.Instance.TMSettingsManager.ProjectTMDefaultSettings.GoodMatchThreshold;
                    }
                }
            }
            else if (hit is CorpusHit)
            {
                if (CorpusManager.ProjectCorpusManager.Instance.CorpusSettingsManager != null)
                {
                    if (CorpusManager.ProjectCorpusManager.Instance.CorpusSettingsManager[hit.SourceResourceGuid] != null)
                    {
                        return CorpusManager.ProjectCorpusManager.Instance.CorpusSettingsManager[hit.SourceResourceGuid].GoodMatchThreshold;
                    }
                    else if (CorpusManager.ProjectCorpusManager.Instance.CorpusSettingsManager.ProjectCorpusDefaultSettings != null)
                    {
                        return CorpusManager.ProjectCorpusManager.Instance.CorpusSettingsManager.ProjectCorpusDefaultSettings.GoodMatchThreshold;
                    }
                }
            }

            return defaultGoodMatchRate;
        }

        /// <summary>
        /// Returns null when the project has no TM default settings.
        /// </summary>
        protected override int? GetProjectDefaultTMGoodMatchRate()
        {
            var tmDefault = projectDocument.TMDefaultSettings?.GoodMatchThreshold;
            return tmDefault;
        }

        /// <summary>
        /// Gate before pretranslation: server TMs within the filter that lack the Import permission
        /// may be removed (Yes) or abort the run (No), and filtered corpora without Lookup rights
        /// need confirmation. Only after the checks pass is versioning initialised, so an aborted
        /// run creates no snapshot.
        /// </summary>
        protected override bool initPretranslate()
        {
            List<TMProjectInfo> tmsWithoutImportRights = new List<TMProjectInfo>();
            foreach (TMProjectInfo tm in ProjectTMManager.Instance.GetProjectInfos())
            {
                if (matchTMFilter(tm.Guid) && tm.GlobalInfo.Type == ResourceType.Server)
                {
                    IAuthorizationManager am = RemotingObjectFactory.GetAuthorizationManager(tm.GlobalInfo.Url, RentaZo.Common.Remoting.RemotingGuiBehavior.Silent);

                    if (!am.HasRight(tm.GlobalInfo.Guid, TranslationMemoryPCR.Permissions.Import))
                    {
                        tmsWithoutImportRights.Add(tm);
                    }
                }
            }
            if (tmsWithoutImportRights.Count > 0)
            {
                string message = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.TMRightProblems");
                string tmsString = "";
                foreach (TMProjectInfo tm in tmsWithoutImportRights)
                {
                    tmsString += "\n\t" + tm.GlobalInfo.Name;
                }

                DialogResult result = GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext, String.Format(message, tmsString), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    foreach (TMProjectInfo tm in tmsWithoutImportRights)
                    {
                        ProjectTMManager.Instance.RemoveFromProject(tm.GlobalInfo, tm.LanguageCode);
                    }
                }
                else
                {
                    return false;
                }
            }

            List<CorpusInfo> corporaWithoutImportRights = CorpusManager.ProjectCorpusManager.Instance.CheckPermissionsProject(CorpusPCR.Permissions.Lookup);
            if (corporaWithoutImportRights != null && corporaWithoutImportRights.Count > 0 && corporaWithoutImportRights.Any(e => matchCorpusFilter(e.Guid)))
            {
                string message = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.RDRightsProblem");

                if (GuiContextHelper.ShowMessageBoxFromBackgroundThread(GuiContext, String.Format(message, String.Join(", ", corporaWithoutImportRights.Select(ci => ci.Name).ToArray())), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    return false;
                }
            }

            // The minor version records the reason, the user and a summary of acceptance,
            // unambiguity and MT use; whether it is created follows
            // CreateSnapShotBeforePretranslate.
            MinorVersionCreateParams minorVersionParams = new MinorVersionCreateParams(MinorCreationReason.BeforePreTranslate, projectDocument.GetUserNamePovider().UserName, MinorVersionDetailsHelper.Pretranslate(pretransOptions.Acceptance, pretransOptions.OnlyUnambiguousMatches, pretransOptions.UseMT));
            minorVersionParams.Comment = pretransOptions.NoteToSnapShotBeforePretranslate;
            scopeManager.InitScopeVersioning(pretransOptions.CreateSnapShotBeforePretranslate, false, minorVersionParams);

            return true;
        }

        /// <summary>
        /// Always false, so rows are never filled by copying the source in place of pretranslation.
        /// </summary>
        protected override bool copySourceToTargetIfNeededInsteadOfPreTranslate(IDocumentAccessor document, int rowIdx)
        {
            return false;
        }

        /// <summary>
        /// Scope manager callback at the start of each document: it records the document for the
        /// lookup methods, makes sure a TM count exists for every project target language,
        /// refreshes the filtered corpus count, and forwards to the base with the document's
        /// accessor.
        /// </summary>
        private void onDocumentStart(TranslationDocument doc, int segmentCount, IDocumentInfo documentInfo)
        {
            this.currentDocument = doc;

            foreach (string targetLanguageCode in projectDocument.TargetLangCodes)
            {
                RentaZo.TranslationMemory.Common.TMProjectInfoCollection tmsInfos = RentaZo.TranslationMemory.ProjectTMManager.Instance.GetProjectInfos(targetLanguageCode, pretransOptions.ResourceFilter?.TMFilter);
                // Counts already stored by RunChecks are kept, so a TM count is only filled in for
                // languages that lack one.
                if (!tmCountsPerTargetLangs.ContainsKey(targetLanguageCode))
                {
                    tmCountsPerTargetLangs.Add(targetLanguageCode, tmsInfos.Count);
                }
                corpusCount = CorpusManager.ProjectCorpusManager.Instance.ProjectCorpusList.CorpusList.Where(c => matchCorpusFilter(c.Guid)).Count();
            }

            // When the scope manager passes no document info, the project looks it up by the
            // document guid.
            base.onDocumentStart(doc.Accessor, segmentCount, documentInfo != null ? documentInfo : projectDocument.GetTranslationDocumentOrViewInfo(doc.DocumentInfo.DocumentGuid));
        }

        /// <summary>
        /// Lists the analysis resources for the current language pair: the filtered TMs of its
        /// target language plus the corpora that pass the corpus filter, keyed by guid. With no
        /// current pair the result is empty.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<Guid, AnalysisResource> getResourceList()
        {
            Dictionary<Guid, AnalysisResource> resourceList = new Dictionary<Guid, AnalysisResource>();
            if (currentLanguagePair == null)
            {
                return resourceList;
            }
            RentaZo.TranslationMemory.Common.TMProjectInfoCollection result = RentaZo.TranslationMemory.ProjectTMManager.Instance.GetProjectInfos(currentLanguagePair.Target.LangCode, pretransOptions.ResourceFilter?.TMFilter);
            for (int j = 0; j < result.Count; j++)
            {
                resourceList.Add(result[j].GlobalInfo.Guid, new AnalysisResource(result[j].GlobalInfo.Guid, result[j].GlobalInfo.Name, AnalysisResourceType.TranslationMemory));
            }
            foreach (var corpus in CorpusManager.ProjectCorpusManager.Instance.ProjectCorpusList.CorpusList.Where(c => matchCorpusFilter(c.Guid)))
            {
                resourceList.Add(corpus.Guid, new AnalysisResource(corpus.Guid, corpus.Name, AnalysisResourceType.Corpus));
            }

            return resourceList;
        }

        /// <summary>
        /// Scope manager callback for a new language pair. It does nothing during repetition
        /// detection; otherwise it creates one temporary homogeneity TM per pair, restarts the TM
        /// and corpus batch lookups for the pair, updates the corpus lookup languages and logs the
        /// MT plugins in use.
        /// </summary>
        private void onTargetLanguageOfProcessedDocumentsChanged(TranslationDocument translationDocument, LanguagePair newLanguagePair)
        {
            if (repDetectUnderway == true)
            {
                return;
            }

            if (statisticsOptions.Homogeneity)
            {
                Guid homogeneityTmGuid;
                // Homogeneity TMs are keyed by the pair's FileString, so returning to a pair seen
                // earlier reuses its TM instead of creating another.
                if (!tempHomogeneityTmsByLanguages.TryGetValue(newLanguagePair.FileString, out homogeneityTmGuid))
                {
                    homogeneityTmGuid = Guid.NewGuid();
                    TMCreateInfo createInfo = buildHomogeneityTmCreateInfo(homogeneityTmGuid, newLanguagePair.ToLangCodePair());
                    RentaZo.TranslationMemory.TMEngineCollection.GetTMEngine(TempTMEngineType).CreateWithGuid(createInfo, homogeneityTmGuid, getTagStrictnessSetting(projectDocument), true);

                    tempHomogeneityTmsByLanguages.Add(newLanguagePair.FileString, homogeneityTmGuid);
                }
            }

            // Batch lookups are needed only when pretranslating or analysing; the previous batch
            // is ended before a new one is begun, mirroring endBatchLookup.
            if (isPreTranslationRunning || statisticsOptions.Analysis)
            {
                bool? proj = null;
                if (!isPreTranslationRunning)
                {
                    proj = false;
                }
                ProjectTMManager.Instance.EndBatchLookup();
                ProjectTMManager.Instance.BeginBatchLookup(50, proj, newLanguagePair.Source.LangCode, newLanguagePair.Target.LangCode, TMBatchLookupReason.Statistics, pretransOptions.ResourceFilter?.TMFilter);
                CorpusManager.ProjectCorpusManager.Instance.EndBatchLookupBest();
                // The corpus batch keeps at most one hit per segment at a match threshold of 50,
                // with fragment lookup on and monolingual lookup off.
                CorpusManager.ProjectCorpusManager.Instance.BeginBatchLookupBest(new CorpusLookupSettings()
                {
                    MatchThreshold = 50,
                    MaxHitCount = 1,
                    PerformMonoLingLookup = false,
                    SrcLangCode = newLanguagePair.Source.LangCode,
                    TrgLangCode = newLanguagePair.Target.LangCode,
                    FragmentLookup = true,
                    StrictSubLangMatching = projectDocument.StrictSubLangMatchingLiveDocs
                },
                    pretransOptions.ResourceFilter?.Corpora?.Select(corpus => new CorpusFilter(corpus.CorpusGuid, corpus.TargetLangCode)).ToArray());

                // These language codes must follow the pair, because doCorpusLookup uses
                // pretransCorpusLookupSettings for single lookups.
                pretransCorpusLookupSettings.SrcLangCode = newLanguagePair.Source.LangCode;
                pretransCorpusLookupSettings.TrgLangCode = newLanguagePair.Target.LangCode;

                // With MT on, one info line is logged for each selected plugin of the new pair; a
                // pair with no selection logs nothing. With MT off, a single "not requested" line
                // is logged.
                if (pretransOptions.UseMT)
                {
                    var pluginIdList = pretransOptions.GetSelectedMTPluginIdList(newLanguagePair);
                    if (pluginIdList != null)
                    {
                        foreach (var idToUse in pluginIdList)
                        {
                            string pluginName = translationDocument.MTHandler.GetPreTranslationPluginName(newLanguagePair, idToUse);
                            jobInfo.LogInfoLocalized(ExceptionMessageSources.Strings, "Project.PreTranslateController.UsingMT", newLanguagePair.Source.LangCode, newLanguagePair.Target.LangCode, pluginName);
                        }
                    }
                }
                else
                {
                    jobInfo.LogInfoLocalized(ExceptionMessageSources.Strings, "Project.PreTranslateController.MTLookupNotRequested", newLanguagePair.Source.LangCode, newLanguagePair.Target.LangCode);
                }
            }
        }

        /// <summary>
        /// Stores the single report in the project through its report controller.
        /// </summary>
        private void storeReport(Report report, Guid? analysisReportId = null)
        {
            projectDocument.ReportController.StoreReport(new Report[] { report });
        }

        #endregion

        /// <summary>
        /// Exchanges two booleans through ref parameters; used to restore the user's snapshot flags
        /// before saving settings.
        /// </summary>
        private static void swapBoolValues(ref bool value1, ref bool value2)
        {
            var tmp = value1;
            value1 = value2;
            value2 = tmp;
        }

        /// <summary>
        /// Sets the TM and corpus thresholds together through a chained assignment. ExactMatch
        /// gives 100 and ExactMatchWithContext gives 101; GoodMatch copies GoodMatchRate, so 85
        /// gives 85. Any other acceptance leaves both at -1.
        /// </summary>
        private static void refineMatchThresholds(PreTranslateOptions pretransOptions, CorpusLookupSettings corpusLookupSettings)
        {
            pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = -1;
            if (pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatch)
            {
                pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = 100;
            }
            else if (pretransOptions.Acceptance == PreTranslateAcceptance.GoodMatch)
            {
                pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = pretransOptions.GoodMatchRate;
            }
            else if (pretransOptions.Acceptance == PreTranslateAcceptance.ExactMatchWithContext)
            {
                pretransOptions.MatchThreshold = corpusLookupSettings.MatchThreshold = 101;
            }
        }

        /// <summary>
        /// Applies each target language's number format override from the editor settings to the
        /// options, one language at a time.
        /// </summary>
        private static void applyTargetLanguageNumberSettings(PreTranslateOptions pretransOptions, IProjectDocument projectDocument)
        {
            foreach (String targetLanguageCode in projectDocument.TargetLangCodes)
            {
                var numberFormatOverride = ImmersiveEditorSettings.Instance.GetNumberFormatOverride(targetLanguageCode);
                pretransOptions.SetNumberSettingsForLang(numberFormatOverride);
            }
        }

        /// <summary>
        /// Applies the editor's default number settings for the project source language.
        /// </summary>
        private static void applySourceNumberSettings(PreTranslateOptions pretransOptions, IProjectDocument projectDocument)
        {
            var sourceSettings = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings(projectDocument.SourceLangCode);
            pretransOptions.SetDefaultNumberSettingsForSource(sourceSettings);
        }

        /// <summary>
        /// Maps content-source options onto pretranslation options. The acceptance is converted by
        /// its underlying numeric value, so the two enumerations must keep matching values.
        /// Fragment assembly settings are taken from the global fragment assembly settings only
        /// when fragment search is on.
        /// </summary>
        private static PreTranslateOptions buildContentSourcePretransOptions(ContentSourcePreTransOptions options)
        {
            PreTranslateOptions pretransOptions = new PreTranslateOptions();
            pretransOptions.Acceptance = (PreTranslateAcceptance)options.Acceptance;
            pretransOptions.OnlyUnambiguousMatches = options.OnlyUnambiguousMatches;
            if (options.FragmentSearch)
            {
                pretransOptions.FragmentAssemblySettings = TheFragmentAssemblySettings.GetSettings();
            }
            pretransOptions.UseMT = options.UseMachineTranslation;
            pretransOptions.AutoSplitJoin = options.AutoSplitJoin;
            pretransOptions.MinMatchImprovement = options.MinMatchImprovement;
            pretransOptions.MinSegmentLength = options.MinSegmentLength;
            pretransOptions.MaxNumberOfSegmentsToJoin = options.MaxNumberOfSegmentsToJoin;
            return pretransOptions;
        }

        /// <summary>
        /// Reads the inline-tag strictness from the TM settings stored for the project guid, or
        /// from the default settings.
        /// </summary>
        private static TMITagStrictness getTagStrictnessSetting(IProjectDocument projectDocument)
        {
            return projectDocument.TMSettingsManager.GetTMSettingsForTMOrDefault(projectDocument.ProjectGuid).ITagStrictness;
        }

        #region ITMInfoProvider members

        /// <summary>
        /// Returns null for a TM that is not in the project; otherwise rank info built from the
        /// TM's primary and master flags.
        /// </summary>
        public TMRankInfo GetTMRankInfo(Guid tmGuid)
        {
            TMProjectInfo tmInfo = ProjectTMManager.Instance.GetProjectInfos().FindByGuid(tmGuid);
            if (tmInfo == null)
            {
                return null;
            }

            return TMRankInfo.Create(tmInfo.IsPrimary, tmInfo.IsMaster);
        }
        #endregion

        /// <summary>
        /// Fills the telemetry fields shared by every pretranslation event. The project is reported
        /// only as a hash, and the local flag is always the string "True".
        /// </summary>
        protected override void addCommonTelemetryDataToMeasurement(PreTranslateEvent measurement)
        {
            measurement.PreTranslationId = preTranslationTelemetryId.ToString();
            measurement.ProjectIdHash = HashHelper.ComputeHash(projectDocument.ProjectGuid);
            measurement.ProjectIsLocal = (true).ToString();
            measurement.Scope = PreTranslateScopeTelemetry.ConvertPreTranslateScope(scope);
            measurement.WorkOnViews = convertScopeToWorkOnViews(scope).ToString();
            measurement.PreTranslateAcceptance = convertPreTranslateAcceptance(pretransOptions.Acceptance);
            measurement.OnlyUnambiguousMatches = pretransOptions.OnlyUnambiguousMatches.ToString();
            measurement.UseMachineTranslation = pretransOptions.UseMT.ToString();

            (int numberOfUsedTMs, bool allUsed) = PreTranslateAndStatisticsCommon.GetUsedTMCount(pretransOptions.ResourceFilter?.TMFilter, projectDocument.TMProjectInfos.GetGuids());
            // "all" is reported when every project TM is used; otherwise the number of used TMs.
            measurement.TranslationMemoryCount = allUsed ? "all" : numberOfUsedTMs.ToString();

            var corpora = projectDocument.RDProjectInfos.CorpusList;
            // A null corpus filter counts every project corpus. Otherwise distinct corpus guids
            // are counted, so corpus A for de and fr plus corpus B counts 2. "all" is reported
            // only for a non-zero count equal to the project's corpus count.
            var noOfUsedCorpora = pretransOptions.ResourceFilter?.Corpora == null
                ? corpora.Count
                : pretransOptions.ResourceFilter.Corpora.Select(c => c.CorpusGuid).Distinct().Count();
            bool allCorpusIsSelected = noOfUsedCorpora > 0 && noOfUsedCorpora ==corpora.Count;
            measurement.CorporaCount = allCorpusIsSelected ? "all" : noOfUsedCorpora.ToString(); 

            measurement.UseFragmentAssembling = (pretransOptions.FragmentAssemblySettings != null).ToString();
            measurement.UseTranslationMemoryDrivenSegmentation = pretransOptions.AutoSplitJoin.ToString();
        }

        //MQ-8201: This method extracts data from the pretranslation dialog based on the currently used target language
        protected override void addMTTelemetryDataToMeasurement(PreTranslateEvent measurement, string targetLangCode)
        {
            var mtPluginIdForTargetLang = pretransOptions.SelectedMTPlugins
                ?.FirstOrDefault(p => p.TargetLangCode == targetLangCode)?.SelectedPluginId;

            ResourceRef mtRef = null;
            try
            {
                mtRef = projectDocument.GetSingleResource("MTSettings", targetLangCode);

                if (mtRef == null)
                {
                    return;
                }

                var mtData = ClientResourceManager.Instance.GetResourceInfo(mtRef.Url, "MTSettings", mtRef.Guid, false);

                if (mtData == null)
                {
                    return;
                }

                ClientResourceManager.Instance.OpenResource(mtData.Url, "MTSettings", mtRef.Guid);
                MTSettingsData data = (MTSettingsData)ClientResourceManager.Instance.GetData(mtRef.Url, "MTSettings", mtRef.Guid);

                var availablePlugins = data.MTSettings.Select(setting => setting.PluginId).ToList();
                measurement.TargetLanguage = targetLangCode;
                measurement.MachineTranslationSettingsIsLocal = mtData.IsLocal().ToString();
                // The plugin chosen in the dialog for this language takes precedence; otherwise
                // the resource's pretranslation plugin is reported.
                measurement.PluginId = mtPluginIdForTargetLang ?? data.PreTranslationPluginId;
                measurement.ResourceIdHash = HashHelper.ComputeHash(mtRef.Guid);
                measurement.PreTranslationPluginId = data.PreTranslationPluginId;
                measurement.MachineTranslationLookupMode = convertLookupLevel(data.LookupMode);
                measurement.MatchPatchPluginId = data.MatchPatchPluginId;
                // The adaptive plugin id is reported only if it is among the plugins listed in the
                // settings; otherwise the field gets null.
                measurement.AdaptivePluginId = availablePlugins.FirstOrDefault(pluginId => pluginId == data.AdaptiveMTPluginId);
            }
            finally
            {
                if (mtRef != null)
                {
                    ClientResourceManager.Instance.CloseResource(mtRef.Url, mtRef.Guid);
                }
            }
        }

        protected override string GetSourceApplicationName()
        {
            return "rentaZo";
        }

        /// <summary>
        /// Compares a TM's target language with the project's current target language; the result
        /// is Unknown when there is no current language or the TM is not in the project.
        /// </summary>
        public LanguageCompareResult CompareTMLanguageToDocumentLanguage(Guid tmGuid)
        {
            TMProjectInfo tmInfo = ProjectTMManager.Instance.GetProjectInfos().FindByGuid(tmGuid);
            String currentLang = projectDocument.CurrentTargetLangCode;
            if (string.IsNullOrEmpty(currentLang) ||
                tmInfo == null)
            {
                return LanguageCompareResult.Unknown;
            }
            String tmLang = tmInfo.GlobalInfo.LangCodePair.TargetLangCode;

            return Common.HitLanguageHelper.CompareTMLanguageToDocumentLanguage(tmLang, currentLang);
        }
    }
}
