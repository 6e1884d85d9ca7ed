/*
 * Runs server-project pre-translation from the GUI. ExecutePreTranslate first rebuilds the stored
 * resource, MT plugin and AIQE selections against what the project and server currently offer,
 * then shows the pre-translate and statistics dialog and saves the user's choices. It then works
 * out which documents to process, setting aside documents with package assignments in progress
 * unless the user confirms including them. The chosen options are converted into the networking
 * PretranslateOptions and handed to a new controller instance, whose base-class doExec performs
 * the run. The instance stores only the document or division guids and the scope, which the base
 * class reads back through the two overrides; RunChecks verifies TM and corpus rights on the
 * server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.UserAssignment;
using RentaZo.Project.Dialogs;
using RentaZo.Project.LogicAndData;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AIQE;
using RentaZo.TranslationEnvironment.Common.MT;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using System.Text;
using RentaZo.Controls.WPF;
using RentaZo.Controls.WPF.Common;
using RentaZo.TranslationEnvironment.MT.DTO;
using Bridarix.Utils;
using RentaZo.Translation;

namespace RentaZo.Project.ServerProject
{
	/// <summary>
	/// This class holds the state of an operation started by the GUI:
	/// pre-translating one or more documents.
	/// We do it sequentially by documents, and in the background,
	/// so the user can use the project normally while waiting.
	/// </summary>
	internal class SPPreTranslateController : SPPreTranslateAndStatisticsControllerBase
	{
		/// <summary>
		/// Guids passed to the constructor and returned unchanged by
		/// getDocumentDivisionGuidsForOldServer; depending on how ExecutePreTranslate built them
		/// they may be document or division guids.
		/// </summary>
		private Guid[] docOrDivisionGuidsForPretranslate;
		/// <summary>
		/// Scope returned by getProjectScope: the whole project, the project limited to one target
		/// language, or the project limited to explicit guids.
		/// </summary>
		private ProjectDocumentScope projectScopeForPretranslate;

		/// <summary>
		/// Stores the targets and options for the base class and marks pre-translation as running;
		/// statistics are marked running only when statisticsOptions is not null. The base is
		/// always given Scope.Document, even when every document of the project was selected. An
		/// empty guid array passes the check; only null is rejected.
		/// </summary>
		public SPPreTranslateController(ServerProjectDocument serverProjectDoc, Guid[] docOrDivisionGuids, ProjectDocumentScope scope,
			PretranslateOptions pretransOptions, StatisticsOptions statisticsOptions = null)
			: base(serverProjectDoc, Scope.Document)
		{
			if (docOrDivisionGuids == null)
				throw new ArgumentException("No document specified to use for pre-translation.");
			if (pretransOptions == null)
				throw new ArgumentNullException("pretransOptions");

			this.docOrDivisionGuidsForPretranslate = docOrDivisionGuids;
			this.projectScopeForPretranslate = scope;
			this.isPreTranslationRunning = true;
			this.isStatisticsRunning = (statisticsOptions != null);
			this.pretransOptions = pretransOptions;
			this.statisticsOptions = statisticsOptions;
		}

		/// <summary>
		/// Drives the whole GUI flow and returns false only when the dialog is not closed with OK.
		/// Otherwise it returns true when nothing is left to pre-translate after excluding
		/// in-progress documents, or else the result of doExec. When currentTargetLangIsoCode is
		/// not null, it restricts project-wide runs to documents of that target language and is
		/// also passed to the dialog.
		/// </summary>
		public static bool ExecutePreTranslate(ServerProjectDocument serverProjectDoc,
			ServerProjectTranslationDocInfoCollection2 affectedDocs, Guid[] selectedDocOrDivisionGuids,
			Form ownerForm, string currentTargetLangIsoCode)
		{
			if (serverProjectDoc == null)
				throw new ArgumentNullException("serverProjectDoc");

		    List<Bridarix.Utils.LangCodePair> validLangPairs = new List<Bridarix.Utils.LangCodePair>();
		    foreach (var targetLang in serverProjectDoc.TargetLangList)
		    {
		        validLangPairs.Add(new Bridarix.Utils.LangCodePair(serverProjectDoc.SourceLang.LangCode, targetLang.LangCode));
		    }

		    // Older servers cannot take a subset of MT plugins or AIQE providers, so these
		    // selections are prepared, and later saved back, only when the server meets this
		    // minimum version.
		    bool serverSupportsPreTransFilter = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.PreTransWithSubsetOfResources, serverProjectDoc.ServerURLForServerProject);
			var pretransOptions = LocalPretranslateOptions.LoadUserSettings();

            // The TM and corpus filter is rebuilt from the stored project filter in every case,
            // dropping entries for resources no longer in the project.
            pretransOptions.ResourceFilter = getAndValidatePreTransPreferences( serverProjectDoc);
            if (serverSupportsPreTransFilter)
            {
                pretransOptions.SelectedMTPlugins = getAndValidateSelectedMTPlugins(serverProjectDoc);
                pretransOptions.AIQEProviders = getValidAIQEConfiguration(serverProjectDoc);
                // getValidAIQEConfiguration only adds languages with a provider other than None,
                // so a count above zero means at least one target language has AIQE available.
                pretransOptions.IsAIQEConfigured = pretransOptions.AIQEProviders.Count > 0;
                if (pretransOptions.IsAIQEConfigured)
                {
                    pretransOptions.SelectedLanguageAIQEPairs =
                        AIQEProviderHelper.GetSelectedAIQEProviders(serverProjectDoc, pretransOptions.AIQEProviders,
                            getProvidersFromProjectSettings(serverProjectDoc));
                }

                // AIQE is switched on only if it is available and one of the configured providers
                // is among the selected language pairs.
                if (pretransOptions.IsAIQEConfigured &&
                    AIQEProviderHelper.IsConfiguredProviderSelected(pretransOptions.AIQEProviders,
                        pretransOptions.SelectedLanguageAIQEPairs))
                {
                    pretransOptions.UseAIQE = true;
                }
                else
                {
                    pretransOptions.UseAIQE = false;
                    // Without AIQE each language keeps at most one pre-translation plugin: a pair
                    // listing two or more plugin ids has its list cleared to null, and
                    // getPreTransSelectedPluginList later skips such pairs when saving. A pair
                    // with exactly one id is left as it is.
                    foreach (SelectedMTLanguagePluginPair pluginPair in pretransOptions.SelectedMTPlugins)
                    {
                        if (pluginPair.PreTranslationPluginIdList?.Count > 1)
                        {
                            pluginPair.PreTranslationPluginIdList = null;
                        }
                    }
                }
            }

			var stOpts = StatisticsPreferences.Load();

            // Whether the server can produce MT statistics is passed to the dialog view model,
            // together with the pre-translation filter capability.
            bool isMTStatisticsRunning = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.MtStatistics, serverProjectDoc.ServerURLForServerProject);
            using (var vm = new PreTranslateAndStatisticsNewFormViewModel(
                PreTranslateAndStatisticsNewFormViewModel.PreTranslateTypes.Online, pretransOptions,
                serverSupportsPreTransFilter, isMTStatisticsRunning,
                currentTargetLangIsoCode, 
                serverProjectDoc, false))
			{
                //We reset selected documents ( because default selection is bring here from parameter in pretranslate dialog)
                vm.SelectedDocOrDivisionGuids = selectedDocOrDivisionGuids;

                vm.StatisticsOptions = stOpts;

                using (var frm = new PreTranslateAndStatisticsNewForm(vm))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        // The view model holds the edited options; they are read back only after
                        // OK and persisted as user settings before the per-run adjustments below.
                        pretransOptions = vm.PretransOptions;
                        stOpts = vm.StatisticsOptions;

                        LocalPretranslateOptions.SaveUserSettings(pretransOptions);
                        StatisticsPreferences.Save(stOpts);

                        // Save the filter of TMs and corpora.
                        serverProjectDoc.ServerProjectDetailedInfo.PreTransResourceFilter = pretransOptions.ResourceFilter;
                        if (serverSupportsPreTransFilter)
                        {
                            // Selections are stored on the project info in flattened form: one
                            // plugin-language pair per selected plugin id, and one
                            // provider-language pair per selected AIQE provider. A null selection
                            // is stored as null.
                            serverProjectDoc.ServerProjectDetailedInfo.PreTransSelectedMTPlugins = pretransOptions.SelectedMTPlugins == null ? null : new PreTransSelectedMTPlugins(getPreTransSelectedPluginList(pretransOptions.SelectedMTPlugins));
                            serverProjectDoc.ServerProjectDetailedInfo.PreTransSelectedAIQEProviders =  pretransOptions.SelectedLanguageAIQEPairs == null ? null : new PreTransSelectedAIQEProviders(getPreTransSelectedAIQEProviders(pretransOptions.SelectedLanguageAIQEPairs));
                        }

                        // The good match rate always comes from the project's TM default
                        // threshold, so it replaces whatever the dialog holds.
                        pretransOptions.GoodMatchRate = serverProjectDoc.TMDefaultSettings.GoodMatchThreshold;

                        // MatchThreshold is derived from Acceptance. ExactMatch gives 100, and
                        // GoodMatch gives the good match rate (for example 85 when the TM
                        // threshold is 85). AnyMatch gives 101, and any other acceptance keeps -1.
                        pretransOptions.MatchThreshold = -1;

                        if (pretransOptions.Acceptance == RentaZo.Common.PreTranslateAcceptance.ExactMatch)
                        {
                            pretransOptions.MatchThreshold = 100;
                        }
                        else if (pretransOptions.Acceptance == RentaZo.Common.PreTranslateAcceptance.GoodMatch)
                        {
                            pretransOptions.MatchThreshold = pretransOptions.GoodMatchRate;
                        }
                        else if (pretransOptions.Acceptance == RentaZo.Common.PreTranslateAcceptance.AnyMatch)
                        {
                            // Just above; everything through TM no matter the match rate
                            pretransOptions.MatchThreshold = 101;
                        }

                        // With fragment assembly settings present, the number format override of
                        // each target language is looked up and passed into the options.
                        if (pretransOptions.FragmentAssemblySettings != null)
                        {
                            foreach (string langCode in serverProjectDoc.TargetLangCodes)
                            {
                                ImmersiveNumberSettings numberSettings = ImmersiveEditorSettings.Instance.GetNumberFormatOverride(langCode);
                                pretransOptions.SetNumberSettingsForLang(numberSettings);
                            }
                        }

                        // The source language's default number settings are set in every case,
                        // independent of fragment assembly.
                        ImmersiveNumberSettings overriddenNumberSettings = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings(serverProjectDoc.SourceLangCode);
                        pretransOptions.SetDefaultNumberSettingsForSource(overriddenNumberSettings);

                        // Conversion has to come after the thresholds and number settings are set,
                        // because getPretranslateOptions copies the values present at this point.
                        PretranslateOptions po = getPretranslateOptions(serverProjectDoc, pretransOptions);

                        StatisticsOptions stOptsForPretrans = null;
                        // Statistics run together with pre-translation only when the dialog
                        // checkbox is set; otherwise null is passed and the controller does not
                        // mark statistics as running.
                        if (vm.IsCheckedPerformStatistics)
                        {
                            // stOptsForPretrans is the same object as stOpts, so these three flags
                            // are set on it after it was passed to StatisticsPreferences.Save.
                            stOptsForPretrans = stOpts;
                            stOptsForPretrans.ShowCounts = false;
                            // counts are never shown in the server project, they are hidden in the views
                            stOptsForPretrans.StatusReport = false;
                            stOptsForPretrans.CountTarget = false;
                        }

                        SPPreTranslateController pre;
                        List<Guid> docsOrDivisionsToOperateOn = new List<Guid>();
                        List<Guid> docGuidsInProgress = new List<Guid>();

                        // A document counts as in progress when any of these assignments has its
                        // guid as DocumentId.
                        var packageAssignments = serverProjectDoc.GetAllPackageAssignmentsInProgress();

                        // Project scope covers every document of the project, filtered by target
                        // language when one is given, and splits them into free documents and
                        // documents in progress.
                        if (vm.Scope == Scope.Project)
                        {
                            foreach (ServerProjectTranslationDocInfo2 doc in serverProjectDoc.ServerProjectDetailedInfo.Documents)
                            {
                                if (currentTargetLangIsoCode != null && doc.TargetLangCode != currentTargetLangIsoCode)
                                {
                                    // A language filter is applied here
                                    continue;
                                }

                                if (packageAssignments != null && packageAssignments.Any(pa => pa.DocumentId == doc.DocumentGuid))
                                {
                                    docGuidsInProgress.Add(doc.DocumentGuid);
                                }
                                else
                                {
                                    docsOrDivisionsToOperateOn.Add(doc.DocumentGuid);
                                }
                            }

                            // Check packages on server, if any of the docs is being edited, ask to change selection
                            if (docGuidsInProgress.Any() && askForConfirmationForDocsInProgress(serverProjectDoc.ServerProjectDetailedInfo.Documents, docGuidsInProgress, ownerForm))
                            {
                                // If the user chooses to continue, the in-progress documents are
                                // appended after the free ones; otherwise only free documents are
                                // processed.
                                docsOrDivisionsToOperateOn.AddRange(docGuidsInProgress);
                            }

                            // Reached when the language filter matches no document, or when every
                            // match is in progress and the user declined; true is returned without
                            // starting a run.
                            if (docsOrDivisionsToOperateOn.Count == 0)
                            {
                                return true;
                            }

                            // Without a language filter the scope covers the whole project; with
                            // one, only that target language.
                            ProjectDocumentScope scope = currentTargetLangIsoCode == null
                                ? new ProjectDocumentScope(serverProjectDoc.ServerProjectGuid)
                                : new ProjectDocumentScope(serverProjectDoc.ServerProjectGuid, currentTargetLangIsoCode);
                            pre = new SPPreTranslateController(serverProjectDoc,
                                docsOrDivisionsToOperateOn.ToArray(), scope, po, stOptsForPretrans);
                        }
                        else
                        {
                            #region Pretranslate one doc or more

                            //Task: #14098: Don't pretranslate documents that are in progress!
                            if (packageAssignments != null && packageAssignments.Any())
                            {
                                // The selection is rewritten only when some assignment is in
                                // progress; otherwise selectedDocOrDivisionGuids goes on exactly
                                // as the caller gave it, division guids included.
                                List<Guid> docsWithPackagesAlreadyOpen = new List<Guid>();
                                // Each affected document is matched either by its own guid or by
                                // the guid of one of its divisions. In both cases the document's
                                // guid is collected, and a document matched through divisions is
                                // added once per selected division.
                                foreach (ServerProjectTranslationDocInfo2 sptdi in affectedDocs)
                                {
                                    if (selectedDocOrDivisionGuids.Contains(sptdi.DocumentGuid))
                                    {
                                        if (packageAssignments.Any(pa => pa.DocumentId == sptdi.DocumentGuid))
                                        {
                                            docsWithPackagesAlreadyOpen.Add(sptdi.DocumentGuid);
                                        }
                                        else
                                        {
                                            docsOrDivisionsToOperateOn.Add(sptdi.DocumentGuid);
                                        }
                                    }
                                    else
                                    {
                                        foreach (DocDivisionInfo2 divInfo in sptdi.Divisions)
                                        {
                                            if (selectedDocOrDivisionGuids.Contains(divInfo.StaticInfo.DivisionGuid))
                                            {
                                                if (packageAssignments.Any(pa => pa.DocumentId == sptdi.DocumentGuid))
                                                {
                                                    docsWithPackagesAlreadyOpen.Add(sptdi.DocumentGuid);
                                                }
                                                else
                                                {
                                                    docsOrDivisionsToOperateOn.Add(sptdi.DocumentGuid);
                                                }
                                            }
                                        }
                                    }
                                }
                                // As in the project branch, in-progress documents are added back
                                // only if the user chooses to continue.
                                if (docsWithPackagesAlreadyOpen.Any() && askForConfirmationForDocsInProgress(serverProjectDoc.ServerProjectDetailedInfo.Documents, docsWithPackagesAlreadyOpen, ownerForm))
                                {
                                    docsOrDivisionsToOperateOn.AddRange(docsWithPackagesAlreadyOpen);
                                }

                                // After this the selection holds document guids only, so a
                                // selected division becomes its whole document whenever packages
                                // are in progress.
                                selectedDocOrDivisionGuids = docsOrDivisionsToOperateOn.ToArray();
                            }
                            #endregion

                            // Empty when the caller passed no guids, or when every selected
                            // document was in progress and the user declined.
                            if (selectedDocOrDivisionGuids.Length == 0)
                            {
                                //In case we remove all elements from document we want to pretranslate
                                return true;
                            }

                            // Here the scope is built from the selected guids themselves rather
                            // than from a target language.
                            pre = new SPPreTranslateController(serverProjectDoc,
                                selectedDocOrDivisionGuids, new ProjectDocumentScope(serverProjectDoc.ServerProjectGuid, selectedDocOrDivisionGuids), po, stOptsForPretrans);
                        }

                        // doExec comes from the base class, and its result becomes this method's
                        // result.
                        return pre.doExec(ownerForm);
					}
                }
			}

			return false;
		}

        /// <summary>
        /// Returns the AIQE provider-language pairs stored in the project settings, or null when
        /// none are stored; the result is passed to AIQEProviderHelper.GetSelectedAIQEProviders.
        /// </summary>
        private static AIQEProviderLanguagePair[] getProvidersFromProjectSettings(ServerProjectDocument serverProjectDoc)
        {
            PreTransSelectedAIQEProviders selectedAIQEProviders = serverProjectDoc.ServerProjectDetailedInfo.PreTransSelectedAIQEProviders;
            if (selectedAIQEProviders?.Providers != null)
            {
                 return serverProjectDoc.ServerProjectDetailedInfo.PreTransSelectedAIQEProviders.Providers;
            }

            return null;
        }

        /// <summary>
        /// Flattens per-language selections into one entry per plugin id and target language; for
        /// example, a pair for one language with two plugin ids yields two entries. Pairs whose id
        /// list is null contribute nothing.
        /// </summary>
        private static MTPluginLanguagePair[] getPreTransSelectedPluginList(List<SelectedMTLanguagePluginPair> selectedPlugins)
        {
            List<MTPluginLanguagePair> pluginLanguagePairs = new List<MTPluginLanguagePair>();
            foreach(SelectedMTLanguagePluginPair selectedPlugin in selectedPlugins)
            {
                if (selectedPlugin.PreTranslationPluginIdList != null)
                {
                    foreach (string pluginId in selectedPlugin.PreTranslationPluginIdList)
                    {
                        pluginLanguagePairs.Add(new MTPluginLanguagePair(pluginId, selectedPlugin.TargetLangCode));
                    }
                }
            }
            return pluginLanguagePairs.ToArray();
        }

        /// <summary>
        /// Same flattening for AIQE: every provider in a pair's list becomes its own
        /// provider-language entry.
        /// </summary>
        private static AIQEProviderLanguagePair[] getPreTransSelectedAIQEProviders(List<SelectedMTLanguageAIQEPair> aiqeList)
        {
            List<AIQEProviderLanguagePair> pluginLanguagePairs = new List<AIQEProviderLanguagePair>();
            foreach(SelectedMTLanguageAIQEPair selectedPlugin in aiqeList)
            {
                foreach (AIQEProviders provider in selectedPlugin.AIQEProviderList)
                {
                    pluginLanguagePairs.Add(new AIQEProviderLanguagePair(provider, selectedPlugin.TargetLangCode));
                }
            }
            return pluginLanguagePairs.ToArray();
        }

        /// <summary>
        /// Stored TM entries survive only if TMLanguageFilterHelper.MatchesFilter finds them among
        /// the project's TMs and languages; with no stored TM filter, every project TM is selected.
        /// Stored corpus entries survive only if the corpus is published on the server and attached
        /// to the project. With no stored corpus filter, each such corpus is added once per target
        /// language it can serve.
        /// </summary>
        private static PreTransFilter getAndValidatePreTransPreferences(ServerProjectDocument serverProjectDoc)
        {
            // Do some validation. Remove any filters what reference non-existing resources.
            // We have to Convert the collections from the Networking namespace, because the Project namespace can't see it.
            TMLanguageFilter[] preTransTMs = null;
            CorpusFilter[] preTransCorpora = null;
            // We stored these:
            var filter = serverProjectDoc.ServerProjectDetailedInfo.PreTransResourceFilter;
            // The project's TMs as filter entries, each keyed by TM guid and language code.
            TMLanguageFilter[] tmsInProject = serverProjectDoc.ServerProjectDetailedInfo.ServerProjectTMs.Select(tm => new TMLanguageFilter(tm.Guid, tm.LanguageCode)).ToArray();
            if (filter?.TMFilter != null)
            {
                preTransTMs = filter.TMFilter.Where(f => TMLanguageFilterHelper.MatchesFilter(tmsInProject, f.TMGuid, f.TargetLangCode)).ToArray();
            }
            else
            {
                preTransTMs = tmsInProject.ToArray();
            }
            // Ask for the project's RDs
            var rdInfos = CorpusListFilter.NoFilter();
            // Only published corpora are requested from the server, so a project corpus that is
            // not published never enters the filter.
            rdInfos.IsPublished = true;
            List<CorpusInfo> corporaOnServer = CorpusFunctions.GetCorpusInfosForServerConnectedProject(
                serverProjectDoc.ServerURLForServerProject, serverProjectDoc.ServerProjectGuid, rdInfos);
            // corporaInProject is a deferred query; it is evaluated again for each stored corpus
            // entry tested below.
            var corporaInProject = corporaOnServer.Where(info => serverProjectDoc.ServerProjectDetailedInfo.ServerProjectRDs.Any(rd => rd.Guid == info.Guid));
            // Extend the loaded filter. The preferences could have been stored from other projects with different resources.
            if (filter?.Corpora != null)
            {
                preTransCorpora = filter.Corpora.Where(corpus => corporaInProject.Any(c => c.Guid == corpus.CorpusGuid))
                    .ToArray();

            }
            else
            {
                preTransCorpora = corporaInProject.SelectMany(corpus => getMatchingCorpusLanguages(corpus,
                    serverProjectDoc.TargetLangCodes, serverProjectDoc.StrictSubLangMatchingLiveDocs)).ToArray();
            }

            // Finalize our new filter
            PreTransFilter preTransFilter = new PreTransFilter(preTransTMs, preTransCorpora);
            return preTransFilter;
        }

        /// <summary>
        /// Yields one filter entry per project target language that at least one corpus language
        /// can serve under HitLanguageHelper's rule, using strict sub-language matching when the
        /// project asks for it. A corpus that serves no target language yields nothing.
        /// </summary>
        private static IEnumerable<CorpusFilter> getMatchingCorpusLanguages(CorpusInfo corpus,
            List<string> projectLanguages, bool strictSubLangMatching)
        {
            return from projectLang in projectLanguages
                   where corpus.Languages.Any(
                       lang => HitLanguageHelper.IsCorpusLanguageUsableForTarget(lang, projectLang, strictSubLangMatching))
                   select new CorpusFilter(corpus.Guid, projectLang);
        }

        /// <summary>
        /// Validates configuration and stored pretranslation MT plugins
        /// 
        /// Validation is separated for each language pair.
        /// </summary>
        /// <param name="serverProjectDoc"></param>
        /// <returns></returns>
        private static List<SelectedMTLanguagePluginPair> getAndValidateSelectedMTPlugins(ServerProjectDocument serverProjectDoc)
        {
            // Stays null until a valid stored selection is found; a null value here is what
            // triggers the default selection further down.
            List<SelectedMTLanguagePluginPair> selectedMTPlugins = null;
            PreTransSelectedMTPlugins serverSelectedPlugins = serverProjectDoc.ServerProjectDetailedInfo.PreTransSelectedMTPlugins;
            // Maps each target language code to the distinct plugin ids the server offers for that
            // pair. Languages whose plugin query returns null get no entry and are skipped by both
            // later steps.
            Dictionary<string, List<MTPluginLanguagePair>> preTransferMap = new Dictionary<string, List<MTPluginLanguagePair>>();

            //Load available plugins
            foreach (string targetLangCode in serverProjectDoc.TargetLangCodes)
            {
                SPPreTranslateRemoteHelper remoteHelper =
                    new SPPreTranslateRemoteHelper(new LanguagePair(serverProjectDoc.SourceLangCode, targetLangCode),
                        serverProjectDoc);

                SimplePluginData[] plugins = remoteHelper.GetEveryMTPluginData();

                if (plugins != null)
                {
                    preTransferMap.Add(targetLangCode,
                        plugins.Select(plugin => plugin.PluginId)
                            .Distinct()
                            .Select(id => new MTPluginLanguagePair(id, targetLangCode)).ToList() ?? new List<MTPluginLanguagePair>());
                }
            }

            //Load plugins stored in project settings
            if (serverSelectedPlugins?.Plugins != null)
            {
                // Keep only the mappings that make sense for the server project.
                Dictionary<string, List<MTPluginLanguagePair>> validServerSelectedPluginMappings = new Dictionary<string, List<MTPluginLanguagePair>>();

                //Is stored MT still valid?
                foreach (MTPluginLanguagePair serverSelectedPair in serverSelectedPlugins.Plugins)
                {
                    // A stored pair is kept only when its language still has plugin data and its
                    // plugin id is still offered for that language; kept pairs are grouped by
                    // language.
                    if (preTransferMap.ContainsKey(serverSelectedPair.TargetLangCode))
                    {
                        if (isCurrentLanguagePluginPairAvailable(preTransferMap[serverSelectedPair.TargetLangCode],
                            serverSelectedPair))
                        {
                            if (validServerSelectedPluginMappings.ContainsKey(serverSelectedPair.TargetLangCode))
                            {
                                validServerSelectedPluginMappings[serverSelectedPair.TargetLangCode].Add(serverSelectedPair);    
                            }
                            else
                            {
                                validServerSelectedPluginMappings.Add(serverSelectedPair.TargetLangCode, 
                                    new List<MTPluginLanguagePair>{serverSelectedPair});
                            }
                        }
                    }
                }

                // Each language with kept pairs becomes one selection holding all of its kept
                // plugin ids, in stored order.
                if (validServerSelectedPluginMappings.Count > 0)
                {
                    selectedMTPlugins = new List<SelectedMTLanguagePluginPair>();
                    foreach (KeyValuePair<string, List<MTPluginLanguagePair>> pair in validServerSelectedPluginMappings)
                    {
                        var selectedPluginIds = pair.Value.Select( plugin => plugin.PluginId).ToList();
                        selectedMTPlugins.Add(new SelectedMTLanguagePluginPair(serverProjectDoc.SourceLangCode, pair.Key, selectedPluginIds));
                    }
                }
            }

            //If there are no validated stored plugins, pick the default one for each target language
            if (selectedMTPlugins == null)
            {
                // This branch runs only when no stored pair survived for any language. Each
                // language then gets the server's default pre-translation plugin ids, and a
                // language without defaults gets no entry. When at least one stored pair survived,
                // a language without a surviving pair also gets no entry.
                selectedMTPlugins = new List<SelectedMTLanguagePluginPair>();
                
                foreach (string langCode in preTransferMap.Keys)
                {
                    SPPreTranslateRemoteHelper remoteHelper =
                        new SPPreTranslateRemoteHelper(new LanguagePair(serverProjectDoc.SourceLangCode, langCode),
                            serverProjectDoc);

                    List<string> preTranslationIds = remoteHelper.GetPreTranslationPluginIds();

                    if (preTranslationIds != null && preTranslationIds.Any())
                    {
                        selectedMTPlugins.Add(new SelectedMTLanguagePluginPair(serverProjectDoc.SourceLangCode, langCode, preTranslationIds));
                    }
                }
            }

            return selectedMTPlugins;
        }

        /// <summary>
        /// Matches on plugin id alone, because the language is already fixed by the map entry the
        /// caller passes in.
        /// </summary>
        private static bool isCurrentLanguagePluginPairAvailable(List<MTPluginLanguagePair> pairs, MTPluginLanguagePair currentPair)
        {
            foreach (MTPluginLanguagePair pair in pairs)
            {
                if (pair.PluginId.Equals(currentPair.PluginId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps each target language to the first provider the server reports for it, leaving out
        /// languages whose list is null or whose first provider is None.
        /// </summary>
        private static Dictionary<string, AIQEProviders> getValidAIQEConfiguration(ServerProjectDocument serverProjectDoc)
        {
            Dictionary<string, AIQEProviders> aiqeProviders = new Dictionary<string, AIQEProviders>();

            foreach (string targetLangCode in serverProjectDoc.TargetLangCodes)
            {
                SPPreTranslateRemoteHelper remoteHelper =
                    new SPPreTranslateRemoteHelper(new LanguagePair(serverProjectDoc.SourceLangCode, targetLangCode),
                        serverProjectDoc);

                List<AIQEProviders> providers = remoteHelper.GetAIQEProviders();
                if (providers != null)
                {
                    AIQEProviders aiqeConfiguredProvider = providers[0];
                    if ( providers != null && aiqeConfiguredProvider != AIQEProviders.None)
                    {
                        aiqeProviders.Add(targetLangCode, providers[0]);
                    }
                }
            }

            return aiqeProviders;
        }

        // Warn the user that they're pretranslating documents for which package have been downloaded and, question
        // the user on whether to pretranslate them or not.
        private static bool askForConfirmationForDocsInProgress(ServerProjectTranslationDocInfoCollection2 docs,
            IList<Guid> docGuidsInProgress, Form ownerForm)
        {
            // The details text lists the display name of each in-progress document on its own
            // line.
            StringBuilder message = new StringBuilder();

            foreach (Guid guid in docGuidsInProgress)
            {
                ServerProjectTranslationDocInfo2 doc = docs[guid];
                message.AppendLine(doc.DisplayName);
            }

            // The OK button carries the Continue text, and both callers include the in-progress
            // documents only when the dialog returns true.
            DetailedMessageDialogViewModel vm = new DetailedMessageDialogViewModel()
            {
                ButtonCancelText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.DoNotChangeDocs"),
                ButtonOkText = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.Continue"),
                Caption = "rentaZo",
                Message = RentaZoResourceManager.Instance.GetString("ServerProjectDocument.CheckPackageAssignmentInProgress.ConfirmAllPreTranslateAll"),
                Details = message.ToString(),
            };

            DetailedMessageDialog warningMessageDialog = new DetailedMessageDialog(vm);
            
            return WpfWindowHelper.ShowDialog(warningMessageDialog, ownerForm);
        }

        /// <summary>
        /// Prepares the pretranslation settings we have created
        /// for use in the actual pre-translation. 
        /// </summary>
        private static PretranslateOptions getPretranslateOptions(ServerProjectDocument serverProjectDoc, PreTranslateOptions po)
		{
			// Get settings 
			PretranslateOptions pretransOptions = new PretranslateOptions() {
				Acceptance = (RentaZo.Networking.Common.ServerProject.PreTranslateAcceptance)po.Acceptance,
				OnlyUnambiguousMatches = po.OnlyUnambiguousMatches,
				UseMT = po.UseMT,
				UseAIQE = po.UseAIQE,
				GoodMatchRate = po.GoodMatchRate,
				MatchThreshold = po.MatchThreshold,
				CreateSnapShotBeforePretranslate = po.CreateSnapShotBeforePretranslate,
				NoteToSnapShotBeforePretranslate = po.NoteToSnapShotBeforePretranslate,
				CreateSnapShotAfterPretranslate = po.CreateSnapShotAfterPretranslate,
				NoteToSnapShotAfterPretranslate = po.NoteToSnapShotAfterPretranslate,
				ConfirmLockPretranslated = po.ConfirmLockPretranslated,
				ConfirmLockUnambiguousMatchesOnly = po.ConfirmLockUnambiguousMatchesOnly,
				LockPretranslated = po.LockPretranslated,
                FinalTranslationStateEx = po.FinalTranslationState,
				ProjectTMSettings = serverProjectDoc.TMSettingsManager.ProjectTMDefaultSettings,
				TMSettingsForTMs = new Dictionary<Guid, TMSettings>(),
				SelectedMTPlugins = po.SelectedMTPlugins,
                SelectedAIQEProviders = po.SelectedLanguageAIQEPairs,
                ResourceFilter = po.ResourceFilter,
                FragmentAssemblySettings  = po.FragmentAssemblySettings,
                AutoSplitJoin = po.AutoSplitJoin,
                MaxNumberOfSegmentsToJoin = po.MaxNumberOfSegmentsToJoin,
                MinMatchImprovement = po.MinMatchImprovement,
                MinSegmentLength = po.MinSegmentLength,
                PerformStatistics = po.PerformStatistics,

                NumberRecognizerSettings = po.NumberRecognizerSettings,
                SourceDefaultNumberSettings = po.SourceDefaultNumberSettings,
            };

			// Every project TM gets its settings from the TM settings manager, keyed by TM guid; a
			// repeated guid overwrites the earlier entry.
			foreach (HeavyResourceInfo tmInfo in serverProjectDoc.ServerProjectDetailedInfo.ServerProjectTMs)
				pretransOptions.TMSettingsForTMs[tmInfo.Guid] = serverProjectDoc.TMSettingsManager[tmInfo.Guid];

			// CORPUS SETTINGS
			pretransOptions.ProjectCorpusSettings = serverProjectDoc.CorpusSettingsManager.ProjectCorpusDefaultSettings;
			// Corpus settings follow the same pattern as TMs: the project defaults plus one entry
			// per project corpus guid.
			pretransOptions.CorpusSettings = new Dictionary<Guid, CorpusSettings>();
			foreach (HeavyResourceInfo corpusInfo in serverProjectDoc.ServerProjectDetailedInfo.ServerProjectRDs)
				pretransOptions.CorpusSettings[corpusInfo.Guid] = serverProjectDoc.CorpusSettingsManager[corpusInfo.Guid];

			// Acceptance in the result is cast between the two enums by underlying value, so the
			// two enums must keep matching values.
			return pretransOptions;
		}

		/// <summary>
		/// Checks rights on the server before a run. Any project TM without Write permission stops
		/// the run with a warning listing those TMs. Corpora lacking Lookup permission only prompt,
		/// and the run continues only if the user answers Yes. Returns true when both checks pass.
		/// </summary>
		public bool RunChecks(Form ownerForm)
		{
			List<TMGlobalInfo> badTMs = new List<TMGlobalInfo>();
			// TMs
			var authMa = RemotingObjectFactory.GetAuthorizationManager(serverProjectDocument.ServerURLForServerProject, RentaZo.Common.Remoting.RemotingGuiBehavior.DoNotShowUI);
			var tmsOnServer = TMFunctions.ListRemoteTMs(serverProjectDocument.ServerURLForServerProject,
				serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs.Select(x => x.Guid).ToArray());
			foreach (var tmInfo in serverProjectDocument.ServerProjectDetailedInfo.ServerProjectTMs)
			{
				// Names for the warning come from the server TM listing, which is fetched once for
				// all project TMs and looked up by guid.
				if (!authMa.HasRight(tmInfo.Guid, RentaZo.Security.TranslationMemoryPCR.Permissions.Write))
					badTMs.Add(tmsOnServer.GlobalInfos.FindByGuid(tmInfo.Guid));
			}
			if (badTMs.Count > 0)
			{
				string messageFmt = RentaZoResourceManager.Instance.GetString("Project.StatisticsController.SA.TMRightProblems");
				string listOfInfos = "";
				foreach (var tmInfo in badTMs)
					listOfInfos += "\n\t" + tmInfo.Name;
				MessageBox.Show(ownerForm, String.Format(messageFmt, listOfInfos), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			// RDs
			var corporaWithoutPermissions = ProjectCorpusManager.Instance.CheckPermissions(
			                                serverProjectDocument.ServerProjectDetailedInfo.ServerUrl,
			                                serverProjectDocument.ServerProjectDetailedInfo.ServerProjectRDs
                                                .Select(i => i.Guid).ToList(),
			                                RentaZo.Security.CorpusPCR.Permissions.Lookup);
			// A null result is treated like an empty list, and the run goes ahead without a
			// prompt.
			if (corporaWithoutPermissions != null && corporaWithoutPermissions.Count > 0)
			{
				string messageFmt = RentaZoResourceManager.Instance.GetString("Project.PreTranslateController.RDRightsProblem");
				if (MessageBox.Show(ownerForm,
					String.Format(messageFmt, String.Join(", ",
						corporaWithoutPermissions.Select(ci => ci.Name).ToArray())),
					AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the guids given to the constructor unchanged.
		/// </summary>
		protected override Guid[] getDocumentDivisionGuidsForOldServer()
		{
			return docOrDivisionGuidsForPretranslate;
		}

		/// <summary>
		/// Returns the scope given to the constructor unchanged.
		/// </summary>
		protected override ProjectDocumentScope getProjectScope()
		{
			return projectScopeForPretranslate;
		}
	}
}
