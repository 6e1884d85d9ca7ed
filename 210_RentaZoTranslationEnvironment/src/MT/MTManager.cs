/*
 * Manages machine translation plugins through one lazily created shared instance. On construction
 * it gathers plugin directors from the module manager, syncs their enabled state with the user's
 * list of disabled plugins, and picks a preferred plugin. Engines are built per language pair on
 * demand and cached; a flag raised when plugin availability changes makes the next lookup dispose
 * and rebuild that cache. Lookups either run synchronously through the preferred batch engine, or
 * asynchronously by fanning out one pool work item per interactive engine and reporting through
 * MTHitReady and MTLookupEnded. A caller may also park a request, feed it TM hits, and let the
 * grid setting decide whether MT runs at all.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Async;
using RentaZo.Common.Framework.Modules;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.MT.Helpers;
using RentaZo.TranslationMemory.Common;

using UserSettings = RentaZo.Controls.Application.UserSettings;
using Segment = RentaZo.CoreStructures.Segment;

#endregion

namespace RentaZo.TranslationEnvironment.MT
{
    #region MTManager class

    public class MTManager : IDisposable
    {
        #region Members, Fields

        /// <summary>
        /// Caps how many async lookup collections may be registered at once.
        /// CreateAsyncLookupSessions returns null when AsyncLookups already holds this many, so a
        /// sixth request made while five are still running gets no lookup, and AsyncLookup reports
        /// it as ended straight away.
        /// </summary>
        private const int MaxNoAsyncLookup = 5; 

        /// <summary>
        /// This event is fired, when started async lookups.
        /// </summary>
        public event EventHandler MTLookupStarted;

        /// <summary>
        /// Events to signal some results from the worker thread.
        /// </summary>
        public event MTHitDelegate MTHitReady;
        /// <summary>
        /// Raised with the session ID when a request finishes: no suitable engines, no sessions
        /// created, a cache replay, a TM match good enough to skip MT, or after all background
        /// engine lookups return.
        /// </summary>
        public event MTLookupEndedDelegate MTLookupEnded;

        /// <summary>
        /// Raised with an MTException for engine failures during session creation, batch lookup or
        /// per-engine async lookup; non-MT exceptions are first wrapped in a localized
        /// unknown-error MTException.
        /// </summary>
        public event AsyncLookupHandlerBase.ProcessingErrorDelegate LookupError;

        private bool disposed = false;
        /// <summary>
        /// Read by TMLookupEnded and AsyncLookupWaitForTM to decide whether MT runs once TM results
        /// are known. ReloadSettings sets it from the user's lookup condition and leaves it
        /// unchanged if the condition matches none of the three levels.
        /// </summary>
        public MTGridRequired MTGridSetting;

        #region Used for "singleton" management

        /// <summary>
        /// Set by ReloadSettings from user settings. When empty or not matching any loaded
        /// director, it falls back to the first usable plugin, or the first plugin, or an empty
        /// string.
        /// </summary>
        public string PreferredPluginID { get; set; }

        #endregion
        #region IMachineTranslatable-derived members

        /// <summary>
        /// Clean up methods
        /// </summary>
        /// <param name="disposing"></param>
        private void dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls clean up the directors at most once.
            if (!disposed)
            {
                // Directors are cleaned up only on an explicit Dispose; from the finalizer the
                // flag is just set, because other managed objects may already have been finalized.
                if (disposing)
                {
                    if (directors != null)
                    {
                        foreach (MTPluginInfo mtPlugin in directors)
                        {
                            ((IModule)((object)mtPlugin.Director)).Cleanup();
                        }
                    }
                }
            }
            disposed = true;
        }

        ~MTManager()
        {           
            dispose(false);
        }

        public void Dispose()
        {
            dispose(true);
            // Once the directors are cleaned up, the finalizer has nothing left to do, so it is
            // suppressed.
            GC.SuppressFinalize(this);
        }

        #endregion


        /// <summary>
        /// Get the list of IPluginDirectors that could be loaded
        /// </summary>
        private ReadOnlyCollection<MTPluginInfo> directors;
        /// <summary>
        /// Fixed at construction. The read-only wrapper stops callers from adding or removing
        /// plugins, although each MTPluginInfo's Enabled flag can still change.
        /// </summary>
        public ReadOnlyCollection<MTPluginInfo> Directors
        {
            get
            {
                return directors;
            }
        }

        /// <summary>
        /// Returns if any MT plugin in the system supports batch lookup.
        /// </summary>
        public bool BatchSupported
        {
            get
            {
                if (directors == null)
                {
                    return false;
                }

                // Checks every director regardless of its Enabled, activation or configuration
                // state, and returns true at the first one that reports batch support.
                foreach (MTPluginInfo directorInfo in directors)
                {
                    if (directorInfo.Director.BatchSupported)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Checked only inside backgroundLookupAll when the work item actually runs, so it also
        /// suppresses async lookups queued before it was set. Lookup and CheckCache ignore it.
        /// </summary>
        public bool MTPluginsDisabledInProject { get; set; }

        /// <summary>
        /// Keyed by GenerateKey. A null value records that a pair was tried and had no usable
        /// engine, so getSuitableEngines does not call InitForLangPair again for it until Cleanup
        /// clears the list.
        /// </summary>
        private SortedList<string, MTEngineInfoCollection> ActiveEngines;
        /// <summary>
        /// Holds the collections that are queued or running. It is guarded by AsyncLookupLock
        /// because backgroundLookupAll removes entries from a pool thread while the caller's thread
        /// adds them.
        /// </summary>
        private List<MTLookupSessionCollection> AsyncLookups;
        private Object AsyncLookupLock = new Object();        // used for locking to synchronize background threads

        /// <summary>
        /// Highest session ID for which MTLookupStarted was raised by AsyncLookup. The event fires
        /// only when a larger ID arrives, so several calls for one session raise it once.
        /// AsyncLookupWaitForTM overwrites the value unconditionally.
        /// </summary>
        private int lastStartedLookupSession = -1;

        /// <summary>
        /// Holds the single request parked by AsyncLookupWaitForTM. TMHitReady stores the best TM
        /// match in it, and TMLookupEnded reads it to decide on MT. Because only one is kept, a
        /// newer request overwrites an older one, and TM events carrying the old session ID are
        /// ignored.
        /// </summary>
        private class WaitingLookupInfo
        {
            public int lookupSessionId { get; set; }
            public LanguagePair lp { get; set; }
            public Segment SrcSegment { get; set; }
            public Segment TMSrcSegment { get; set; }
            public Segment TMTrgSegment { get; set; }
            public int TMMatchRate { get; set; }
            public int GoodMatchRate { get; set; }
            public MTLookupResultCollection Cache { get; set; }
        }
        private WaitingLookupInfo WaitingLookup;

        #endregion

        #region Singleton implementation

        /// <summary>
        /// Only reachable through the lazy instance below, so the plugin scan and settings sync
        /// happen once per process.
        /// </summary>
        private MTManager()
        {
            this.ActiveEngines = new SortedList<String, MTEngineInfoCollection>();
            this.AsyncLookups = new List<MTLookupSessionCollection>();
            WaitingLookup = new WaitingLookupInfo();

            List<MTPluginInfo> directorInfos = new List<MTPluginInfo>();

            // Only modules that implement IPluginDirector are kept; any other module is skipped.
            IEnumerable<object> modules = ModuleManager.Instance.GetModules(null);

            foreach (object module in modules)
            {
                IPluginDirector mtModule = module as IPluginDirector;

                if (mtModule != null)
                {
                    directorInfos.Add(new MTPluginInfo(mtModule));
                }
            }

            directors = new ReadOnlyCollection<MTPluginInfo>(directorInfos);

            foreach(MTPluginInfo mtInfo in directors)
            {
                if (mtInfo.Director != null)
                {
                    // The MT environment is assigned only when the disabled list exists. Plugins
                    // named in that list are switched off both in their MTPluginInfo and on the
                    // module itself.
                    if (UserSettings.LookupSettings.Instance.MTDisabledPlugins != null)
                    {
                        mtInfo.Director.Environment = new Managers.Local.MTEnvironment(UserSettings.UserApplicationData.Instance.CurrentUILanguage);

                        if (UserSettings.LookupSettings.Instance.MTDisabledPlugins.Contains(mtInfo.Director.PluginID))
                        {
                            mtInfo.Enabled = false;
                            ((IModuleEx) ((object) mtInfo.Director)).PluginEnabled = false;
                        }
                    }

                    // Syncs the other way: a module that reports itself disabled is marked
                    // disabled here and its ID is added to the persisted list. The list is created
                    // if missing, and the settings are saved only when a new ID is actually added.
                    if (!((IModuleEx)((object)mtInfo.Director)).PluginEnabled)
                    {
                        mtInfo.Enabled = false;

                        if (UserSettings.LookupSettings.Instance.MTDisabledPlugins == null)
                        {
                            UserSettings.LookupSettings.Instance.MTDisabledPlugins = new List<string>();
                        }
                        if (!UserSettings.LookupSettings.Instance.MTDisabledPlugins.Contains(mtInfo.Director.PluginID))
                        {
                            UserSettings.LookupSettings.Instance.MTDisabledPlugins.Add(mtInfo.Director.PluginID);

                            UserSettings.LookupSettings.Instance.Save();
                        }
                    }
                }
            }

            // Must follow the loop, because ReloadSettings reads the directors' Enabled flags to
            // choose a fallback preferred plugin.
            ReloadSettings();
        }

        /// <summary>
        /// ExecutionAndPublication runs the constructor once even when several threads read
        /// Instance at the same moment.
        /// </summary>
        private static readonly LazyEx<MTManager> _lazyInstance = new LazyEx<MTManager>
            (() => new MTManager(), LazyThreadSafetyMode.ExecutionAndPublication);

        public static MTManager Instance { get { return _lazyInstance.Value; } }
        public static Task EnsureCreatedAsync()
        {
            return _lazyInstance.EnsureCreatedSafeAsync();
        }

        #endregion

        #region Helper methods

        public void Test()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Directors: ");

            foreach (MTPluginInfo mtPluginInfo in directors)
            {
                sb.Append(" FriendlyName: ");
                sb.Append(mtPluginInfo.Director.FriendlyName);
            }
        }

        /// <summary>
        /// This should be called whenever the plugin enabled state changes. It just
        /// sets a flag, so further lookups can end up with re-initializing the collection.
        /// </summary>
        /// <param name="pluginInfo"></param>
        public void PluginEnableStateChanged(MTPluginInfo pluginInfo)
        {
            // We should rebuild the current engine collections some time
            pluginAvailabilityChanged = true;
        }

        /// <summary>
        /// Creates engines for one pair, using only plugins that are enabled, activated and
        /// configured. If a plugin rejects the exact codes, it tries the major source language with
        /// the exact target, then both major languages. The first accepted combination goes to
        /// CreateEngine; if none is accepted, the plugin is skipped. Because ActiveEngines.Add
        /// throws on an existing key, this must only be called for pairs that are not cached yet,
        /// as getSuitableEngines ensures.
        /// </summary>
        public bool InitForLangPair(LanguagePair lp)
        {
            List<MTEngineInfo> theActiveEngines = new List<MTEngineInfo>();

            foreach (MTPluginInfo mtPluginInfo in directors)
            {
                if (mtPluginInfo.Enabled && ((IModule)((object)mtPluginInfo.Director)).IsActivated && 
                    ((IModuleEx)((object)mtPluginInfo.Director)).PluginConfigured)
                {
                    IPluginDirector mtPlugin = mtPluginInfo.Director;

                    try
                    {
                        string sourceLang = lp.Source.LangCode;
                        string targetLang = lp.Target.LangCode;

                        // see if we know or can guess the language pair support
                        if (!mtPlugin.IsLanguagePairSupported(sourceLang, targetLang))
                        {
                            if (mtPlugin.IsLanguagePairSupported(lp.Source.MajorLang, targetLang))
                            {
                                sourceLang = lp.Source.MajorLang;
                            }
                            else if (mtPlugin.IsLanguagePairSupported(lp.Source.MajorLang, lp.Target.MajorLang))
                            {
                                sourceLang = lp.Source.MajorLang;
                                targetLang = lp.Target.MajorLang;
                            }
                            else
                            {
                                continue;
                            }
                        }

                        MTEngineInfo mtEngine = new MTEngineInfo(mtPluginInfo);
                        mtEngine.Engine = mtPlugin.CreateEngine(sourceLang, targetLang);
                        mtEngine.PluginName = mtPlugin.FriendlyName;
                        mtEngine.PluginID = mtPlugin.PluginID;

                        theActiveEngines.Add(mtEngine);
                    }
                    catch (Exception ex)
                    {
                        // A failing plugin is reported silently and skipped, and the remaining
                        // plugins are still tried.
                        MTException exx = new MTException(
                                    RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError"),
                                    RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError", RentaZoResourceManager.EnglishCulture),
                                    ex);

                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(exx, false);
                    }
                }
            }

            string lpKey = GenerateKey(lp);

            // The key is recorded even with no engines (as null), so a later lookup for the same
            // pair does not rebuild the list.
            if (theActiveEngines.Count > 0)
            {
                ActiveEngines.Add(lpKey, new MTEngineInfoCollection(theActiveEngines));
                return true;
            }
            else
            {
                ActiveEngines.Add(lpKey, null);
                return false;
            }
        }

        public void Cleanup()
        {
            Cancel();

            // Disposes every cached engine across all pairs and then empties the cache, so
            // getSuitableEngines recreates engines on its next call.
            foreach (KeyValuePair<string, MTEngineInfoCollection> sortedItem in ActiveEngines)
            {
                if (sortedItem.Value != null)
                {
                    foreach (MTEngineInfo info in sortedItem.Value)
                    {
                        info.Engine.Dispose();
                    }
                }
            }

            ActiveEngines.Clear();
        }


        /// <summary>
        /// Can create engines as a side effect, because getSuitableEngines initializes uncached
        /// pairs.
        /// </summary>
        public bool IsLangPairSupported(LanguagePair lp, bool batchLookup)
        {
            return getSuitableEngines(lp, batchLookup) != null;
        }

        public string GetPreferredPluginName(LanguagePair lp)
        {
            // Uses the batch-filtered engines, matching the engine that Lookup would pick.
            MTEngineInfoCollection engines = getSuitableEngines(lp, true);

            if (engines == null)
                return null;

            MTEngineInfo engine = engines.PreferredPlugin;

            if (engine == null)
                return null;

            return engine.PluginName;
        }

        /// <summary>
        /// Set by PluginEnableStateChanged or the property, and consumed and reset by
        /// getSuitableEngines.
        /// </summary>
        private bool pluginAvailabilityChanged;
        public bool PluginAvailabilityChanged
        {
            get
            {
                return pluginAvailabilityChanged;
            }
            set
            {
                pluginAvailabilityChanged = value;
            }
        }

        /// <summary>
        /// Returns the cached or newly built engines for the pair, filtered for batch or
        /// interactive use. For example, a first call for a new pair finds no key, runs
        /// InitForLangPair, reads back what it stored, then filters it. Later calls for that pair
        /// skip straight to the filter.
        /// </summary>
        private MTEngineInfoCollection getSuitableEngines(LanguagePair lp, bool batchLookup)
        {
            string lpKey = GenerateKey(lp);

            MTEngineInfoCollection engines = null;

            // A pending availability change disposes the engines of every cached pair, not only
            // this one. Resetting the flag makes this happen once per change.
            if (pluginAvailabilityChanged)
            {
                Cleanup();
                pluginAvailabilityChanged = false;
            }

            // ContainsKey is true even for a stored null, which is how pairs without engines avoid
            // re-initialization.
            if (ActiveEngines.ContainsKey(lpKey))
            {
                engines = ActiveEngines[lpKey];
            }
            else
            {
                if (InitForLangPair(lp))
                {
                    engines = ActiveEngines[lpKey];
                }
            }

            if (engines != null)
            {
                if (batchLookup)
                {
                    engines = engines.FilterBatch();
                }
            }

            if (engines != null && !batchLookup)
            {
                engines = engines.FilterInteractive();
            }

            return engines;
        }

        /// <summary>
        /// Replays cached MT results instead of querying engines. It returns true only when the
        /// cache belongs to this exact source, MT is not a disabled hit type, suitable interactive
        /// engines exist, and the cache has an entry from each engine's plugin. For example, with
        /// engines A and B, cached IDs {A} give false, while {A, B, C} give true and only the A and
        /// B results are replayed. A false result means the caller has to run a real lookup.
        /// </summary>
        public bool CheckCache(
            LanguagePair lp,
            Segment Source,
            MTLookupResultCollection MTCache,
            int lookupSessionId)
        {
            if (MTCache == null)
            {
                return false;
            }

            // object.Equals tolerates null on either side; the actual comparison is decided by
            // Segment's Equals.
            if (!object.Equals(MTCache.Source, Source))
            {
                return false;
            }

            // This is the way we're disabling MT 
            if (UserSettings.EditboxOptions.Instance.DisabledHitTypesList.Contains(HitOrderEnumEx.MT))
            {
                return false;
            }

            MTEngineInfoCollection engines = getSuitableEngines(lp, false);

            if (engines == null)
            {
                return false;
            }

            if (engines.Any(engineInfo => !MTCache.PluginIDs.Contains(engineInfo.PluginID)))
            {
                return false;
            }

            List<MTLookupResult> results = MTCache.ToList();

            if (MTHitReady != null)
            {
                foreach (MTLookupResult mtLookupResult in results)
                {
                    // SingleOrDefault throws if two suitable engines share a plugin ID, so plugin
                    // IDs must be unique among them. Results from plugins that are no longer
                    // suitable are dropped.
                    MTEngineInfo einfo = engines.SingleOrDefault(ei => ei.PluginID == mtLookupResult.PluginID);

                    if (einfo != null)
                    {
                        TranslationResult tmTransResult = new TranslationResult();
                        // Cached hits are reported with zero confidence, and only the translated
                        // target is converted back from the cache.
                        tmTransResult.Confidence = 0d;
                        tmTransResult.Translation = global::RentaZo.TranslationEnvironment.Common.AddinAdapters.SegmentConverter.Convert(mtLookupResult.Target);

                        MachineTranslatableHit mtHit = new MachineTranslatableHit(Source);
                        mtHit.PluginID = mtLookupResult.PluginID;
                        mtHit.PluginName = einfo.PluginName;
                        mtHit.TransResult = tmTransResult;

                        MTHitReady(mtHit, lookupSessionId);
                    }
                }
            }

            // The end event is raised even when nobody handles hits, so listeners waiting for
            // completion are always released on a cache hit.
            if (MTLookupEnded != null)
            {
                MTLookupEnded(lookupSessionId);
            }

            return true;
        }

        /// <summary>
        /// Searches only engines already cached for some pair, returning the icon of the first
        /// engine with that plugin ID. It returns null when no pair has created that plugin's
        /// engine yet.
        /// </summary>
        public Image GetProviderLogo(string pluginId)
        {
            foreach (KeyValuePair<string, MTEngineInfoCollection> sortedItem in ActiveEngines)
            {
                if (sortedItem.Value == null)
                {
                    continue;
                }

                foreach (MTEngineInfo einfo in sortedItem.Value)
                {
                    if (einfo.PluginID == pluginId)
                    {
                        return einfo.Engine.SmallIcon;
                    }
                }
            }

            return null;
        }
        #endregion

        #region IMachineTranslatable-derived methods

        /// <summary>
        /// Do an MT lookup for one or more segments
        /// </summary>
        /// <param name="lp"></param>
        /// <param name="segm"></param>
        /// <returns></returns>
        public MachineTranslatableHit[] Lookup(LanguagePair lp, Segment[] segm, Segment[] tmSource, Segment[] tmTarget)
        {
            // Synchronous batch lookup through the preferred batch engine only, using a single
            // session. It returns an array parallel to the returned results, with null entries
            // where a result is missing or carries an error. Exceptions thrown by the session are
            // reported and then rethrown to the caller, while errors carried inside individual
            // results are only reported.
            MTEngineInfoCollection engines = getSuitableEngines(lp, true);
            MTEngineInfo engine = null;

            TranslationResult[] results = null;

            if (engines != null)
            {
                engine = engines.PreferredPlugin;
            }

            // It is not expected to be called with an engine that is null
            if (engine == null)
            {
                return null;
            }

            // The using block disposes the session even when the lookup exception is rethrown.
            using (ISession mtSession = engine.Engine.CreateSession())
            {
                try
                {
                    results = mtSession.Lookup(segm, tmSource, tmTarget, null);
                }
                catch (MTException mtex)
                {
                    if (LookupError != null)
                    {
                        LookupError(mtex);
                    }

                    // We are not uselessly showing any error messages.
                    Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(mtex, false);
                    throw mtex;
                }
                catch (Exception eq)
                {
                    MTException ex = new MTException(RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError"),
                                                     RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError", RentaZoResourceManager.EnglishCulture),
                                                     eq);

                    // Listeners get the wrapped MTException, while the exception handler receives
                    // the original exception.
                    if (LookupError != null)
                    {
                        LookupError(ex);
                    }

                    // We are not uselessly showing any error messages.
                    Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(eq, false);
                    throw eq;
                }
            }

            if (results == null)
            {
                return null;
            }

            foreach (TranslationResult tr in results)
            {
                // An error on one segment does not abort the batch. MTExceptions are passed on as
                // they are, and anything else is wrapped first.
                if (tr != null && tr.Exception != null)
                {
                    if (tr.Exception is MTException)
                    {
                        if (LookupError != null)
                        {
                            LookupError((MTException) tr.Exception);
                        }

                        // We are not uselessly showing any error messages.
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(tr.Exception, false);
                    }
                    else
                    {
                        MTException ex = new MTException(RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError"),
                                                     RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError", RentaZoResourceManager.EnglishCulture),
                                                     tr.Exception);

                        if (LookupError != null)
                        {
                            LookupError(ex);
                        }

                        // We are not uselessly showing any error messages.
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, false);
                    }
                }
            }

            // Hits are matched to segments by index, so segm must have at least as many entries as
            // results.
            MachineTranslatableHit[] hits = new MachineTranslatableHit[results.Length];

            for (int i = 0; i < results.Length; i++)
            {
                if (results[i] == null || results[i].Exception != null)
                {
                    hits[i] = null;
                }
                else
                {
                    hits[i] = new MachineTranslatableHit(segm[i]);
                    hits[i].TransResult = results[i];
                    hits[i].PluginName = engine.PluginName;
                    hits[i].PluginID = engine.PluginID;
                }
            }

            return hits;
        }

        #endregion

        #region Async lookup methods

        /// <summary>
        /// Acts only for the session currently parked in WaitingLookup. It keeps the hit with the
        /// highest MatchRate, and ties keep the earlier one: rates 85, 100, 100 select the second
        /// hit. Each call overwrites the stored TM data with its own best hit, even when that rate
        /// is lower than an earlier call's.
        /// </summary>
        public void TMHitReady(Segment text, TMHit[] tmhits, LookupSourceInfo[] sourceInfos, int lookupSessionId)
        {
            if (tmhits != null && tmhits.Length > 0)
            {
                TMHit bestTM = tmhits[0];

                //ensure it does not refer to old lookups
                if (WaitingLookup.lookupSessionId != lookupSessionId)
                {
                    return;
                }

                // We try to find the TM hit with the highest matchrate
                foreach (TMHit ths in tmhits)
                {
                    if (ths.MatchRate > bestTM.MatchRate)
                    {
                        bestTM = ths;
                    }
                }

                WaitingLookup.TMSrcSegment = bestTM.GetEntry().SourceSegment;
                WaitingLookup.TMTrgSegment = bestTM.GetEntry().TargetSegment;
                WaitingLookup.TMMatchRate = bestTM.MatchRate;
            }
        }

        /// <summary>
        /// Decides whether the parked request needs MT. Since &amp;&amp; binds tighter than ||,
        /// each setting forms its own clause. With NoGoodTMMatch and a GoodMatchRate of 75, a best
        /// TM of 70 (or no TM hit) starts MT while 80 ends the session. NoExactTMMatch starts MT
        /// for anything below 100, Always always starts it, and every other case just raises
        /// MTLookupEnded.
        /// </summary>
        public void TMLookupEnded(int lookupSessionId)
        {
            //ensure it does not refer to old lookups
            if (WaitingLookup.lookupSessionId != lookupSessionId)
            {
                return;
            }

            if (MTGridSetting == MTGridRequired.NoGoodTMMatch &&
                    (WaitingLookup.TMSrcSegment == null || WaitingLookup.TMMatchRate < WaitingLookup.GoodMatchRate) ||
                 MTGridSetting == MTGridRequired.NoExactTMMatch &&
                    (WaitingLookup.TMSrcSegment == null || WaitingLookup.TMMatchRate < 100) ||
                 MTGridSetting == MTGridRequired.Always)
            {
                // The cache is tried first. On a miss, the best TM source and target are passed
                // along (null when no TM hit arrived), so engines can use them.
                if (!CheckCache(WaitingLookup.lp, WaitingLookup.SrcSegment, WaitingLookup.Cache, lookupSessionId))
                {
                    AsyncLookup(WaitingLookup.lp, WaitingLookup.SrcSegment, WaitingLookup.TMSrcSegment, WaitingLookup.TMTrgSegment, lookupSessionId);
                }
            }
            else
            {
                if (MTLookupEnded != null)
                {
                    MTLookupEnded(lookupSessionId);
                }
            }
        }


        /// <summary>
        /// This is a special version of AsyncLookup that sometimes waits for TM results.
        /// This is for the "[Lookup (back) to this engine]" kind of commands, that may or
        /// may not trigger MT lookup. We only do MT lookup when we really don't have TM hits.
        /// </summary>
        /// <param name="lp"></param>
        /// <param name="segm"></param>
        /// <param name="LookupSessionId"></param>
        /// <param name="goodMatchRate"></param>
        public bool AsyncLookupWaitForTM(LanguagePair lp, Segment segm, int LookupSessionId, int goodMatchRate, MTLookupResultCollection cache)
        {
            // Raises MTLookupStarted and records the session unconditionally, unlike AsyncLookup,
            // which checks whether the ID is newer.
            if (MTLookupStarted != null)
            {
                MTLookupStarted(this, null);
            }

            lastStartedLookupSession = LookupSessionId;

            MTEngineInfoCollection engines = getSuitableEngines(lp, false);

            // Returns false only when no interactive engine serves the pair; every other path
            // returns true, including the one that just waits for TM.
            if (engines == null)
            {
                if (MTLookupEnded != null)
                {
                    MTLookupEnded(LookupSessionId);
                }

                return false;
            }

            // if we don't care about TM lookup results, then we just start async MT immediately
            if (MTGridSetting == MTGridRequired.Always)
            {
                // Under Always, MT starts at once unless some engine supports fuzzy correction. In
                // that case the request still waits for TM results, so the best TM pair can be
                // handed to the engines.
                if (!engines.Any(engineInfo => engineInfo.Engine.SupportsFuzzyCorrection))
                {
                    if (!CheckCache(lp, segm, cache, LookupSessionId))
                    {
                        AsyncLookup(lp, segm, null, null, LookupSessionId);
                    }

                    return true;
                }
            }

            // Overwrites any previously parked request. The TM fields are reset so that values
            // left from an earlier session cannot influence this one.
            WaitingLookup.lp = lp;
            WaitingLookup.SrcSegment = segm;
            WaitingLookup.lookupSessionId = LookupSessionId;
            WaitingLookup.TMSrcSegment = null;
            WaitingLookup.TMTrgSegment = null;
            WaitingLookup.TMMatchRate = 0;
            WaitingLookup.GoodMatchRate = goodMatchRate;
            WaitingLookup.Cache = cache;

            // Otherwise, we are just waiting for the TM hit ready events and either:
            // - stop processing if we found a good match
            // - start async MT if it is not
            // This is evaluated at the TMLookupEnded event function

            return true;
        }

        /// <summary>
        /// Raises the start event for a newer session, then tries the cache, and otherwise
        /// delegates to the overload below. By then lastStartedLookupSession already equals the ID,
        /// so that overload does not raise the start event a second time.
        /// </summary>
        public bool AsyncLookup(
            LanguagePair lp, 
            Segment segm, 
            Segment tmSource, 
            Segment tmTarget, 
            int LookupSessionId,
            MTLookupResultCollection Cache)
        {
            if (lastStartedLookupSession < LookupSessionId)
            {
                if (MTLookupStarted != null)
                {
                    MTLookupStarted(this, null);
                }

                lastStartedLookupSession = LookupSessionId;
            }

            if (CheckCache(lp, segm, Cache, LookupSessionId))
            {
                return true;
            }

            return AsyncLookup(lp, segm, tmSource, tmTarget, LookupSessionId);
        }

        /// <summary>
        /// Starts a background lookup on every interactive engine for the pair. It returns false,
        /// after raising MTLookupEnded, when there are no engines or no sessions could be created,
        /// including when the MaxNoAsyncLookup limit is reached. On success it returns true as soon
        /// as the work item is queued, before any result exists.
        /// </summary>
        public bool AsyncLookup(LanguagePair lp, Segment segm, Segment tmSource, Segment tmTarget,
            int LookupSessionId)
        {
            Cancel();

            if (lastStartedLookupSession < LookupSessionId)
            {
                if (MTLookupStarted != null)
                {
                    MTLookupStarted(this, null);
                }

                lastStartedLookupSession = LookupSessionId;
            }

            MTEngineInfoCollection engines = getSuitableEngines(lp, false);

            if (engines == null)
            {
                if (MTLookupEnded != null)
                {
                    MTLookupEnded(LookupSessionId);
                }

                return false;
            }

            var asyncLookup = CreateAsyncLookupSessions(engines);

            if (asyncLookup == null)
            {
                if (MTLookupEnded != null)
                {
                    MTLookupEnded(LookupSessionId);
                }

                return false;
            }

            asyncLookup.SrcSegment = segm;

            // TM segments are assigned only when supplied, otherwise the collection keeps its own
            // values.
            if (tmSource != null)
            {
                asyncLookup.TMSrcSegment = tmSource;
            }

            if (tmTarget != null)
            {
                asyncLookup.TMTrgSegment = tmTarget;
            }

            asyncLookup.LookupSessionId = LookupSessionId;

            // Results arrive later on pool threads, so MTHitReady and MTLookupEnded handlers run
            // off the caller's thread.
            ThreadPool.QueueUserWorkItem(backgroundLookupAll, asyncLookup);

            return true;
        }

        private void backgroundLookupAll(object parameter)
        {
            MTLookupSessionCollection lookupSessions = (MTLookupSessionCollection)parameter;
            try
            {
                // These checks happen when the work item runs, not when it was queued. The early
                // returns still pass through the finally block, so listeners get MTLookupEnded and
                // the slot is freed.
                if (UserSettings.EditboxOptions.Instance.DisabledHitTypesList.Contains(HitOrderEnumEx.MT))
                {
                    return;
                }

                if (MTPluginsDisabledInProject)
                {
                    return;
                }

                lookupSessions.FillSearchParameters();

                lookupSessions.Thread = Thread.CurrentThread;

                // We wait here for all the lookups to end
                List<AutoResetEvent> waitHandles = new List<AutoResetEvent>();

                // Each engine gets its own work item and AutoResetEvent. WaitHandle.WaitAll
                // accepts at most 64 handles, which bounds how many engines one collection can
                // wait on.
                foreach (MTLookupSession lookupSession in lookupSessions)
                {
                    AutoResetEvent waitHandle = new AutoResetEvent(false);
                    lookupSession.FinishedWaitHandle = waitHandle;

                    waitHandles.Add(waitHandle);

                    ThreadPool.QueueUserWorkItem(backgroundLookupOne, lookupSession);
                }

                // Blocks this pool thread until every per-engine work item has signaled its handle
                // in its finally block.
                WaitHandle.WaitAll(waitHandles.ToArray());
            }
            finally
            {
                // The finally block guarantees the end event and the removal from AsyncLookups,
                // which frees a slot under the MaxNoAsyncLookup cap.
                if (MTLookupEnded != null)
                {
                    MTLookupEnded(lookupSessions.LookupSessionId);
                }

                // Takes the same lock that CreateAsyncLookupSessions holds while counting and
                // adding collections.
                lock (AsyncLookupLock)
                {
                    AsyncLookups.Remove(lookupSessions);
                }
            }
        }

        /// <summary>
        /// Background thread function for async lookups
        /// </summary>
        /// <param name="parameter">The MTLookupSession instance</param>
        private void backgroundLookupOne(object parameter)
        {
            // Runs one engine's lookup on a pool thread. Errors returned inside the result are
            // rethrown, so they go through the same reporting as thrown ones. An interrupted
            // thread returns quietly without reporting. A successful translation is trimmed and
            // sent through MTHitReady with the session's ID.
            MTLookupSession mtLookupSession = (MTLookupSession)parameter;

            try
            {
                mtLookupSession.Thread = Thread.CurrentThread;

                ISession session = mtLookupSession.Session;
                TranslationResult result = null;

                try
                {
                    result = session.Lookup(mtLookupSession.SrcSegment, mtLookupSession.TMSrcSegment, mtLookupSession.TMTrgSegment, null);

                    if (result.Exception != null)
                    {
                        throw result.Exception;
                    }

                    result.Translation = result.Translation.Trim();
                }
                catch (ThreadInterruptedException)
                {
                    return;
                }
                catch (MTException mtex)
                {
                    if (LookupError != null)
                    {
                        LookupError(mtex);
                    }

                    // We are not uselessly showing any error messages.
                    Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(mtex, false);
                    return;
                }
                catch (Exception eq)
                {
                    MTException ex = new MTException(RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError"),
                                                     RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError", RentaZoResourceManager.EnglishCulture),
                                                     eq);

                    if (LookupError != null)
                    {
                        LookupError(ex);
                    }

                    // We are not uselessly showing any error messages.
                    Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, false);
                    return;
                }

                if (result == null)
                {
                    return;
                }

                MachineTranslatableHit hit = new MachineTranslatableHit(mtLookupSession.SrcSegment);

                hit.TransResult = result;
                hit.PluginName = mtLookupSession.PluginName;
                hit.PluginID = mtLookupSession.PluginID;

                if (MTHitReady != null)
                {
                    MTHitReady(hit, mtLookupSession.LookupSessionId);
                }
            }
            finally
            {
                // Signaling in finally keeps backgroundLookupAll from waiting forever on a failed
                // or interrupted lookup. Each session is disposed after its single use.
                mtLookupSession.FinishedWaitHandle.Set();
                mtLookupSession.Session.Dispose();
            }
        }

        public void Cancel()
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Under the lock, it checks the cap and creates one session per engine. Engines whose
        /// session creation throws are reported and skipped, and a null session is skipped
        /// silently. If no session is created, null is returned and nothing is registered;
        /// otherwise the collection counts toward the cap until backgroundLookupAll removes it.
        /// </summary>
        private MTLookupSessionCollection CreateAsyncLookupSessions(IEnumerable<MTEngineInfo> engines)
        {
            var result = new MTLookupSessionCollection();
            MTLookupSession session = null;

            lock (AsyncLookupLock)
            {
                // At most MaxNoAsyncLookup collections run at once.
                if (AsyncLookups.Count >= MaxNoAsyncLookup)
                {
                    return null;
                }

                foreach (MTEngineInfo engineInfo in engines)
                {
                    try
                    {
                        ISession newsess = engineInfo.Engine.CreateSession();

                        if (newsess != null)
                        {
                            session = new MTLookupSession(newsess);
                            session.PluginName = engineInfo.PluginName;
                            session.PluginID = engineInfo.PluginID;
                            result.LookupSessions.Add(session);
                        }
                    }
                    catch (MTException mtex)
                    {
                        if (LookupError != null)
                        {
                            LookupError(mtex);
                        }

                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(new MTException(RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError"),
                                                         RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError", RentaZoResourceManager.EnglishCulture),
                                                         mtex), false);
                    }
                    catch (Exception eq)
                    {
                        MTException ex = new MTException(RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError"),
                                                         RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError", RentaZoResourceManager.EnglishCulture),
                                                         eq);

                        if (LookupError != null)
                        {
                            LookupError(ex);
                        }

                        // We are not uselessly showing any error messages.
                        Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, false);
                    }
                }

                if (result.LookupSessions.Count == 0)
                {
                    return null;
                }

                AsyncLookups.Add(result);
            }

            return result;
        }

        /// <summary>
        /// The codes are joined without a separator: a source "en" and target "de" give the key
        /// "ende".
        /// </summary>
        private string GenerateKey(LanguagePair lp)
        {
            string retVal = lp.Source.LangCode + lp.Target.LangCode;

            return retVal;
        }

        #endregion

        /// <summary>
        /// Conditions under which MT runs after TM: no TM hit at or above the good match rate, no
        /// 100 percent TM hit, or always.
        /// </summary>
        public enum MTGridRequired
        {
            NoGoodTMMatch,
            NoExactTMMatch,
            Always
        }

        #region Public Delegates
        /// <summary>
        /// Both delegates carry the session ID, so subscribers can tell results apart and ignore
        /// those from older sessions.
        /// </summary>
        public delegate void MTHitDelegate(MachineTranslatableHit mth, int LookupSessionId);
        public delegate void MTLookupEndedDelegate(int lookupSessionId);

        #endregion

        /// <summary>
        /// Maps the stored lookup condition onto MTGridSetting and then resolves the preferred
        /// plugin. The stored ID is kept whenever it names any loaded director, even a disabled
        /// one. Otherwise the first enabled, activated and configured plugin is chosen, then the
        /// first director, then an empty string, and that choice is saved back to the settings.
        /// </summary>
        public void ReloadSettings()
        {
            if (UserSettings.LookupSettings.Instance.MTLookupCondition == UserSettings.LookupSettings.MTLookupLevels.OnlyIfNoGoodMatch)
            {
                MTGridSetting = MTGridRequired.NoGoodTMMatch;
            }
            else if (UserSettings.LookupSettings.Instance.MTLookupCondition == UserSettings.LookupSettings.MTLookupLevels.OnlyIfNoExactMatch)
            {
                MTGridSetting = MTGridRequired.NoExactTMMatch;
            }
            else if (UserSettings.LookupSettings.Instance.MTLookupCondition == UserSettings.LookupSettings.MTLookupLevels.Always)
            {
                MTGridSetting = MTGridRequired.Always;
            }

            PreferredPluginID = UserSettings.LookupSettings.Instance.MTPreferredPlugin;

            // The replacement and the save happen only when the stored ID is empty or unknown, so
            // a valid user choice is never overwritten here.
            if (string.IsNullOrEmpty(this.PreferredPluginID) || !directors.Any(dir => dir.Director.PluginID == this.PreferredPluginID))
            {
                IEnumerable<MTPluginInfo> enabledPlugins = directors.Where(
                    pluginInfo => pluginInfo.Enabled && ((object)pluginInfo.Director as IModule).IsActivated &&
                                  ((IModuleEx) ((object) pluginInfo.Director)).PluginConfigured);

                MTPluginInfo preferred = enabledPlugins.FirstOrDefault();

                if (preferred == null && directors.Count > 0)
                {
                    preferred = directors.First();
                }

                PreferredPluginID = (preferred != null) ? preferred.Director.PluginID : "";

                UserSettings.LookupSettings.Instance.MTPreferredPlugin = PreferredPluginID;
                UserSettings.LookupSettings.Instance.Save();
            }
        }
    }

    #endregion
}
