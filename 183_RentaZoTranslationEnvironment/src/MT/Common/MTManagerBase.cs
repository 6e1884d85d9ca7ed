/*
 * Manages machine-translation plugins and engines for each language direction and chooses among
 * their results. Setup resets the state, keeps the activated registry plugins that have a matching
 * setting, have their secure settings and can serve the pair, and then creates one engine per kept
 * plugin for the closest supported language pair. The engines are grouped, together with any AIQE
 * provider settings, into collections keyed by LanguagePair.DirKey(). Lookup runs the selected
 * engines in parallel and, when an AIQE provider is selected, scores each candidate to choose one
 * hit per segment. Other members report language support, plugin data and pre-translation
 * configuration, and send confirmed translations to an adaptive engine.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment.MT.Common.AIQE;
using RentaZo.TranslationEnvironment.MT.Common.AIQE.QuavaFen;
using RentaZo.TranslationEnvironment.MT.Common.AIQE.Taus;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.MT.Helpers;
using RentaZo.TranslationEnvironment.MT.DTO;
using Segment = RentaZo.CoreStructures.Segment;
using Language = RentaZo.Languages.Language;

namespace RentaZo.TranslationEnvironment.MT.Common
{
    /// <summary>
    /// Derived types supply GetMTSettingsData for a resource GUID. All per-direction state lives in
    /// the three keyed collections below, and they are filled only through Setup.
    /// </summary>
    public abstract class MTManagerBase : IMTManagerCommon
    {
        /// <summary>
        /// Set to true as the last step of Setup and cleared by reset. If Setup throws after reset,
        /// it stays false, so members that call checkSetup return their empty result.
        /// </summary>
        private bool hasBeenSetup;
        /// <summary>
        /// Source of plugins, filtered by predicate, and of plugin icons. Every plugin lookup in
        /// this class goes through it.
        /// </summary>
        private readonly IMTRegistry mtRegistry;

        /// <summary>
        /// Used only by GetLanguageSupportRequestResult and GetUnsupportedPluginLangCombinations.
        /// Those take resource IDs and read the settings fresh instead of using the settings stored
        /// by Setup.
        /// </summary>
        protected abstract MTSettingsData GetMTSettingsData(Guid resourceGuid);

        /// <summary>
        /// Checks the network, then sends one fixed sample scoring request to the chosen provider.
        /// The key counts as valid when no exception is thrown, and each failure is turned into a
        /// localized message for the settings form.
        /// </summary>
        public static (bool isValid, string errorMessage) VerifyAIQEApiKey(AIQEProviders providerName, string url, string apiKey)
        {
            // This checks only that a local network interface is up. It does not check that the
            // provider can be reached, so an unreachable host still fails later, in the
            // WebException branch.
            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                Log.WriteError("No internet connection.");
                return (false, RentaZoResourceManager.Instance.GetString("MTSettingsEditForm.tcMTSettings.tpAIQE.plAIQEProviderPanel.noInternet"));
            }

            try
            {
                // Only the key and URL come from the caller. The provider and model are set in
                // each case below.
                AIQEProviderSettings aiqeProviderSettings = new AIQEProviderSettings()
                {
                    ApiKey = apiKey,
                    Url = url
                };
                // A provider other than TAUS or QuavaFen sends no request and is reported as
                // valid.
                switch (providerName)
                {
                    case AIQEProviders.Taus:
                        aiqeProviderSettings.Provider = AIQEProviders.Taus;
                        aiqeProviderSettings.Model = "taus_qe";
                        // The returned score is discarded. Only whether the call throws decides
                        // the outcome.
                        TausCommunication.GetTausQEValue("1", "1", "eng", "ger", aiqeProviderSettings);
                        break;
                    case AIQEProviders.QuavaFen:
                        aiqeProviderSettings.Provider = AIQEProviders.QuavaFen;
                        aiqeProviderSettings.Model = "FenneVia";
                        QuavaFenCommunication.GetQuavaFenQEValue("1", "1", "eng", "ger", aiqeProviderSettings);
                        break;
                }
                return (true, string.Empty);
            }
            catch (WebException ex)
            {
                // The status code is taken from the HTTP response when there is one.
                // Connection-level failures carry no response, so the null status leads to the
                // general error message.
                Log.WriteError("Could not validate AIQE API key.", ex);
                var statusCode = (ex.Response as HttpWebResponse)?.StatusCode;
                return HandleValidationError(statusCode);
            }
            catch (TausException ex)
            {
                // Provider-specific exceptions carry their own status code, which
                // HandleValidationError maps the same way as an HTTP status.
                Log.WriteError("Could not validate AIQE API key.", ex);
                return HandleValidationError(ex.StatusCode);
            }
            catch (QuavaFenException ex)
            {
                Log.WriteError("Could not validate AIQE API key.", ex);
                return HandleValidationError(ex.StatusCode);
            }
            catch (Exception ex)
            {
                // Any exception not caught above, including unexpected ones from building the
                // request, is reported with the general error message.
                Log.WriteError("Could not validate AIQE API key.", ex);
                return (false, RentaZoResourceManager.Instance.GetString("MTSettingsEditForm.tcMTSettings.tpAIQE.plAIQEProviderPanel.generalError"));
            }
        }

        /// <summary>
        /// Maps an optional HTTP status to a localized message, and the first tuple value is always
        /// false. For example, 402 and 407 give authenticationFailed, 503 gives serverError, 429
        /// gives rateLimited, and 404 or a null status give generalError.
        /// </summary>
        private static (bool isValid, string errorMessage) HandleValidationError(HttpStatusCode? statusCode)
        {
            if (statusCode.HasValue)
            {
                switch (statusCode.Value)
                {
                    case HttpStatusCode.Unauthorized:
                    case HttpStatusCode.PaymentRequired:
                    case HttpStatusCode.Forbidden:
                    case HttpStatusCode.ProxyAuthenticationRequired:
                        return (false, RentaZoResourceManager.Instance.GetString("MTSettingsEditForm.tcMTSettings.tpAIQE.plAIQEProviderPanel.authenticationFailed"));
                    case HttpStatusCode.InternalServerError:
                    case HttpStatusCode.ServiceUnavailable:
                        return (false, RentaZoResourceManager.Instance.GetString("MTSettingsEditForm.tcMTSettings.tpAIQE.plAIQEProviderPanel.serverError"));
                    // 429 is written as a cast integer and matched like the named cases.
                    case (HttpStatusCode)429:
                        return (false, RentaZoResourceManager.Instance.GetString("MTSettingsEditForm.tcMTSettings.tpAIQE.plAIQEProviderPanel.rateLimited"));
                }
            }
            return (false, RentaZoResourceManager.Instance.GetString("MTSettingsEditForm.tcMTSettings.tpAIQE.plAIQEProviderPanel.generalError"));
        }

        /// <summary>
        /// Gets the best translation result index (that is, the index of the optimal translation
        /// among other translations).
        /// </summary>
        /// <param name="translations">The array of translation results from which we want to determine the best translation.</param>
        /// <param name="aiqeProvider">AIQE provider to be used</param>
        /// <returns> The best translation result index.</returns>
        public (int bestTranslationIndex, List<Exception> exs) GetBestTranslationIndex(MTLookupOptions lookupOptions,
            int sourceSegmentIndex, TranslationResult[] translations, AIQEProviderSettings aiqeProvider)
        {
            // The default of 0 is returned when the provider is not a scoring one. The exception
            // list is always a new, non-null list.
            int bestTranslationIndex = 0;
            List<Exception> exs = new List<Exception>();
            // Starts empty, so the AddRange below adds nothing when no scoring took place.
            var exs2 = new List<Exception>();

            // Only TAUS and QuavaFen are scored; any other provider leaves the index at 0, which
            // means the first translation.
            switch (aiqeProvider.Provider)
            {
                case AIQEProviders.Taus:
                case AIQEProviders.QuavaFen:
                    (bestTranslationIndex, exs2) = this.CompareBasedOnQEValue(lookupOptions, sourceSegmentIndex, translations, aiqeProvider);
                    break;
                default:
                    break;
            }

            // Copies the scoring errors into the list that is returned.
            exs.AddRange(exs2);

            return (bestTranslationIndex, exs);
        }

        /// <summary>
        /// Scores every entry that has a translation, one provider request at a time, and writes
        /// the score and provider label into that result object. The object is changed in place, so
        /// callers and the later hit see the new Confidence. The index of the highest Confidence is
        /// then returned. Null entries rank as double.MinValue. On a tie the later index wins,
        /// because the Aggregate keeps b unless a is strictly greater: with scores [0.7, 0.7] the
        /// result is 1.
        /// </summary>
        private (int index, List<Exception> exceptions) CompareBasedOnQEValue(
            MTLookupOptions lookupOptions, int sourceSegmentIndex,
            TranslationResult[] translations, AIQEProviderSettings aiqeProvider)
        {
            var exs = new List<Exception>();
            int bestTranslationIndex = 0;

            for (int i = 0; i < translations.Length; i++)
            {
                var translationResult = translations[i];
                // The as-cast gives null when the entry is not the change-tracking subtype, so the
                // second check below is then false.
                var translationWithChangeTracking = translationResult as TranslationResultWithChangeTracking;

                // The subtype's Translation is tested on its own because that type is read through
                // its own Translation member, as in GetTranslationQEValue.
                bool hasTranslation = (translationResult?.Translation != null) ||
                                      (translationWithChangeTracking?.Translation != null);

                if (hasTranslation)
                {
                    Exception exWithAIQE;
                    // A zero score with a null exception is possible here, for example when the
                    // text resolves to null. That entry still gets Confidence 0.
                    double QEValue = this.GetTranslationQEValue(lookupOptions, sourceSegmentIndex, translations[i], aiqeProvider, out exWithAIQE);

                    if (exWithAIQE == null)
                    {
                        // Only Taus and QuavaFen reach this method from GetBestTranslationIndex,
                        // so the else branch labels QuavaFen results.
                        if (aiqeProvider.Provider.Equals(AIQEProviders.Taus))
                        {
                            translations[i].ConfidenceProviderName = "TAUS";
                        }
                        else
                        {

                            translations[i].ConfidenceProviderName = "QuavaFen";
                        }
                        // Overwrites any confidence the engine set. This score is what the
                        // selection below compares.
                        translations[i].Confidence = QEValue;
                    }
                    else
                    {
                        // When scoring fails, the entry keeps whatever Confidence it had, so an
                        // engine-provided value can still win the comparison.
                        exs.Add(exWithAIQE);
                    }
                }
            }
            // Another approach would be to extend TranslationResult with a TranslationAlgorithm property, where we could select the best translation is more detail.
            bestTranslationIndex = translations.Select((translation, idx) => (Confidence: translation?.Confidence ?? double.MinValue, idx)).Aggregate((a, b) => a.Confidence > b.Confidence ? a : b).idx;
            // Returns the chosen index together with the scoring failures collected above.
            return (bestTranslationIndex, exs);
        }

        /// <summary>
        /// Gets the estimation Translation quality <0,1>
        /// </summary>
        /// <param name="translationResult">contains the translation and the source segment</param>
        /// <param name="exceptions">Possible errors which occured during the action</param>
        /// <returns></returns>
        public double GetTranslationQEValue(MTLookupOptions lookupOptions, int currentIndex, TranslationResult translation,
            AIQEProviderSettings aIQEProviderConfig, out Exception exception)
        {
            // Returns 0 when there is no text, when the provider is neither scoring one, or when
            // the request fails. The out exception is set only in the failure case, which lets
            // callers tell an error apart from a real score of zero.
            exception = null;

            AIQEProviders provider = aIQEProviderConfig.Provider;
            // currentIndex must be a valid index into lookupOptions.SourceSegments. The source
            // text is the segment's final plain text.
            string srcSegment = lookupOptions.SourceSegments[currentIndex].FinalPlainText;

            // get clean translation
            string translationText = translation is TranslationResultWithChangeTracking resultWithChangeTracker
                ? resultWithChangeTracker.Translation?.FinalPlainText
                : translation.Translation?.PlainText;

            // Missing text is not an error, so no exception is reported.
            if (translationText == null)
            {
                return 0;
            }

            // The codes of the requested pair are sent, not the closest pair an engine may have
            // been created with.
            string srcLang = lookupOptions.LanguagePair.Source.LangCode;
            string trgLang = lookupOptions.LanguagePair.Target.LangCode;

            try
            {
                switch (provider)
                {
                    case AIQEProviders.Taus:
                        return TausCommunication.GetTausQEValue(srcSegment, translationText, srcLang, trgLang, aIQEProviderConfig);
                    case AIQEProviders.QuavaFen:
                        return QuavaFenCommunication.GetQuavaFenQEValue(srcSegment, translationText, srcLang, trgLang, aIQEProviderConfig);
                }
            }
            catch (Exception ex)
            {
                // The original message is passed for both message arguments and the original
                // exception is kept as the inner exception. The method then falls through to
                // return 0.
                exception = new MTException(ex.Message, ex.Message, ex);
            }
            return 0;
        }

        /// <summary>
        /// The resource ID given to the last Setup call. It may be null.
        /// </summary>
        public Guid? mtSettingResourceID { get; private set; }

        /// <summary>
        /// Plugins that passed parsePlugins, by direction key. A key is added only when at least
        /// one plugin passed, so ContainsKey here means at least one usable plugin.
        /// </summary>
        protected SortedList<string, MTPluginCollection> actualPlugins = new SortedList<string, MTPluginCollection>();
        /// <summary>
        /// Engine collections by direction key. A key is added only when at least one engine was
        /// created. Lookup, RichLookupAsync and StoreTranslationResult read from here.
        /// </summary>
        protected SortedList<string, MTEngineCollection> activeEngines = new SortedList<string, MTEngineCollection>();
        /// <summary>
        /// Settings per direction key, stored by Setup. reset removes only the key being set up, so
        /// entries for other directions stay.
        /// </summary>
        protected Dictionary<string, MTSettingsData> mtSettingsDatas = new Dictionary<string, MTSettingsData>();

        /// <summary>
        /// Plugin friendly names grouped by the status of their language-support query, as found by
        /// the last parsePlugins run.
        /// </summary>
        public Dictionary<SupportedLanguageQueryResult.ResultStatus, List<string>> AllAvailablePlugins =
            new Dictionary<SupportedLanguageQueryResult.ResultStatus, List<string>>();

        /// <summary>
        /// The registry is kept for the object's lifetime and read by every plugin query.
        /// </summary>
        public MTManagerBase(IMTRegistry mtRegistry)
        {
            this.mtRegistry = mtRegistry;
        }

        /// <summary>
        /// The order matters. reset runs first so the dictionary Add does not throw on a repeated
        /// key. The settings are stored before parseSuitableEngines, which reads them back by key.
        /// Plugins are parsed before engines because engines are built from actualPlugins.
        /// hasBeenSetup is set last, so a throw leaves the manager marked as not set up.
        /// </summary>
        public void Setup(LanguagePair languagePair, MTSettingsData mtSettingsData, Guid? resourceID)
        {
            mtSettingResourceID = resourceID;
            // Disposes and replaces the plugin and engine lists for every direction, not only this
            // one. Only the settings entry for this key is removed.
            reset(languagePair.DirKey());
            mtSettingsDatas.Add(languagePair.DirKey(), mtSettingsData);
            parsePlugins(languagePair, mtSettingsData);
            parseSuitableEngines(languagePair);
            hasBeenSetup = true;
        }

        /// <summary>
        /// Each plugin collection and engine collection is disposed before the lists are replaced,
        /// so nothing still holding the old collections should go on using them.
        /// </summary>
        private void reset(string key)
        {
            foreach (var plugin in actualPlugins.Values)
            {
                plugin.Dispose();
            }

            foreach (var engines in activeEngines.Values)
            {
                engines.Dispose();
            }

            // Replaced with a new dictionary, so a reference taken before Setup still shows the
            // earlier statuses.
            AllAvailablePlugins = new Dictionary<SupportedLanguageQueryResult.ResultStatus, List<string>>();

            actualPlugins = new SortedList<string, MTPluginCollection>();
            activeEngines = new SortedList<string, MTEngineCollection>();

            // Removing a key that is not present does nothing, so the first Setup for a direction
            // is fine.
            mtSettingsDatas.Remove(key);

            hasBeenSetup = false;
        }

        protected bool checkSetup()
        {
            return hasBeenSetup;
        }

        /// <summary>
        /// For each activated plugin, a plugin is skipped when it has no setting or lacks secure
        /// settings. Otherwise its support is queried and its name is recorded under the query
        /// status. If the status is Success, the plugin is kept only if some closest supported pair
        /// exists. A throw while checking one plugin is logged and skips only that plugin. The kept
        /// plugins become the collection for the direction key.
        /// </summary>
        private void parsePlugins(LanguagePair languagePair, MTSettingsData mtSettingsData)
        {
            // The text "null" is used only in the log line when the pair or its target is missing.
            var t = languagePair?.Target?.LangCode ?? "null";

            var mtSettings = mtSettingsData.MTSettings;
            var availablePluginsResult = new Dictionary<SupportedLanguageQueryResult.ResultStatus, List<string>>();
            var plugins = new List<IMTPlugin>();

            // Materialized once, so the registry predicate runs a single time and the log and the
            // loop see the same plugins.
            var activatedPlugins = mtRegistry.GetPlugins(plugin => plugin.IsActivated).ToList();
            var activatedPluginsDescription = string.Join(", ", activatedPlugins.Select(p => p.FriendlyName));
            Log.WriteInfo($"MT parsePlugins: trg={t} activated plugins: [{activatedPluginsDescription}]");

            foreach (var plugin in activatedPlugins)
            {
                try
                {
                    // SingleOrDefault throws when two settings share the plugin ID. The catch
                    // below then skips that plugin.
                    var mtSetting = mtSettings.SingleOrDefault(mts => mts.PluginId.Equals(plugin.PluginID));
                    if (mtSetting == null) continue;

                    // Plugins without a configured key are left out of AllAvailablePlugins as
                    // well, since this check comes before the status is recorded.
                    if (mtSetting.PluginSettings.HasMissingSecureSettings)
                    {
                        Log.WriteInfo($"MT parsePlugins: plugin '{plugin.FriendlyName}' skipped — missing secure settings (API key not configured)");
                        continue;
                    }

                    // Success here means only that the plugin's support call returned without
                    // throwing. Whether the pair is actually served is decided by the closest-pair
                    // check below.
                    var langSupportResult = isLanguagePairSupportRequirableForAPlugin(languagePair, plugin, mtSetting);

                    // Creates the status bucket on first use so names can be appended under each
                    // status.
                    if (!availablePluginsResult.ContainsKey(langSupportResult.Status))
                        availablePluginsResult.Add(langSupportResult.Status, new List<string>());

                    availablePluginsResult[langSupportResult.Status].Add(plugin.FriendlyName);

                    if (langSupportResult.Status == SupportedLanguageQueryResult.ResultStatus.Success)
                    {
                        // Tries the exact pair and the MajorLang fallbacks, calling the plugin up
                        // to four more times.
                        if (isLanguagePairSupportedByPlugin(languagePair, plugin, mtSetting))
                        {
                            plugins.Add(plugin);
                        }
                        else
                        {
                            Log.WriteWarning($"MT parsePlugins: plugin '{plugin.FriendlyName}' skipped — lang pair {languagePair.Source.LangCode}→{languagePair.Target.LangCode} not supported by configured engines");
                        }
                    }
                    else
                    {
                        Log.WriteWarning($"MT parsePlugins: plugin '{plugin.FriendlyName}' skipped — lang support query status={langSupportResult.Status}");
                    }
                }
                catch (Exception e)
                {
                    Log.WriteWarning($"MT parsePlugins: exception evaluating plugin '{plugin.FriendlyName}': {e.Message}");
                }
            }

            // No entry is added when nothing passes. IsLangPairSupported and parseSuitableEngines
            // then treat the direction as unsupported.
            if(plugins.Count > 0)
                actualPlugins.Add(languagePair.DirKey(), new MTPluginCollection(plugins));

            // The statuses are copied into the existing dictionary after clearing it, so it holds
            // only this run's results.
            AllAvailablePlugins.Clear();
            if (availablePluginsResult.Count > 0)
            {
                foreach (SupportedLanguageQueryResult.ResultStatus key in availablePluginsResult.Keys)
                    AllAvailablePlugins.Add(key, availablePluginsResult[key]);
            }
        }

        /// <summary>
        /// Creates one engine per kept plugin, using the closest language pair the plugin accepts,
        /// then wraps the engines with the AIQE settings and the pre-translation, match-patch and
        /// adaptive plugin IDs. It returns early when parsePlugins kept nothing for the direction.
        /// A plugin whose engine cannot be created is logged and skipped.
        /// </summary>
        private void parseSuitableEngines(LanguagePair languagePair)
        {
            if (actualPlugins == null || !actualPlugins.ContainsKey(languagePair.DirKey())) return;
            // Setup stores this entry before calling, so the indexer finds it.
            var mtSettingsData = this.mtSettingsDatas[languagePair.DirKey()];
            var mtEngines = new List<IMTEngine>();
            foreach (var plugin in this.actualPlugins[languagePair.DirKey()])
            {
                try
                {
                    // Single throws unless exactly one setting matches. The catch then skips this
                    // plugin.
                    var mtSetting = mtSettingsData.MTSettings.Single(mts => mts.PluginId.Equals(plugin.PluginID));
                    // The closest pair is worked out again here, which repeats the plugin queries
                    // made in parsePlugins.
                    var closestLanguagePair = getClosestSupportedLanguagePair(languagePair, plugin, mtSetting);
                    if (closestLanguagePair == null)
                    {
                        Log.WriteWarning(string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.ErrorNoConfigurationForLangPair"), languagePair.Source.LangCode, languagePair.Target.LangCode));
                        continue;
                    }

                    // The engine is created for the closest supported codes, which may be the
                    // MajorLang form rather than the requested codes.
                    var createEngineParams = new CreateEngineParams(closestLanguagePair.Source.LangCode,
                                                                    closestLanguagePair.Target.LangCode,
                                                                    new PluginSettings(mtSetting.PluginSettings?.GeneralSettings, mtSetting.PluginSettings?.SecureSettings));
                    var mtEngine = plugin.CreateEngine(createEngineParams);
                    // A value of zero or less leaves the engine's own parallelism setting
                    // unchanged.
                    if (mtSetting.MaxDegreeOfParallelism > 0)
                    {
                        mtEngine.SetCustomMaxDegreeOfParallelism(mtSetting.MaxDegreeOfParallelism);
                    }
                    mtEngines.Add(mtEngine);
                }
                catch (Exception e)
                {
                    Log.WriteWarning($"MT parseSuitableEngines: exception creating engine for plugin '{plugin.FriendlyName}': {e.Message}");
                }
            }

            if (mtEngines.Count > 0)
            {
                MTEngineCollection engines = null;

                // Holds at most one provider. The collection later hands it back through
                // GetAIQEProviders for Lookup.
                var AllSelectedEngines = new Dictionary<AIQEProviders, AIQEProviderSettings>();

                // When the AiqeProviderSettings object is present, it is used and the separate
                // AIQEProvider, URL and key fields are ignored. Its values are copied into a new
                // settings object. A provider of None may be added as a key here, and Lookup
                // filters that out.
                bool aiqeProviderSettingsExist = mtSettingsData?.AiqeProviderSettings?.Provider != null;
                if (aiqeProviderSettingsExist)
                {
                    var aiqeSett = new AIQEProviderSettings();
                    aiqeSett.Provider = mtSettingsData.AiqeProviderSettings.Provider;
                    aiqeSett.Url = mtSettingsData.AiqeProviderSettings.Url;
                    aiqeSett.ApiKey = mtSettingsData.AiqeProviderSettings.ApiKey;
                    aiqeSett.Model = mtSettingsData.AiqeProviderSettings.Model;
                    aiqeSett.UseCometQE = mtSettingsData.AiqeProviderSettings.UseCometQE;
                    AllSelectedEngines.Add(mtSettingsData.AiqeProviderSettings.Provider, aiqeSett);
                }
                else if (mtSettingsData.AIQEProvider != AIQEProviders.None)
                {
                    var aiqeSett = new AIQEProviderSettings();
                    aiqeSett.Provider = mtSettingsData.AIQEProvider;
                    aiqeSett.Url = mtSettingsData.AIQEProviderURL;
                    aiqeSett.ApiKey = mtSettingsData.AIQEProviderKey;
                    AllSelectedEngines.Add(mtSettingsData.AIQEProvider, aiqeSett);
                }

                // A non-empty ID list takes precedence. Otherwise the single
                // PreTranslationPluginId is wrapped in a list, even when it is null.
                if (mtSettingsData.PreTranslationPluginIds?.Count > 0)
                {
                    var preTranslationPlugins = mtSettingsData.PreTranslationPluginIds.Select(plugin => plugin.PluginId).ToList();
                    engines = new MTEngineCollection(mtEngines, preTranslationPlugins, AllSelectedEngines, mtSettingsData.MatchPatchPluginId, mtSettingsData.AdaptiveMTPluginId);
                }
                else
                {
                    engines = new MTEngineCollection(mtEngines, new List<string>() { mtSettingsData.PreTranslationPluginId }, AllSelectedEngines, mtSettingsData.MatchPatchPluginId, mtSettingsData.AdaptiveMTPluginId);
                }
                // The key cannot already exist, because reset replaced the list earlier in Setup.
                activeEngines.Add(languagePair.DirKey(), engines);
            }
        }

        /// <summary>
        /// Returns null with null exceptions when Setup has not run, when the direction has no
        /// engines, or when no engine is selected. Selected engines run in parallel. With no AIQE
        /// provider the single engine's results are returned as they are. Otherwise each segment's
        /// candidates are scored and one hit per segment is chosen. Segment-level failures are
        /// returned through exceptions alongside the hits.
        /// </summary>
        public virtual MachineTranslatableHit[] Lookup(MTLookupOptions lookupOptions, out Exception[] exceptions)
        {
            if (!checkSetup()) { exceptions = null; return null; }

            if (!activeEngines.ContainsKey(lookupOptions.LanguagePair.DirKey())) { exceptions = null; return null; }

            if (lookupOptions.SelectedPluginId != null)
            {
                // An existing list is kept. The single ID is used only when no list was given.
                lookupOptions.SelectedPluginIdList ??= new List<string>(new string[] { lookupOptions.SelectedPluginId });
            }

            List<SessionCountingIMTEngineWrapper> selectedEngines = null;
            switch (lookupOptions.LookupUseCase)
            {
                case MTLookupOptionsCommon.MTLookupUseCase.InteractiveLookup:
                    selectedEngines = activeEngines[lookupOptions.LanguagePair.DirKey()].InteractiveLookupEngine(lookupOptions.SelectedPluginIdList);
                    // When the list selects nothing, a retry is made with the single ID, which may
                    // be null.
                    if (selectedEngines == null)
                    {
                        selectedEngines = activeEngines[lookupOptions.LanguagePair.DirKey()].InteractiveLookupEngine(new List<string>() { lookupOptions.SelectedPluginId });
                    }
                    break;
                case MTLookupOptionsCommon.MTLookupUseCase.BatchLookup:
                    selectedEngines = activeEngines[lookupOptions.LanguagePair.DirKey()].BatchLookupEngine(lookupOptions.SelectedPluginIdList);
                    if (selectedEngines == null)
                    {
                        selectedEngines = activeEngines[lookupOptions.LanguagePair.DirKey()].BatchLookupEngine(new List<string>() { lookupOptions.SelectedPluginId });
                    }
                    break;
            }

            // A use case other than interactive or batch leaves the selection null and ends here.
            if (selectedEngines == null || !selectedEngines.Any())
            {
                exceptions = null; return null;
            }

            Dictionary<AIQEProviders, AIQEProviderSettings> availableAIQEProviders = activeEngines[lookupOptions.LanguagePair.DirKey()].GetAIQEProviders();
            List<AIQEProviders> selectedAIQEProviders = new List<AIQEProviders>();
            // A null selection means every configured provider except None. A given selection is
            // intersected with the configured providers, with None dropped.
            if (lookupOptions.SelectedAIQEProviderList == null)
            {
                foreach (var AIQEProvider in availableAIQEProviders)
                {
                    if (!AIQEProvider.Key.Equals(AIQEProviders.None))
                        selectedAIQEProviders.Add(AIQEProvider.Key);
                }
            }
            else
            {
                foreach (var AIQEprovider in lookupOptions.SelectedAIQEProviderList)
                {
                    if (!AIQEprovider.Equals(AIQEProviders.None) && availableAIQEProviders.ContainsKey(AIQEprovider))
                        selectedAIQEProviders.Add(AIQEprovider);
                }
            }


            // Choosing among several engines needs a scorer, so this case returns an error without
            // running any engine.
            if (selectedEngines.Count > 1 && selectedAIQEProviders.Count == 0)
            {
                exceptions = new Exception[] { new Exception("More then one MT provider selected without AIQE! ") };
                return null;
            }

            // Collects each engine's result array by plugin ID, for per-segment comparison
            // afterwards.
            MultipleMTResults translationResultsFromMoreProviders = new MultipleMTResults();
            TranslationResult[] translationResults = null;

            List<Exception> exs = new List<Exception>();

            // MaxDegreeOfParallelism -1 sets no limit, so every selected engine can run at the
            // same time. The body must therefore lock the shared exception list.
            System.Threading.Tasks.Parallel.ForEach(selectedEngines, new ParallelOptions() { MaxDegreeOfParallelism = -1 }, (selectedEngine) =>
            {
                // Every custom property is pushed to each engine before its lookup.
                if (lookupOptions.CustomProperties != null && lookupOptions.CustomProperties.Count > 0)
                {
                    foreach (var customProp in lookupOptions.CustomProperties)
                    {
                        selectedEngine.SetProperty(customProp.Key, customProp.Value);
                    }
                }

                // Other engines get arrays of nulls the same length as the source segments. Only
                // the fuzzy-forward plugin receives the TM sources and targets.
                Segment[] srcSegToBatch = new Segment[lookupOptions.SourceSegments.Length];
                Segment[] trgSegToBatch = new Segment[lookupOptions.SourceSegments.Length];

                if (this.mtSettingsDatas[lookupOptions.LanguagePair.DirKey()].FuzzyForwardMTPluginId ==
                        selectedEngine.Plugin.PluginID)
                {
                    srcSegToBatch = lookupOptions.TMSources;
                    trgSegToBatch = lookupOptions.TMTargets;
                }

                // This variable is shared by all iterations. With no AIQE provider only one engine
                // can be selected, so after the loop it holds that engine's array.
                translationResults = null;
                try
                {
                    // Returns one entry per source segment. Entries may be null or carry an
                    // Exception.
                    translationResults = selectedEngine.DoLookup(lookupOptions.SourceSegments, srcSegToBatch, trgSegToBatch, lookupOptions.Metadata);

                    foreach (var translation in translationResults)
                    {
                        // Per-segment errors are recorded, but the whole array is still kept. The
                        // later steps turn those entries into null hits.
                        if (translation != null && translation.Exception != null)
                        {
                            if (translation.Exception is MTException)
                            {
                                lock (exs) exs.Add(translation.Exception);
                            }
                            else
                            {
                                // Any non-MTException is wrapped with the localized unknown-error
                                // text and the English text, with the original as the inner
                                // exception.
                                MTException ex = new MTException(RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError"),
                                        RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError", RentaZoResourceManager.EnglishCulture),
                                        translation.Exception);
                                lock (exs) exs.Add(ex);
                            }
                        }
                    }

                    // Stored only when DoLookup returned. An engine that threw contributes no
                    // array.
                    translationResultsFromMoreProviders.Add(selectedEngine.Plugin.PluginID, translationResults);
                }
                catch (MTException exv)
                {
                    // A thrown MTException is kept as is. Any other exception is wrapped like the
                    // per-segment errors above.
                    lock (exs) exs.Add(exv);
                }
                catch (Exception ex)
                {
                    lock (exs) exs.Add(new MTException(RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError"),
                        RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError", RentaZoResourceManager.EnglishCulture), ex));
                }
            });

            // One slot per source segment. Slots stay null where no hit is chosen.
            var resultsToReturn = new MachineTranslatableHit[lookupOptions.SourceSegments.Length];
            if (selectedAIQEProviders.Count == 0)
            {
                // The engine threw, so every segment gets a null hit.
                if (translationResults == null)
                {
                    for (int i = 0; i < resultsToReturn.Length; ++i)
                    {
                        resultsToReturn[i] = null;
                    }
                }
                else
                {
                    // When we don't have AIQE, we only allow one engine,
                    // so the translation is for sure our chose one.
                    for (int i = 0; i < translationResults.Length; ++i)
                    {
                        // A missing entry or an entry with an error gives a null hit for that
                        // segment.
                        if (translationResults[i] == null || translationResults[i].Exception != null)
                        {
                            resultsToReturn[i] = null;
                        }
                        else
                        {
                            IMTEngine selectedEngine = selectedEngines.First().Engine;
                            resultsToReturn[i] = new MachineTranslatableHit(lookupOptions.SourceSegments[i],
                                                                            translationResults[i],
                                                                            selectedEngine.Plugin.FriendlyName,
                                                                            selectedEngine.Plugin.PluginID);
                        }
                    }
                }

                exceptions = exs.ToArray();
                return resultsToReturn;
            }

            // Only the first selected provider is used. For Taus an empty model is filled with a
            // default before scoring.
            if (selectedAIQEProviders.First().Equals(AIQEProviders.Taus) && String.IsNullOrEmpty(availableAIQEProviders[AIQEProviders.Taus].Model))
            {
                availableAIQEProviders[AIQEProviders.Taus].Model = "taus_qe";
            }
            for (int i = 0; i < lookupOptions.SourceSegments.Length; ++i)
            {
                // Returns the candidates in the same order as the engine list passed in, so a
                // candidate's index also identifies its engine in GetBestTranslation.
                var translations = translationResultsFromMoreProviders.GetTranslationsForSegment(i, selectedEngines.Select(item => item.Engine).ToList());

                (resultsToReturn[i], var exceptionsOnI) = GetBestTranslation(lookupOptions, i, translations, selectedEngines.Select(item => item.Engine).ToList(), availableAIQEProviders, selectedAIQEProviders);
                // Scoring failures for every segment are added to the lookup's exception list.
                exs.AddRange(exceptionsOnI);
            }

            exceptions = exs.ToArray();
            return resultsToReturn;
        }

        /// <summary>
        /// They only should return the Translated if we were able to choose between the results.
        /// Otherwise they shoul return null.
        /// In these cases maybe we can return some exception as well.
        /// </summary>
        /// <returns></returns>
        private (MachineTranslatableHit, List<Exception>) GetBestTranslation(MTLookupOptions lookupOptions,
            int sourceSegmentIndex,
            TranslationResult[] translations,
            List<IMTEngine> selectedEngineList,
            Dictionary<AIQEProviders, AIQEProviderSettings> availableAIQEProviders,
            List<AIQEProviders> selectedAIQEProviders)
        {
            // Scores with the settings of the first selected provider only. Other selected
            // providers are not consulted.
            var getBestTranslationIndexResult = GetBestTranslationIndex(lookupOptions, sourceSegmentIndex, translations, availableAIQEProviders[selectedAIQEProviders.First()]);
            int bestIndex = getBestTranslationIndexResult.bestTranslationIndex;

            List<Exception> exceptionsToReturn = getBestTranslationIndexResult.exs;

            // The index refers to the same position in both the engine list and the candidate
            // array.
            var engineOfBestTranslation = selectedEngineList.ElementAt(bestIndex);
            var bestTranslation = translations.ElementAt(bestIndex);
            var translationWithChangeTracking = bestTranslation as TranslationResultWithChangeTracking;

            // The same two-way text check as in CompareBasedOnQEValue.
            bool hasTranslations = (bestTranslation?.Translation != null) ||
                                  (translationWithChangeTracking?.Translation != null);

            // If the top-scored entry has no text, fall back to the first entry that has any
            // translation. In that case the hit is attributed to the engine of that entry.
            if (!hasTranslations)
            {
                (TranslationResult firstTranslation, bool isNotValid) = this.GetFirstValidTranslation(translations);
                // No candidate has any text, so the segment gets no hit, but the scoring errors
                // are still returned.
                if (isNotValid)
                {
                    return (null, exceptionsToReturn);

                }
                bestTranslation = firstTranslation;
                // IndexOf compares by reference, so this finds the engine at the position of the
                // chosen entry.
                engineOfBestTranslation = selectedEngineList.ElementAt(Array.IndexOf(translations, firstTranslation));
                hasTranslations = true;
            }

            // The hit is null when the chosen entry carries an Exception, even if another
            // candidate succeeded.
            return !hasTranslations || bestTranslation.Exception != null
                ? (null, exceptionsToReturn) 
                : (new MachineTranslatableHit(lookupOptions.SourceSegments[sourceSegmentIndex],
                                            bestTranslation,
                                            engineOfBestTranslation.Plugin.FriendlyName,
                                            engineOfBestTranslation.Plugin.PluginID), 
                                            exceptionsToReturn);
        }

        /// <summary>
        /// Makes two passes. The first finds an entry whose base Translation is set, and the second
        /// finds a change-tracking entry whose own Translation is set. The flag is true only when
        /// neither pass finds one, and then the entry is null.
        /// </summary>
        private (TranslationResult translationResult, bool isNotValid) GetFirstValidTranslation(TranslationResult[] translations)
        {
            var firstTranslation = translations != null ? translations.FirstOrDefault(translation => translation?.Translation != null) : null;

            if (firstTranslation != null)
                return (firstTranslation, false);

            foreach (var translation in translations)
            {
                var translationWithChangeTracking = translation as TranslationResultWithChangeTracking;

                if (translationWithChangeTracking?.Translation != null)
                    return (translation, false);
            }
            return (null, true);
        }

        /// <summary>
        /// Unlike Lookup, this does not check Setup. It returns null when the direction has no
        /// engines or no engine matches the plugin ID. The session is disposed by the using
        /// declaration when the method ends, after the await has finished.
        /// </summary>
        public virtual async Task<TranslationResult[]> RichLookupAsync(MTRichLookupOptions mTRichLookupOptions,
            IReadOnlyList<TranslationBundle> translationBundles, CancellationToken cancellationToken)
        {
            if (!activeEngines.TryGetValue(mTRichLookupOptions.LanguagePair.DirKey(), out var engineCollection)) { return null; }

            var sessionCountingEngine = engineCollection.RichLookupEngine(mTRichLookupOptions.SelectedPluginId);

            if (sessionCountingEngine == null) return null;
            using IRichSession richSession = sessionCountingEngine.CreateRichLookupSession();
            IReadOnlyList<TranslationResult> results;
            // IRichSession2 is matched first so that the lookup parameters are passed. Any other
            // non-null session gets the overload without parameters.
            switch (richSession)
            {
                case IRichSession2 richSession2:
                    results = await richSession2.TranslateBundlesAsync(translationBundles, mTRichLookupOptions.Parameters, cancellationToken);
                    break;
                case not null:
                    results = await richSession.TranslateBundlesAsync(translationBundles, cancellationToken);
                    break;
                // Reached when the engine returns no session.
                case null:
                    throw new InvalidOperationException("Not supported RichLookupSession type");
            }
            return results.ToArray();
        }

        /// <summary>
        /// Returns the friendly name of the batch engine for the given plugin ID. It returns null
        /// when Setup has not run, when the direction has no engines, when no engine is found, or
        /// when finding one throws.
        /// </summary>
        public string GetPreTranslationPluginName(LanguagePair languagePair, string selectedPluginId)
        {
            if (!checkSetup()) { return null; }

            if (!activeEngines.ContainsKey(languagePair.DirKey())) { return null; }

            try
            {
                var engine = this.activeEngines[languagePair.DirKey()].BatchLookupEngine(selectedPluginId);

                if (engine != null && engine.Plugin != null)
                {
                    return engine.Plugin.FriendlyName;
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Reads the stored settings rather than the engines. The ID list takes precedence over the
        /// single ID, and the result is empty when neither is set. Null means only that no plugin
        /// passed for the direction.
        /// </summary>
        public List<string> GetPreTranslationPluginIds(LanguagePair languagePair)
        {
            if (!actualPlugins.ContainsKey(languagePair.DirKey())) { return null; }
            var mtSettingsData = this.mtSettingsDatas[languagePair.DirKey()];
            var pluginsIds = new List<string>();
            if (mtSettingsData.PreTranslationPluginIds?.Count > 0)
            {
                foreach (var plugin in mtSettingsData.PreTranslationPluginIds)
                {
                    pluginsIds.Add(plugin.PluginId);
                }
            }
            else if (mtSettingsData.PreTranslationPluginId != null)
            {
                pluginsIds.Add(mtSettingsData.PreTranslationPluginId);
            }
            return pluginsIds;
        }

        /// <summary>
        /// Returns a one-element list or null. The AiqeProviderSettings provider is used when
        /// present and not None. Otherwise the separate AIQEProvider field is used when it is not
        /// None.
        /// </summary>
        public List<AIQEProviders> GetAIQEProviders(LanguagePair languagePair)
        {
            if (!actualPlugins.ContainsKey(languagePair.DirKey())) { return null; }
            var mtSettingsData = this.mtSettingsDatas[languagePair.DirKey()];
            bool aiqeProviderSettingsExist = mtSettingsData?.AiqeProviderSettings?.Provider != null;
            if (aiqeProviderSettingsExist && mtSettingsData.AiqeProviderSettings.Provider != AIQEProviders.None)
                return new List<AIQEProviders>() { mtSettingsData.AiqeProviderSettings.Provider };
            else if (mtSettingsData.AIQEProvider != AIQEProviders.None)
                return new List<AIQEProviders>() { mtSettingsData.AIQEProvider };
            return null;
        }

        /// <summary>
        /// Returns an empty array when no plugin passed for the direction or when reading plugin
        /// data throws. The braces after the empty catch form an ordinary block that is reached
        /// only in the throw case, because the try returns otherwise.
        /// </summary>
        public SimplePluginData[] GetEveryMTPluginData(LanguagePair languagePair)
        {
            if (!actualPlugins.ContainsKey(languagePair.DirKey()))
            {
                var allMtPluginData = new SimplePluginData[0];
                return allMtPluginData;
            }
            try
            {
                MTPluginCollection possibleMTResources = actualPlugins[languagePair.DirKey()];
                return possibleMTResources.Select(plugin => new SimplePluginData()
                {
                    PluginId = plugin.PluginID,
                    FriendlyName = plugin.FriendlyName,
                    BatchLookupSupported = plugin.BatchLookupSupported,
                    AgtLookupSupported = plugin.HasCapability(Capabilities.AGT)
                }).ToArray();
            }
            catch { }
            {
                var allMtPluginData = new SimplePluginData[0];
                return allMtPluginData;
            }
        }

        /// <summary>
        /// The icon comes directly from the registry. It does not depend on Setup or on the
        /// direction.
        /// </summary>
        public Image GetPluginIcon(string pluginId)
        {
            return mtRegistry.GetPluginIcon(pluginId);
        }

        /// <summary>
        /// True when any engine for the direction supports fuzzy correction. It returns false
        /// before Setup, when there are no engines, or when the check throws.
        /// </summary>
        public bool AnyEngineSupportsFuzzyCorrection(LanguagePair languagePair)
        {
            if (!checkSetup()) { return false; }

            if (!activeEngines.ContainsKey(languagePair.DirKey())) { return false; }

            try
            {
                return activeEngines[languagePair.DirKey()].Any(engine => engine.SupportsFuzzyCorrection);
            }
            catch { }
            return false;
        }

        /// <summary>
        /// True when at least one plugin passed parsePlugins for the direction, even if creating
        /// its engine later failed.
        /// </summary>
        public bool IsLangPairSupported(LanguagePair languagePair)
        {
            if (this.actualPlugins == null) { return false; }

            if (!this.actualPlugins.ContainsKey(languagePair.DirKey())) { return false; }

            return true;
        }

        /// <summary>
        /// Counts the EngineInfos of the collection rather than the number of created engines. It
        /// is 0 when the direction has no plugins.
        /// </summary>
        public int AvailablePlugins(LanguagePair languagePair)
        {
            if (this.actualPlugins == null || !this.actualPlugins.ContainsKey(languagePair.DirKey())) { return 0; }

            return this.actualPlugins[languagePair.DirKey()].EngineInfos.Count();
        }

        /// <summary>
        /// Takes a map of target language code to resource ID. For each entry it loads that
        /// resource's settings and queries every registry plugin with a setting. Results are keyed
        /// by plugin friendly name, and the first result for a name is kept. For example, with
        /// entries for de and fr that share a plugin, that plugin reports its de result. A null
        /// source code is replaced by the target code.
        /// </summary>
        public Dictionary<string, SupportedLanguageQueryResult> GetLanguageSupportRequestResult(string sourceLangCode, Dictionary<string, Guid> mtResourcesWithTargetLangCodes)
        {
            var pluginsSupportResults = new Dictionary<string, SupportedLanguageQueryResult>();
            foreach (var resourceInfo in mtResourcesWithTargetLangCodes)
            {
                string targetLangCode = resourceInfo.Key;
                Guid resourceId = resourceInfo.Value;
                MTSettingsData mtSettings = GetMTSettingsData(resourceId);

                var enabledPluginIds = mtSettings.MTSettings.Select(s => s.PluginId);
                var allMtPluginData = mtRegistry.GetPlugins(p => enabledPluginIds.Contains(p.PluginID));

                var selectedLanguagePair = new LanguagePair(new Language(sourceLangCode ?? targetLangCode), new Language(targetLangCode));
                foreach (IMTPlugin plugin in allMtPluginData)
                {
                    // Uses the first setting with the plugin's ID. The registry filter above
                    // ensures one exists.
                    MTSettingsData.MTSetting mtSetting = mtSettings.MTSettings.First(mt => mt.PluginId == plugin.PluginID);
                    pluginsSupportResults[plugin.FriendlyName] = pluginsSupportResults.ContainsKey(plugin.FriendlyName) ? pluginsSupportResults[plugin.FriendlyName]
                                                                                                                        : this.isLanguagePairSupportRequirableForAPlugin(selectedLanguagePair,
                                                                                                                                                                         plugin,
                                                                                                                                                                         mtSetting);
                }
            }
            return pluginsSupportResults;
        }

        /// <summary>
        /// For each target language and resource, records the pairs that a plugin cannot serve even
        /// through the MajorLang fallbacks, grouped by friendly name. The stored pair keeps the
        /// given source code, which may be null even though the check used the target code in its
        /// place. A throw skips the rest of that resource.
        /// </summary>
        public Dictionary<string, List<(string source, string target)>> GetUnsupportedPluginLangCombinations(string sourceLangCode, Dictionary<string, Guid> mtResourcesWithTargetLangCodes)
        {
            var unsupportedLanguageCombinations = new Dictionary<string, List<(string source, string target)>>();
            foreach (var resourceInfo in mtResourcesWithTargetLangCodes)
            {
                try
                {
                    string targetLangCode = resourceInfo.Key;
                    Guid resourceId = resourceInfo.Value;
                    MTSettingsData mtSettings = this.GetMTSettingsData(resourceId);

                    var enabledPluginIds = mtSettings.MTSettings.Select(s => s.PluginId);
                    var allMtPluginData = this.mtRegistry.GetPlugins(p => enabledPluginIds.Contains(p.PluginID));

                    var selectedLanguagePair = new LanguagePair(new Language(sourceLangCode ?? targetLangCode), new Language(targetLangCode));
                    foreach (IMTPlugin plugin in allMtPluginData)
                    {
                        if (!isLanguagePairSupportedByPlugin(selectedLanguagePair, plugin, mtSettings.MTSettings.First(mt => mt.PluginId == plugin.PluginID)))
                        {
                            // create key if not exists
                            if (!unsupportedLanguageCombinations.ContainsKey(plugin.FriendlyName))
                            {
                                unsupportedLanguageCombinations.Add(plugin.FriendlyName, new List<(string source, string target)>());
                            }
                            unsupportedLanguageCombinations[plugin.FriendlyName].Add((sourceLangCode, targetLangCode));
                        }
                    }
                }
                catch { }
            }
            return unsupportedLanguageCombinations;
        }

        /// <summary>
        /// Queries each registry plugin that has one of the given settings for the single source
        /// and target pair. Results are keyed by friendly name. If the registry query throws, an
        /// empty result is returned.
        /// </summary>
        public Dictionary<string, SupportedLanguageQueryResult> GetLanguageSupportRequestResultsForMTResource(string sourceLangCode, string targetLangCode, List<MTSettingsData.MTSetting> pluginSettings)
        {
            var result = new Dictionary<string, SupportedLanguageQueryResult>();
            var allMtPluginData = new List<IMTPlugin>();
            try
            {
                allMtPluginData = this.mtRegistry.GetPlugins(p => pluginSettings.Any(s => s.PluginId == p.PluginID)).ToList();
            }
            catch
            {
                return result;
            }

            foreach (IMTPlugin plugin in allMtPluginData)
            {
                LanguagePair selectedLanguagePair = new LanguagePair(new Language(sourceLangCode), new Language(targetLangCode));
                var pluginSetting = pluginSettings.First(p => p.PluginId == plugin.PluginID);
                result.Add(plugin.FriendlyName, this.isLanguagePairSupportRequirableForAPlugin(selectedLanguagePair, plugin, pluginSetting));
            }
            return result;
        }

        /// <summary>
        /// Checks every pair of plugin and target language against the closest-pair rules and
        /// records the pairs that fail. A throw for one pair skips only that pair. A registry
        /// failure returns the empty result.
        /// </summary>
        public Dictionary<string, List<(string source, string target)>> GetUnsupportedPluginLangCombinationsForMTResource(string sourceLangCode, List<string> targetLangCodes, List<MTSettingsData.MTSetting> pluginSettings)
        {
            var unsupportedLanguageCombinations = new Dictionary<string, List<(string source, string target)>>();
            var allMtPluginData = new List<IMTPlugin>();
            try
            {
                allMtPluginData = this.mtRegistry.GetPlugins(p => pluginSettings.Any(s => s.PluginId == p.PluginID)).ToList();
            }
            catch
            {
                return unsupportedLanguageCombinations;
            }

            foreach (IMTPlugin plugin in allMtPluginData)
            {
                foreach (string targetLang in targetLangCodes)
                {
                    try
                    {
                        LanguagePair selectedLanguagePair = new LanguagePair(new Language(sourceLangCode), new Language(targetLang));
                        if (isLanguagePairSupportedByPlugin(selectedLanguagePair, plugin, pluginSettings.First(p => p.PluginId == plugin.PluginID)))
                            continue;

                        if (!unsupportedLanguageCombinations.ContainsKey(plugin.FriendlyName))
                        {
                            unsupportedLanguageCombinations.Add(plugin.FriendlyName, new List<(string source, string target)>());
                        }
                        unsupportedLanguageCombinations[plugin.FriendlyName].Add((sourceLangCode, targetLang));
                    }
                    catch { }
                }
            }
            return unsupportedLanguageCombinations;
        }

        /// <summary>
        /// Returns Success whenever the plugin's support call returns, whatever it returns.
        /// Exceptions are mapped to statuses: a connect failure, directly or wrapped in an
        /// AggregateException, gives FirewallException. An HTTP 403 gives AuthenticationException.
        /// Everything else gives UnknownException.
        /// </summary>
        private SupportedLanguageQueryResult isLanguagePairSupportRequirableForAPlugin(LanguagePair languagePair, IMTPlugin plugin, MTSettingsData.MTSetting mtSetting)
        {
            try
            {
                plugin.IsLanguagePairSupported(new LanguagePairSupportedParams(languagePair.Source.LangCode, languagePair.Target.LangCode, mtSetting.PluginSettings.ToMT()));
                return new SupportedLanguageQueryResult(SupportedLanguageQueryResult.ResultStatus.Success);
            }
            catch (WebException ex)
            {
                if (ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    return new SupportedLanguageQueryResult(SupportedLanguageQueryResult.ResultStatus.FirewallException);
                }
                var res = ex.Response as HttpWebResponse;
                if (res != null && res.StatusCode == HttpStatusCode.Forbidden)
                {
                    return new SupportedLanguageQueryResult(SupportedLanguageQueryResult.ResultStatus.AuthenticationException);
                }
                return new SupportedLanguageQueryResult(SupportedLanguageQueryResult.ResultStatus.UnknownException);
            }
            catch (AggregateException ex)
            {
                if (ex.InnerException is WebException innerEx && innerEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    return new SupportedLanguageQueryResult(SupportedLanguageQueryResult.ResultStatus.FirewallException);
                }
                return new SupportedLanguageQueryResult(SupportedLanguageQueryResult.ResultStatus.UnknownException);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return new SupportedLanguageQueryResult(SupportedLanguageQueryResult.ResultStatus.UnknownException);
            }
        }

        /// <summary>
        /// True when any of the four pairings in getClosestSupportedLanguagePair is accepted.
        /// </summary>
        private bool isLanguagePairSupportedByPlugin(LanguagePair languagePair, IMTPlugin plugin, MTSettingsData.MTSetting mtSetting)
        {
            return getClosestSupportedLanguagePair(languagePair, plugin, mtSetting) != null;
        }

        /// <summary>
        /// Asks the plugin in a fixed order and returns the first accepted pair. The order is full
        /// source with full target, then MajorLang source with full target, then full source with
        /// MajorLang target, then both MajorLang. A throw from the plugin is logged and counted as
        /// unsupported. The settings conversion happens before the try, so a throw there reaches
        /// the caller.
        /// </summary>
        private LanguagePair getClosestSupportedLanguagePair(LanguagePair languagePair, IMTPlugin plugin, MTSettingsData.MTSetting mtSetting)
        {
            Language selectedSourceLang = languagePair.Source;
            Language selectedTargetLang = languagePair.Target;
            var pluginSetting = mtSetting.PluginSettings.ToMT();
            try
            {
                if (plugin.IsLanguagePairSupported(new LanguagePairSupportedParams(selectedSourceLang.LangCode, selectedTargetLang.LangCode, pluginSetting)))
                {
                    return languagePair;
                }
                else if (plugin.IsLanguagePairSupported(new LanguagePairSupportedParams(selectedSourceLang.MajorLang, selectedTargetLang.LangCode, pluginSetting)))
                {
                    return new LanguagePair(selectedSourceLang.MajorLang, selectedTargetLang.LangCode);
                }
                else if (plugin.IsLanguagePairSupported(new LanguagePairSupportedParams(selectedSourceLang.LangCode, selectedTargetLang.MajorLang, pluginSetting)))
                {
                    return new LanguagePair(selectedSourceLang.LangCode, selectedTargetLang.MajorLang);
                }
                else if (plugin.IsLanguagePairSupported(new LanguagePairSupportedParams(selectedSourceLang.MajorLang, selectedTargetLang.MajorLang, pluginSetting)))
                {
                    return new LanguagePair(selectedSourceLang.MajorLang, selectedTargetLang.MajorLang);
                }
            }
            catch (Exception ex)
            {
                Log.WriteError("Error occured during getting the closest supported language pair", ex);
            }
            return null;
        }

        /// <summary>
        /// Sends confirmed source and target segments to the direction's adaptive engine. The
        /// result is Failed before Setup or when storing throws. It is NoMTPlugin when there are no
        /// engines or no adaptive engine, and PluginDoesNotSupport when that engine's plugin cannot
        /// store. On success the result carries the plugin ID.
        /// </summary>
        public MTStoreTranslationResult StoreTranslationResult(LanguagePair languagePair, Guid documentGuid,
            Segment[] source, Segment[] target)
        {
            if (!checkSetup())
            {
                return MTStoreTranslationResult.Failed();
            }

            if (!activeEngines.ContainsKey(languagePair.DirKey()))
            {
                return MTStoreTranslationResult.NoMTPlugin();
            }

            IMTEngine mtEngine = activeEngines[languagePair.DirKey()].AdaptiveMTEngine();
            if (mtEngine == null)
            {
                return MTStoreTranslationResult.NoMTPlugin();
            }

            if (!mtEngine.Plugin.SupportsStoringTranslation)
            {
                return MTStoreTranslationResult.PluginDoesNotSupport();
            }

            try
            {
                // A new storing session is created for every call and is used only by the helper
                // that adds the pairs.
                ISessionForStoringTranslations mtStoreTranslationSession = mtEngine.CreateStoreTranslationSession();
                MTStoreTranslationHelper.Add(mtStoreTranslationSession, source, target);
                return new MTStoreTranslationResult(mtEngine.Plugin.PluginID);
            }
            catch { }

            return MTStoreTranslationResult.Failed();
        }
    }
}
