/*
 * Routes machine translation for one project to a per-language-pair engine wrapper, either a local
 * client manager or a server proxy, chosen in Setup from the resource URL. Each wrapper's events
 * are forwarded through this object's own events, so subscribers see one source for every language
 * pair. A lookup can use recent cached hits, run at once on the thread pool, or wait for the
 * translation memory lookup of the same session to finish. The TM result then decides, by the
 * configured lookup mode, whether the engines are asked at all. Background lookups fan out one
 * session per configured plugin, and the number running is capped under a lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.DTO;
using RentaZo.TranslationEnvironment.MT.Managers.Local;
using RentaZo.TranslationEnvironment.MT.Managers.MTSettings;
using RentaZo.TranslationEnvironment.MT.Managers.Remote;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Controls.Application.UserSettings;
using Bridarix.Utils.Application;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.MT.Handlers
{
	/// <summary>
	/// MT of a project.
	/// </summary>
	public class ProjectMTManager : IMTHandler, IMTManagerCommon, IMTEventHandler
	{
		/// <summary>
		/// Passed to every ServerMTManagerProxy created in Setup; local handlers do not use it.
		/// </summary>
		private readonly Guid serverProjectGuid;

		/// <summary>
		/// Settings per language pair, keyed by LanguagePair.DirKey(); currentHandlers uses the
		/// same keys, and Setup and reset keep the two in step.
		/// </summary>
		readonly Dictionary<string, MTSettingsDataWithResourceRef> languagePairMTDatas
			= new Dictionary<string, MTSettingsDataWithResourceRef>();
		readonly Dictionary<string, IMTManagerWrapper> currentHandlers = new Dictionary<string, IMTManagerWrapper>();

		/// <summary>
		/// Id of the last lookup session that sent out a started event.
		/// </summary>
		private int lastStartedLookupSession = -1;

		/// <summary>
		/// True, if MT plugins are disabled in the project.
		/// </summary>
		public bool MTPluginsDisabledInProject
		{
			// Checked by Lookup, RichLookupAsync, StoreTranslationResult and AsyncLookup; query
			// methods such as IsLangPairSupported ignore it.
			get;
			set;
		}

		/// <summary>
		/// Gets the matchpatch MT plugin id.
		/// </summary>
		/// <returns></returns>
		public string GetMatchPatchMTPluginId(LanguagePair languagePair)
		{
			// Null when Setup has not stored settings for this pair.
			if (!languagePairMTDatas.ContainsKey(languagePair.DirKey()))
				return null;

			return languagePairMTDatas[languagePair.DirKey()].MTSettingsData.MatchPatchPluginId;
		}

		/// <summary>
		/// Compared with '&gt;' in createAsyncLookupSessions: with five collections tracked a sixth
		/// is still added, and only once six are tracked is a new one refused.
		/// </summary>
		const int maxNoAsyncLookup = 5;
		/// <summary>
		/// Guards asyncLookups only, which is touched from callers and from thread-pool threads in
		/// endLookup.
		/// </summary>
		private object asyncLookupLock = new object();
		/// <summary>
		/// Holds the single lookup waiting for its TM result; a newer waiting lookup overwrites an
		/// older one, and the TM handlers ignore events for any other session id.
		/// </summary>
		private WaitingLookupInfo waitingLookup = new WaitingLookupInfo();
		/// <summary>
		/// Collections in flight: added in createAsyncLookupSessions, removed in endLookup after
		/// LookupEnded.
		/// </summary>
		readonly List<MTLookupSessionCollection> asyncLookups = new List<MTLookupSessionCollection>();

		public ProjectMTManager(Guid serverProjectGuid)
		{
			this.serverProjectGuid = serverProjectGuid;
		}

		#region MT event handler registration
		
		/// <summary>
		/// Pairs the deferred lookup options with the best TM match rate seen so far for that
		/// session.
		/// </summary>
		class WaitingLookupInfo
		{
			public MTLookupOptions MTLookupOptions
			{
				get;
				set;
			}

			public int TMMatchRate
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Wrapper events are forwarded to this object's events so callers need not subscribe per
		/// language pair.
		/// </summary>
		private void registerEventHandlers(IMTManagerWrapper currentHandler)
		{
			currentHandler.LookupEnded += new MTLookupEndDelegate(onLookupEnded);
			currentHandler.LookupError += new MTLookupErrorDelegate(onLookupError);
			currentHandler.LookupStarted += new MTLookupDelegate(onLookupStarted);
			currentHandler.HitReady += new MTLookupHitDelegate(onHitReady);
			currentHandler.ConcordanceHitReady += new MTConcordanceHitDelegate(onHitReady);
		}

		/// <summary>
		/// Fresh delegate instances still remove the earlier subscriptions, because delegate
		/// equality compares target and method.
		/// </summary>
		private void unRegisterEventHandlers(IMTManagerWrapper currentHandler)
		{
			currentHandler.LookupEnded -= new MTLookupEndDelegate(onLookupEnded);
			currentHandler.LookupError -= new MTLookupErrorDelegate(onLookupError);
			currentHandler.LookupStarted -= new MTLookupDelegate(onLookupStarted);
			currentHandler.HitReady -= new MTLookupHitDelegate(onHitReady);
			currentHandler.ConcordanceHitReady -= new MTConcordanceHitDelegate(onHitReady);
		}

		private void onHitReady(Segment text, MachineTranslatableHit mtHit, int lookupSessionId)
		{
			if (HitReady != null)
			{
				HitReady.Invoke(text, mtHit, lookupSessionId);
			}
		}

		/// <summary>
		/// Overload for concordance hits; the delegate constructor picks it by the hit parameter
		/// type.
		/// </summary>
		private void onHitReady(Segment text, ManualMachineTranslatableHit mtHit, int lookupSessionId)
		{
			if (ConcordanceHitReady != null)
			{
				ConcordanceHitReady.Invoke(text, mtHit, lookupSessionId);
			}
		}

		private void onLookupStarted()
		{
			if (LookupStarted != null)
			{
				LookupStarted.Invoke();
			}
		}

		private void onLookupEnded(int lookupSessionId)
		{
			if (LookupEnded != null)
			{
				LookupEnded.Invoke(lookupSessionId);
			}
		}

		private void onLookupError(Exception e)
		{
			if (LookupError != null)
			{
				LookupError.Invoke(e);
			}
		}
		#endregion

		/// <summary>
		/// Wraps the failure in an MTException with an English generic message, hands it to the
		/// exception handler, then raises LookupError so listeners can close their progress state.
		/// </summary>
		private void processLookupException(Exception ex)
		{
			MTException exception = new MTException(ex.Message
				, RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError", RentaZoResourceManager.EnglishCulture)
				, ex);

			ExceptionHandler.Instance.ProcessException(exception, false);

			if (LookupError != null)
			{
				LookupError(exception);
			}
		}

		/// <summary>
		/// Serves cached hits instead of asking the engines; returns true only when hits were
		/// raised and LookupEnded was sent, so the caller must then skip the engine lookup.
		/// </summary>
		bool checkCache(MTLookupOptions lookupOptions)
		{
			// Validity of cache
			if (parseCurrentHandler(lookupOptions.LanguagePair) == null
				|| lookupOptions.Cache == null)
			{
				return false;
			}
			// Only the first source segment is compared; object.Equals also copes with either side
			// being null.
			if (!object.Equals(lookupOptions.Cache.Source,
							   lookupOptions.SourceSegments[0]))
			{
				return false;
			}
			// The user turned off precomputed MT hits, so cached MT results are not shown.
			if (EditboxOptions.Instance.DisabledHitTypesList.Contains(HitOrderEnumEx.MTPrecomputed))
			{
				return false;
			}
			List<MTLookupResult> cachedHits = lookupOptions.Cache.ToList();
			if (cachedHits.Count == 0)
			{
				return false;
			}
			// The cache holds only if every entry is 30 seconds old or less. If any entry is
			// older, false is returned before any hit is sent.
			if (cachedHits.Any(h => (DateTime.Now - h.Created).TotalSeconds > 30))
			{
				return false;
			}
			foreach (var hit in cachedHits)
			{
				// Cached hits carry no score, so confidence is set to 0.
				TranslationResult found = new TranslationResult();
				found.Confidence = 0;
				found.Translation = SegmentConverter.Convert(hit.Target);
				found.Info = hit.Info;

				Segment text = lookupOptions.SourceSegments[0];
				if (lookupOptions.IsConcordance)
				{
					ConcordanceHitReady?.Invoke(
						text,
						new ManualMachineTranslatableHit(
							text, found, hit.PluginName, hit.PluginID),
						   lookupOptions.LookupSessionId);
				}
				else
				{
					HitReady?.Invoke(
						text,
						new MachineTranslatableHit(
							text, found, hit.PluginName, hit.PluginID),
						lookupOptions.LookupSessionId);
				}
			}

			LookupEnded?.Invoke(lookupOptions.LookupSessionId);
			return true;
		}

		#region event handlers
		/// <summary>
		/// Connects a TM provider to the deferred-lookup path: its hits feed tmHitReady and its end
		/// triggers tmLookupEnded.
		/// </summary>
		public void RegisterTMLookupProvider(ITMLookupProvider tmLookupProvider)
		{
			tmLookupProvider.HitReady += new TMHitDelegate(tmHitReady);
			tmLookupProvider.LookupEnded += new TMLookupEndedDelegate(tmLookupEnded);
		}
		
		public void UnRegisterTMLookupProvider(ITMLookupProvider tmLookupProvider)
		{
			tmLookupProvider.HitReady -= new TMHitDelegate(tmHitReady);
			tmLookupProvider.LookupEnded -= new TMLookupEndedDelegate(tmLookupEnded);
		}

		/// <summary>
		/// Records the best TM hit for the waiting lookup so tmLookupEnded can decide whether MT is
		/// needed; any exception is caught and dropped, and the TM provider never sees it.
		/// </summary>
		private void tmHitReady(Segment text, TMHit[] tmhits, LookupSourceInfo[] sourceInfos, int lookupSessionId)
		{
			try
			{
				if (tmhits != null && tmhits.Length > 0)
				{
					TMHit bestHit = tmhits[0];

					// Hits from other sessions, or with no waiting lookup, are ignored.
					if (waitingLookup.MTLookupOptions?.LookupSessionId != lookupSessionId)
					{
						return;
					}

					// Highest match rate wins; on a tie the earlier hit stays, e.g. rates 85, 92,
					// 92 keep the first 92.
					foreach (TMHit tmHit in tmhits)
					{
						if (tmHit.MatchRate > bestHit.MatchRate)
						{
							bestHit = tmHit;
						}
					}

					// The single-element arrays replace the empty ones set in
					// asyncLookupWaitForTM, so TMSources[0] stays null only when no hit came.
					waitingLookup.MTLookupOptions.TMSources = new[] { bestHit.GetEntry().SourceSegment };

					waitingLookup.MTLookupOptions.TMTargets = new[] { bestHit.GetEntry().TargetSegment };

					waitingLookup.TMMatchRate = bestHit.MatchRate;
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// Starts the deferred MT lookup once TM has finished, depending on lookup mode and the
		/// best TM match.
		/// </summary>
		private void tmLookupEnded(int lookupSessionId)
		{
			try
			{
				if (waitingLookup.MTLookupOptions == null
					|| waitingLookup.MTLookupOptions.LookupSessionId != lookupSessionId)
				{
					return;
				}

				if (parseCurrentHandler(waitingLookup.MTLookupOptions.LanguagePair) == null
					|| !languagePairMTDatas.ContainsKey(waitingLookup.MTLookupOptions.LanguagePair.DirKey()))
				{
					return;
				}

				MTSettingsData settings = languagePairMTDatas[waitingLookup.MTLookupOptions.LanguagePair.DirKey()].MTSettingsData;
				// MatchPatch with GoodMatchRate 75 and a TM hit at 80 skips MT, while a hit at 70
				// or no hit runs it; MatchPatchBenchmark runs MT for anything under 100;
				// FullAutoLookup always runs it.
				if ((settings.LookupMode == LookupLevels.MatchPatch && (waitingLookup.MTLookupOptions.TMSources[0] == null || waitingLookup.TMMatchRate < waitingLookup.MTLookupOptions.GoodMatchRate))
					|| (settings.LookupMode == LookupLevels.MatchPatchBenchmark && (waitingLookup.MTLookupOptions.TMSources[0] == null || waitingLookup.TMMatchRate < 100))
					|| settings.LookupMode == LookupLevels.FullAutoLookup)
				{
					// send only if document id and segment is correct, the segment need be checked by the concordanceDGV because it handles displayed segments.
					if (!checkCache(waitingLookup.MTLookupOptions))
					{
						// do not start other lookups on the current thread, it can deadlocks for work folder project when concordance search starts a job folder project lookup
						asyncLookup(waitingLookup.MTLookupOptions);
					}
				}
				else
				{
					// MT is not needed, but LookupEnded still closes the session started in
					// asyncLookupWaitForTM.
					LookupEnded?.Invoke(lookupSessionId);
				}
			}
			catch
			{
			}
		}
		#endregion

		public bool AnyEngineSupportsFuzzyCorrection(LanguagePair languagePair)
		{
			return parseCurrentHandler(languagePair)?.AnyEngineSupportsFuzzyCorrection(languagePair) ?? false;
		}

		public bool IsLangPairSupported(LanguagePair languagePair)
		{
			return parseCurrentHandler(languagePair)?.IsLangPairSupported(languagePair) ?? false;
		}

		public List<AIQEProviders> GetAIQEProviders(LanguagePair languagePair)
		{
			return parseCurrentHandler(languagePair)?.GetAIQEProviders(languagePair) ?? new List<AIQEProviders>();
		}

		public List<string> GetPreTranslationPluginIds(LanguagePair languagePair)
		{
			return parseCurrentHandler(languagePair)?.GetPreTranslationPluginIds(languagePair) ?? new List<string>();
		}

		public Task<TranslationResult[]> RichLookupAsync(MTRichLookupOptions mTRichLookupOptions, IReadOnlyList<TranslationBundle> translationBundles, CancellationToken cancellationToken)
		{
			// As Lookup: no results when MT is disabled for the project or not set up for the language pair.
			var currentHandler = MTPluginsDisabledInProject || !languagePairMTDatas.ContainsKey(mTRichLookupOptions.LanguagePair.DirKey())
				? null : parseCurrentHandler(mTRichLookupOptions.LanguagePair);
			// A completed task with a null result is returned rather than a null task, so callers
			// can always await it.
			return currentHandler?.RichLookupAsync(mTRichLookupOptions, translationBundles, cancellationToken) ?? Task.FromResult<TranslationResult[]>(null);
		}

		public MTStoreTranslationResult StoreTranslationResult(LanguagePair languagePair, Guid documentGuid, Segment[] source, Segment[] target)
		{
			if (MTPluginsDisabledInProject)
			{
				return MTStoreTranslationResult.NotAllowed();
			}

			// NotAllowed means MT is switched off for the project; NoMTPlugin means Setup built no
			// handler for the pair.
			return parseCurrentHandler(languagePair) == null
				? MTStoreTranslationResult.NoMTPlugin()
				: parseCurrentHandler(languagePair).StoreTranslationResult(languagePair, documentGuid, source, target);
		}

		/// <summary>
		/// Synchronous lookup through the pair's handler; both the result and exceptions are null
		/// when nothing was looked up.
		/// </summary>
		public MachineTranslatableHit[] Lookup(MTLookupOptions lookupOptions, out Exception[] exceptions)
		{
			if (MTPluginsDisabledInProject
				|| !languagePairMTDatas.ContainsKey(lookupOptions.LanguagePair.DirKey()))
			{
				// MT is disabled for the project or not set up for the language pair.
				exceptions = null;
				return null;
			}

			var currentHandler = parseCurrentHandler(lookupOptions.LanguagePair);
			if (currentHandler != null)
			{
				return currentHandler.Lookup(lookupOptions, out exceptions);
			}

			exceptions = null;
			return null;
		}

		/// <summary>
		/// Queries the name of the selected MT plugin.
		/// </summary>
		/// <param name="languagePair">The language pair to query.</param>
		/// <param name="selectedPluginId">The selected plugin ID.</param>
		/// <returns></returns>
		public string GetPreTranslationPluginName(LanguagePair languagePair, string selectedPluginId)
		{
			return parseCurrentHandler(languagePair)?.GetPreTranslationPluginName(languagePair, selectedPluginId);
		}

		/// <summary>
		/// Returns the number of MT engines available for the language pair.
		/// Return values: 0 - none, 1 - only one, 2 - more than one.
		/// </summary>
		/// <param name="languagePair">Language pair to query.</param>
		public int AvailablePlugins(LanguagePair languagePair)
		{
			return parseCurrentHandler(languagePair)?.AvailablePlugins(languagePair) ?? 0;
		}

		public SimplePluginData[] GetEveryMTPluginData(LanguagePair languagePair)
		{
			return parseCurrentHandler(languagePair)?.GetEveryMTPluginData(languagePair)
				?? new SimplePluginData[0];
		}

		/// <summary>
		/// Queries the ID of the selected MT plugin.
		/// </summary>
		/// <returns>The selected plugin ID.</returns>
		public string GetPreTranslationPluginId(LanguagePair languagePair)
		{
			// The first of the pre-translation plugin ids, or null when there is none or no
			// handler.
			return parseCurrentHandler(languagePair)?.GetPreTranslationPluginIds(languagePair)?.FirstOrDefault();
		}

		/// <summary>
		/// Returns MT Plugin icon given pluginId.
		/// </summary>
		/// <param name="pluginId">MT plugin ID.</param>
		public Image GetPluginIcon(string pluginId)
		{
			// Asks each language pair's handler in turn and returns the first icon found; the
			// order in which the dictionary yields handlers is not defined.
			foreach (var wrapper in currentHandlers.Values)
			{
				Image image = wrapper.GetPluginIcon(pluginId);
				if (image != null)
					return image;
			}

			return null;
		}

		/// <summary>
		/// Carries a result of a lookup if it is available.
		/// </summary>
		public event MTLookupHitDelegate HitReady;

		/// <summary>
		/// Carries a result of a manual lookup if it is available
		/// </summary>
		public event MTConcordanceHitDelegate ConcordanceHitReady;

		/// <summary>
		/// Occurs (maybe several times), when a lookup is started.
		/// MT events are only fired for a lookup if at least one LookupStarted event was sent.
		/// Can be used to show an 'MT in progress' indicator.
		/// </summary>
		public event MTLookupDelegate LookupStarted;

		/// <summary>
		/// Tells when the lookup is finished. Can be used to close 'MT in progress' indicator.
		/// </summary>
		public event MTLookupEndDelegate LookupEnded;

		/// <summary>
		/// Occurs when an error happens during a lookup.
		/// </summary>
		public event MTLookupErrorDelegate LookupError;

		#region Maintain wrapper handlers
		/// <summary>
		/// Returns null when Setup has not created a handler for the pair; most public methods turn
		/// that null into a default result.
		/// </summary>
		private IMTManagerWrapper parseCurrentHandler(LanguagePair languagePair)
		{
			var key = languagePair.DirKey();
			return parseCurrentHandler(key);
		}

		private IMTManagerWrapper parseCurrentHandler(string key)
		{
			if (currentHandlers.ContainsKey(key))
			{
				return currentHandlers[key];
			}
			return null;
		}
		#endregion

		#region Setup and reset
		/// <summary>
		/// Replaces the handler for one language pair and reports, per plugin name, its query
		/// status and whether it lacks support for this pair; a null data argument only tears the
		/// pair down and returns null.
		/// </summary>
		public Dictionary<string, SupportedLanguageQueryResult> Setup(LanguagePair languagePair, MTSettingsDataWithResourceRef data)
		{
			if (data == null)
			{
				reset(languagePair.DirKey());
				return null;
			}

			// reset below removes the entry again, and the indexer then stores the new data; reset
			// must run first so the handler Add cannot fail on an existing key.
			if (!languagePairMTDatas.ContainsKey(languagePair.DirKey()))
				languagePairMTDatas.Add(languagePair.DirKey(), data);
			reset(languagePair.DirKey());
			languagePairMTDatas[languagePair.DirKey()] = data;

			// If there is no server to connect to, do the lookup locally.
			bool hasNoUrl = data.ResourceRef.Url == null || Defines.IsMyComputerUrl(data.ResourceRef.Url);

			Dictionary<SupportedLanguageQueryResult.ResultStatus, List<string>> plugins = null;
			var output = new Dictionary<string, SupportedLanguageQueryResult>();

			IMTManagerWrapper currentHandler;
			// A missing URL or a my-computer URL runs the engines locally; any other URL goes
			// through the server proxy.
			if (hasNoUrl)
			{
				currentHandler = new ClientMTManager(ClientMTRegistry.Instance);
			}
			else
			{
				currentHandler = new ServerMTManagerProxy(data.ResourceRef.Url, data.ResourceRef.Guid, serverProjectGuid);
			}

			// Events are wired before the handler's own Setup runs, so events raised during setup
			// are already forwarded.
			currentHandlers.Add(languagePair.DirKey(), currentHandler);
			registerEventHandlers(currentHandler);

			// Local path: every plugin the client knows is reported under its status, and a plugin
			// marked Success that the handler does not list for this pair gets the source/target
			// display names added as unsupported.
			if (hasNoUrl)
			{
				var localHandler = (ClientMTManager)currentHandler;
				((IClientMTManager)localHandler).Setup(languagePair, data.MTSettingsData, null);
				plugins = localHandler.AllAvailablePlugins;
				SimplePluginData[] available = currentHandler.GetEveryMTPluginData(languagePair);
				foreach (SupportedLanguageQueryResult.ResultStatus status in plugins.Keys)
				{
					foreach (string plugin in plugins[status])
					{
						output[plugin] = new SupportedLanguageQueryResult(status);
						if (status == SupportedLanguageQueryResult.ResultStatus.Success)
						{
							if (available == null
							|| available.Length == 0
							|| !available.Any(p => p.FriendlyName == plugin))
							{
								output[plugin].UnsupportedLanguageCombinations.Add(new Tuple<string, string>(
									languagePair.Source.DisplayName,
									languagePair.Target.DisplayName));
							}
						}
					}
				}
			}
			else
			{
				// Remote path: each plugin enabled in the settings and found in the client
				// registry is reported as Success, then marked unsupported for the pair when the
				// server does not list it.
				var remoteHandler = (ServerMTManagerProxy)currentHandler;
				((IServerMTManager)remoteHandler).Setup(languagePair, data);
				var enabledPluginIds = data.MTSettingsData.MTSettings.Select(s => s.PluginId);
				var enabledPlugins = ClientMTRegistry.Instance.GetPlugins(p => enabledPluginIds.Contains(p.PluginID));
				SimplePluginData[] available = currentHandler.GetEveryMTPluginData(languagePair);
				foreach (IMTPlugin plugin in enabledPlugins)
				{
					output[plugin.FriendlyName] = new SupportedLanguageQueryResult(SupportedLanguageQueryResult.ResultStatus.Success);
					if (available == null
						|| available.Length == 0
						|| !available.Any(p => p.FriendlyName == plugin.FriendlyName))
					{
						output[plugin.FriendlyName].UnsupportedLanguageCombinations.Add(new Tuple<string, string>(
							languagePair.Source.DisplayName,
							languagePair.Target.DisplayName));
					}
				}
			}

			return output;
		}

		public void Reset()
		{
			// Keys are copied first because reset removes entries from the dictionary being
			// enumerated.
			foreach (var key in languagePairMTDatas.Keys.ToList())
			{
				reset(key);
			}
		}

		/// <summary>
		/// Detaches one pair: the handler is removed at once so new lookups no longer find it,
		/// while its events keep reaching this object until unsubscription.
		/// </summary>
		private void reset(string key)
		{
			var currentHandler = parseCurrentHandler(key);
			if (currentHandler != null)
			{
				// Unsubscribe from finihing last lookups.
				Task.Run(() =>
				{
					// A five-second delay on a pool thread lets lookups already running still
					// deliver hits and end events.
					Task.Delay(5000).Wait();
					unRegisterEventHandlers(currentHandler);
				});
				currentHandlers.Remove(key);
			}

			languagePairMTDatas.Remove(key);
		}
		#endregion

		#region Lookup
		/// <summary>
		/// Returns false when no lookup will run: MT disabled, no handler or settings for the pair,
		/// or lookup mode NoLookup; true also when the lookup is only deferred until the TM result.
		/// </summary>
		public bool AsyncLookup(MTLookupOptions lookupOptions)
		{
			if (MTPluginsDisabledInProject)
			{
				// MT is disabled for the project.
				return false;
			}

			if (parseCurrentHandler(lookupOptions.LanguagePair) == null)
				return false;

			if (!languagePairMTDatas.ContainsKey(lookupOptions.LanguagePair.DirKey()))
				return false;

			if (languagePairMTDatas[lookupOptions.LanguagePair.DirKey()].MTSettingsData.LookupMode == LookupLevels.NoLookup)
				return false;

			// With an active TM the decision waits for the TM result; otherwise the lookup starts
			// now.
			if (lookupOptions.HasActiveTM)
			{
				asyncLookupWaitForTM(lookupOptions);
			}
			else
			{
				asyncLookupWrapper(lookupOptions);
			}
			return true;
		}

		/// <summary>
		/// LookupStarted is raised once per new session id: with the last started session 4,
		/// session 5 fires it and records 5, and a second call for 5 does not.
		/// </summary>
		public void asyncLookupWrapper(MTLookupOptions lookupOptions)
		{
			if (lastStartedLookupSession < lookupOptions.LookupSessionId)
			{
				LookupStarted?.Invoke();
				lastStartedLookupSession = lookupOptions.LookupSessionId;
			}
			if (checkCache(lookupOptions))
			{
				return;
			}
			asyncLookup(lookupOptions);
		}

		/// <summary>
		/// Decides whether to start MT now or park the lookup in waitingLookup until tmLookupEnded
		/// runs for the same session.
		/// </summary>
		private void asyncLookupWaitForTM(MTLookupOptions lookupOptions)
		{
			try
			{
				var currentHandler = parseCurrentHandler(lookupOptions.LanguagePair);
				if (currentHandler == null
					|| !languagePairMTDatas.ContainsKey(lookupOptions.LanguagePair.DirKey()))
				{
					return;
				}

				// Raised here without the session check, and the id is recorded so the later
				// asyncLookup call does not raise it again.
				LookupStarted?.Invoke();
				lastStartedLookupSession = lookupOptions.LookupSessionId;

				// Full auto lookup with no fuzzy-correcting engine gains nothing from the TM hit,
				// so it runs at once.
				if (languagePairMTDatas[lookupOptions.LanguagePair.DirKey()].MTSettingsData.LookupMode == LookupLevels.FullAutoLookup && !currentHandler.AnyEngineSupportsFuzzyCorrection(lookupOptions.LanguagePair))
				{
					// there is no edit distance capable plugin, start a lookup now
					if (checkCache(lookupOptions))
					{
						return;
					}
					asyncLookup(lookupOptions);
				}
				else
				{
					// Empty one-element arrays mark "no TM hit yet"; tmHitReady fills them and
					// tmLookupEnded reads TMSources[0].
					waitingLookup.MTLookupOptions = lookupOptions;
					waitingLookup.MTLookupOptions.TMSources = new Segment[1];
					waitingLookup.MTLookupOptions.TMTargets = new Segment[1];
					waitingLookup.TMMatchRate = 0;
				}
			}
			catch (Exception e)
			{
				processLookupException(e);
			}
		}

		/// <summary>
		/// Queues the engine lookup on the thread pool; when no session collection is created,
		/// LookupEnded is raised at once so listeners are not left waiting.
		/// </summary>
		public void asyncLookup(MTLookupOptions lookupOptions)
		{
			if (lastStartedLookupSession < lookupOptions.LookupSessionId)
			{
				LookupStarted?.Invoke();
				lastStartedLookupSession = lookupOptions.LookupSessionId;
			}

			MTLookupSessionCollection sessions = createAsyncLookupSessions(lookupOptions);
			if (sessions == null)
			{
				// do lookup is canceled
				LookupEnded?.Invoke(lookupOptions.LookupSessionId);
				return;
			}

			ThreadPool.QueueUserWorkItem(backgroundLookupAll,
										 new WaitCallbackLookupParams(sessions, lookupOptions));
		}

		/// <summary>
		/// Builds one session per configured plugin, each with its own SelectedPluginId; returns
		/// null when the cap is reached or no plugins are configured. Callers check the pair's
		/// settings first, since the indexer throws for a missing key.
		/// </summary>
		private MTLookupSessionCollection createAsyncLookupSessions(MTLookupOptions lookupOptions)
		{
			MTLookupSessionCollection sessions = new MTLookupSessionCollection(lookupOptions.LookupSessionId);
			lock (asyncLookupLock)
			{
				// Do not do more than some asynchronous lookups at a time.
				if (asyncLookups.Count > maxNoAsyncLookup)
				{
					return null;
				}

				foreach (var mtSetting in languagePairMTDatas[lookupOptions.LanguagePair.DirKey()].MTSettingsData.MTSettings)
				{
					MTLookupSession session = new MTLookupSession(lookupOptions);
					session.MTLookupOptions.SelectedPluginId = mtSetting.PluginId;
					sessions.LookupSessions.Add(session);
				}

				// An empty collection is not tracked, so it never occupies a slot.
				if (sessions.LookupSessions.Count == 0) return null;

				asyncLookups.Add(sessions);
			}
			return sessions;
		}

		/// <summary>
		/// Carries both objects through the single state argument of ThreadPool.QueueUserWorkItem.
		/// </summary>
		private class WaitCallbackLookupParams
		{
			public MTLookupSessionCollection MTLookupSessionCollection { get; set; }
			public MTLookupOptions MTLookupOptions { get; set; }

			public WaitCallbackLookupParams(MTLookupSessionCollection mtLookupSessionCollection,
											MTLookupOptions mtLookupOptions)
			{
				MTLookupSessionCollection = mtLookupSessionCollection;
				MTLookupOptions = mtLookupOptions;
			}
		}

		/// <summary>
		/// Runs on a pool thread: queues each plugin session on its own work item, blocks until
		/// every session's wait handle is set, then ends the collection.
		/// </summary>
		private void backgroundLookupAll(object param)
		{
			// Checked again because the setting can change between queuing and running.
			if (EditboxOptions.Instance.DisabledHitTypesList.Contains(HitOrderEnumEx.MTPrecomputed))
			{
				// could disabled by user while running
				MTLookupSessionCollection cancelledSessions = ((WaitCallbackLookupParams)param).MTLookupSessionCollection;
				endLookup(cancelledSessions.LookupSessionId, cancelledSessions);
				return;
			}

			WaitCallbackLookupParams wccParams = (WaitCallbackLookupParams)param;
			MTLookupSessionCollection sessions = wccParams.MTLookupSessionCollection;
			MTLookupOptions lookupOptions = wccParams.MTLookupOptions;
			// The handler may have been removed by reset after queuing; the collection is still
			// ended so its slot is freed.
			IMTManagerWrapper currentHandler = parseCurrentHandler(lookupOptions.LanguagePair);
			if (currentHandler == null)
			{
				endLookup(lookupOptions.LookupSessionId, sessions);
				return;
			}

			try
			{
				// WaitAll returns only once every session's FinishedWaitHandle is signalled, so
				// each SyncLookupSingle run must set its handle.
				List<AutoResetEvent> selector = new List<AutoResetEvent>();
				foreach (MTLookupSession currentSession in sessions)
				{
					AutoResetEvent finishedEvent = new AutoResetEvent(false);
					currentSession.FinishedWaitHandle = finishedEvent;
					selector.Add(finishedEvent);
					ThreadPool.QueueUserWorkItem(currentHandler.SyncLookupSingle, currentSession);
				}

				WaitHandle.WaitAll(selector.ToArray());
				selector.ForEach(h => h.Dispose());
			}
			finally
			{
				// Finishes for this session already sent...
				endLookup(sessions.LookupSessionId, sessions);
			}
		}

		/// <summary>
		/// Called exactly once per tracked collection, from every exit of backgroundLookupAll, so
		/// the slot under the cap is always released.
		/// </summary>
		private void endLookup(int lookupSessionId, MTLookupSessionCollection sessions)
		{
			LookupEnded?.Invoke(lookupSessionId);
			// Only delist after LookupEnded; prevents other session to finish early.
			lock (asyncLookupLock)
			{
				asyncLookups.Remove(sessions);
			}
		}
		#endregion
	}
}
