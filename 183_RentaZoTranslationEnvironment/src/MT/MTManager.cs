/*
 * Singleton that loads MT plugin directors from the module manager, caches one engine per source
 * and target language pair, and runs machine-translation lookups either synchronously or on
 * thread-pool workers, reporting results through events. A lookup can be deferred:
 * AsyncLookupWaitForTM stores the request, TMHitReady records the best TM hit for the same session
 * id, and TMLookupEnded then uses MTGridSetting to decide whether to query MT or only raise
 * MTLookupEnded. GetSuitableEngine creates engines lazily, and a null cache entry marks a pair
 * that no plugin supports. Init must run before any lookup, because directors stays null until
 * then. At most five background sessions run at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;

using RentaZo.Common;
using RentaZo.Framework;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common;
using System.Drawing;
using RentaZo.Common.Application;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment.MT.Helpers;
using RentaZo.CoreStructures; // SegmentExtensions.TextWithTags (071) // ISession.Lookup over 071's segments (the older TranslateCorrectSegment)
using Segment = RentaZo.CoreStructures.Segment; // as the built MTManager: the TM hits, MT sessions and hits take 071's segment
using AddinSegmentConverter = RentaZo.TranslationEnvironment.Common.AddinAdapters.SegmentConverter;
using ActiveObjectBase = RentaZo.TranslationEnvironment.AsyncLookupHandlerBase; // the lookup handlers' base, holding ProcessingErrorDelegate (as the built MTManager names it)
 
namespace RentaZo.TranslationEnvironment.MT.Legacy.Older // MT.Legacy's MTEnvironment (the older one, which this manager creates) binds MTManager to the built MT.MTManager
{
    public class MTManager: IDisposable
    {
        /// <summary>
        /// State of the single deferred lookup. Only one instance exists, so a new
        /// AsyncLookupWaitForTM call overwrites any request still pending.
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
        }

        /// <summary>
        /// Conditions under which MT is queried after the TM lookup; ReloadSettings sets the choice
        /// from user settings.
        /// </summary>
        public enum MTGridRequired
        {
            NoGoodTMMatch,
            NoExactTMMatch,
            Always
        }

        /// <summary>
        /// Cap checked in CreateAsyncLookupSession. A sixth request while five sessions are running
        /// gets no session, and its lookup ends at once.
        /// </summary>
        private const Int32 MaxNoAsyncLookup = 5;
        /// <summary>
        /// Created eagerly at type initialization; the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static MTManager theInstance = new MTManager();
        public MTGridRequired MTGridSetting;

        public event EventHandler MTLookupStarted;

        public delegate void MTHitDelegate(MachineTranslatableHit mth, int LookupSessionId);
        public event MTHitDelegate MTHitReady;

        public delegate void MTLookupEndedDelegate(int lookupSessionId);
        public event MTLookupEndedDelegate MTLookupEnded;

        /// <summary>
        /// Raised for engine and session failures, including from thread-pool workers in
        /// backgroundLookup.
        /// </summary>
        public event ActiveObjectBase.ProcessingErrorDelegate LookupError;

        private bool disposed = false;
        readonly object AsyncLookupLock = new object();

        /// <summary>
        /// Null until Init runs; members that iterate it without a null check throw before then.
        /// </summary>
        private ReadOnlyCollection<MTPluginInfo> directors;
        /// <summary>
        /// Keyed by GenerateKey. A null value records that no enabled plugin could serve the pair,
        /// so plugins are not asked again until PluginEnableStateChanged or Cleanup removes the
        /// entry.
        /// </summary>
        private SortedList<string, MTInfo> ActiveEngines;
        /// <summary>
        /// Sessions currently running in the background. AsyncLookupLock guards the list because
        /// workers remove themselves from thread-pool threads.
        /// </summary>
        private List<MTLookupSession> AsyncLookups;
        /// <summary>
        /// Highest session id for which MTLookupStarted has been raised, so the AsyncLookup
        /// overloads raise it only when a newer id arrives.
        /// </summary>
        private int lastStartedLookupSession = -1;
        private WaitingLookupInfo WaitingLookup;

        private MTManager()
        {
            ActiveEngines = new SortedList<string, MTInfo>();
            AsyncLookups = new List<MTLookupSession>();
            WaitingLookup = new WaitingLookupInfo();
        }

        public static MTManager Instance
        {
            get
            {
                return theInstance;
            }
        }

        /// <summary>
        /// Runs dispose(false), which only marks the instance disposed and does not touch the
        /// directors.
        /// </summary>
        ~MTManager()
        {
            dispose(false);
        }

        public void Dispose()
        {
            dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Director modules are cleaned up only on an explicit Dispose. The flag is set on both
        /// paths, so later calls do nothing.
        /// </summary>
        private void dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (directors != null)
                    {
                        foreach (MTPluginInfo director in directors)
                        {
                            ((IModule)director.Director).Cleanup();
                        }
                    }
                }
            }

            disposed = true;
        }

        /// <summary>
        /// Wraps each loaded module that implements IPluginDirector, gives each director an
        /// environment carrying the current UI language, and disables the ones listed in the user's
        /// disabled-plugins set. It then reads the lookup condition into MTGridSetting.
        /// </summary>
        public void Init()
        {
            List<MTPluginInfo> directorsList = new List<MTPluginInfo>();
            IEnumerable<object> modules = ModuleManager.Instance.GetModules((string)null);

            foreach (object module in modules)
            {
                IPluginDirector director = module as IPluginDirector;
                if (director != null)
                {
                    directorsList.Add(new MTPluginInfo(director));
                }
            }

            this.directors = new ReadOnlyCollection<MTPluginInfo>(directorsList);

            foreach (MTPluginInfo mt in directors)
            {
                // When the disabled-plugins set is null, neither the environment nor the enabled
                // state of any director is touched.
                if (mt.Director != null && RentaZo.Common.Application.UserApplicationData.Instance.MTDisabledPlugins != null)
                {
                    IEnvironment enviroment = new MTEnvironment(RentaZo.Common.Application.UserApplicationData.Instance.CurrentUILanguage);
                    mt.Director.Environment = enviroment;

                    // set plugin state
                    if (RentaZo.Common.Application.UserApplicationData.Instance.MTDisabledPlugins.Contains(mt.Director.PluginID))
                    {
                        mt.Enabled = false;
                    }
                }
            }

            ReloadSettings();
        }

        public void Test()
        {
            StringBuilder str = new StringBuilder();
            str.AppendLine("Directors: ");
            foreach (MTPluginInfo director in directors)
            {
                str.Append(" FriendlyName: ");
                str.Append(director.Director.FriendlyName);
            }
        }

        public void PluginEnableStateChanged(MTPluginInfo pluginInfo)
        {
            // if plugin enabled:
            //    invalidate all engines where in the process of creation - they can are null
            // if plugin disabled:
            //    invalidate all engines using this plugin

            List<string> invalidatedEngines = new List<string>();

            // Enabling a plugin may cover pairs that had no engine before, so their null
            // placeholders are dropped to force a retry on the next lookup.
            if (pluginInfo.Enabled)
            {
                foreach (KeyValuePair<string, MTInfo> pair in ActiveEngines)
                {
                    if (pair.Value == null)
                    {
                        invalidatedEngines.Add(pair.Key);
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, MTInfo> pair in ActiveEngines)
                {
                    if (pair.Value != null && pair.Value.PluginInfo == pluginInfo)
                    {
                        invalidatedEngines.Add(pair.Key);
                    }
                }

            }

            // Keys are collected first because removing entries from ActiveEngines while
            // enumerating it would throw InvalidOperationException. GetSuitableEngine recreates
            // removed pairs on their next lookup.
            foreach(string engine in invalidatedEngines)
            {
                MTInfo info = ActiveEngines[engine];
                if (info != null)
                {
                    ((IDisposable)info.Engine).Dispose();
                }
                ActiveEngines.Remove(engine);
            }
        }

        /// <summary>
        /// Uses the first enabled director that supports the pair and creates its engine. A
        /// director whose CreateEngine throws is reported and skipped in favour of the next one. If
        /// none succeeds, a null entry is stored and false is returned. Add throws
        /// ArgumentException if the key already exists, so callers must check ActiveEngines first,
        /// as GetSuitableEngine does.
        /// </summary>
        public bool InitForLangPair(LanguagePair lp)
        {
            
            foreach (MTPluginInfo mt in directors)
            {
                if (mt.Enabled)
                {
                    IPluginDirector director = mt.Director;
                    if (director.IsLanguagePairSupported(lp.Source.LangCode, lp.Target.LangCode))
                    {
                        MTInfo mtInfo = new MTInfo(mt);
                        try
                        {
                            mtInfo.Engine = director.CreateEngine(lp.Source.LangCode, lp.Target.LangCode);
                        }
                        catch (Exception e)
                        {
                            // something serious happened, userdata access
                            string message = RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError");
                            MTException mte = new MTException(message, message, e);
                            RentaZo.Common.Application.ExceptionHandler.Instance.Process(mte);
                            continue;
                        }
                        mtInfo.PluginName = director.FriendlyName;
                        mtInfo.PluginID = director.PluginID;

                        ActiveEngines.Add(GenerateKey(lp), mtInfo);
                        return true;
                    }
                }
            }
            ActiveEngines.Add(GenerateKey(lp), null);
            return false;
        }

        /// <summary>
        /// Disposes every created engine and empties the cache, so each pair is initialized again
        /// on its next lookup; the directors stay loaded.
        /// </summary>
        public void Cleanup()
        {
            Cancel();

            foreach (KeyValuePair<string, MTInfo> pair in ActiveEngines)
            {
                if (pair.Value != null)
                {
                    ((IDisposable)pair.Value.Engine).Dispose();
                }
            }
            ActiveEngines.Clear();
        }

        public bool IsLangPairSupported(LanguagePair lp)
        {
            return GetSuitableEngine(lp) != null;
        }

        /// <summary>
        /// Returns the cached entry, which is null for an unsupported pair, or initializes the pair
        /// on first request. Example: the first request for de→fr with no supporting plugin stores
        /// null under "defr" and returns null, and later requests return that null without asking
        /// the plugins again.
        /// </summary>
        private MTInfo GetSuitableEngine(LanguagePair lp)
        {
            string key = GenerateKey(lp);
            MTInfo engine = null;
            if (ActiveEngines.ContainsKey(key))
            {
                engine = ActiveEngines[key];
            }
            else
            {
                if (InitForLangPair(lp))
                {
                    engine = ActiveEngines[key];
                }
            }
            return engine;
        }

        /// <summary>
        /// Answers from a cached MT result without contacting the engine. This happens only when
        /// the cached source equals the segment's text with tags and the result came from the
        /// plugin now serving this pair. On a match it raises MTHitReady with confidence 0, then
        /// MTLookupEnded, and returns true; otherwise it raises nothing and returns false. As a
        /// side effect, it may create the pair's engine.
        /// </summary>
        public bool CheckCache(LanguagePair lp, Segment Source, MTCache MTResult, int lookupSessionId)
        {
            if (MTResult == null) return false;

            if (MTResult.Source != Source.TextWithTags()) return false;

            MTInfo engine = GetSuitableEngine(lp);
            if (engine == null) return false;

            if (engine.PluginID != MTResult.PluginID) return false;

            TranslationResult transRes = new TranslationResult();

            transRes.Confidence = 0;
            // The cached target text is parsed back into a segment and passed through the add-in
            // SegmentConverter before being stored as the translation.
            transRes.Translation = AddinSegmentConverter.Convert(RentaZo.CoreStructures.SegmentBuilder.CreateFromString(MTResult.Target.TextWithTags));

            MachineTranslatableHit mth = new MachineTranslatableHit(Source);

            mth.PluginID = engine.PluginID;
            mth.PluginName = engine.PluginName;
            mth.TransResult = transRes;

            if (MTHitReady != null)
            {
                MTHitReady(mth, lookupSessionId);
            }

            if (MTLookupEnded != null)
            {
                MTLookupEnded(lookupSessionId);
            }

            return true;
        }

        /// <summary>
        /// returns a logo of a MT server. The plugin id makes it
        /// possible to specify the server
        /// </summary>
        /// <param name="pluginId"></param>
        /// <returns></returns>
        public Image GetProviderLogo(string pluginId)
        {
            // Searches only engines already created, so a plugin with no active engine yields
            // null.
            foreach(KeyValuePair<string,MTInfo> pair in ActiveEngines)
            {
                if(pair.Value != null && pair.Value.PluginID == pluginId)
                {
                    return pair.Value.Engine.SmallIcon;
                }
            }
            return null;
        }

        /// <summary>
        /// Synchronous batch lookup in one short-lived session that the using block disposes.
        /// Session exceptions are reported through LookupError and the exception handler, then
        /// rethrown. Per-segment errors are reported but do not stop the rest. Returns null when no
        /// engine serves the pair or the session returns null; otherwise it returns an array
        /// parallel to the results, with null where a segment failed.
        /// </summary>
        public MachineTranslatableHit[] Lookup(LanguagePair lp, Segment[] segm, Segment[] tmSource, Segment[] tmTarget)
        {
            MTInfo engine = GetSuitableEngine(lp);
            TranslationResult[] results = null;

            if (engine == null)
            {
                return null;
            }

            using (ISession session = engine.Engine.CreateSession())
            {
                try
                {
                    results = session.Lookup(segm, tmSource, tmTarget, null);
                }
                catch (MTException e)
                {
                    if (LookupError != null)
                    {
                        LookupError(e);
                    }
                    RentaZo.Common.Application.ExceptionHandler.Instance.Process(e);
                    throw e;
                }
                catch (Exception e)
                {
                    // something serious happened, userdata access
                    string message = RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError");
                    MTException mte = new MTException(message, message, e);
                    if (LookupError != null)
                    {
                        LookupError(mte);
                    }
                    RentaZo.Common.Application.ExceptionHandler.Instance.Process(mte);
                    // Rethrows the original exception, not the wrapped one that was just reported.
                    throw e;
                }
            }

            if (results == null)
            {
                return null;
            }

            foreach (TranslationResult result in results)
            {
                if (result.Exception != null)
                {
                    if (result.Exception is MTException)
                    {
                        if (LookupError != null)
                        {
                            LookupError((Exception)result.Exception);
                        }
                        RentaZo.Common.Application.ExceptionHandler.Instance.Process((Exception)result.Exception);
                    }
                    else
                    {
                        // something serious happened, userdata access or corrupt l10n
                        string message = RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError");
                        MTException mte = new MTException(message, message, result.Exception);
                        if (LookupError != null)
                        {
                            LookupError(mte);
                        }
                        RentaZo.Common.Application.ExceptionHandler.Instance.Process(mte);
                    }
                }
            }
            // Pairs each result with segm[i] by position, so the session must return results in
            // input order and no more of them than there are input segments.
            MachineTranslatableHit[] arrMTH = new MachineTranslatableHit[results.Length];
            for (int i = 0; i < results.Length; i++)
            {
                if (results[i] == null || results[i].Exception != null)
                {
                    arrMTH[i] = null;
                }
                else
                {
                    arrMTH[i] = new MachineTranslatableHit(segm[i]);
                    arrMTH[i].TransResult = results[i];
                    arrMTH[i].PluginName = engine.PluginName;
                    arrMTH[i].PluginID = engine.PluginID;
                }
            }
            return arrMTH;
        }

        /// <summary>
        /// Keeps the TM hit with the highest rate as context for the pending MT lookup; on a tie
        /// the earliest hit wins, because only a strictly higher rate replaces it. Null or empty
        /// arrays, and hits for any other session id, leave the pending state untouched.
        /// </summary>
        public void TMHitReady(Segment text, TMHit[] tmhits, LookupSourceInfo[] sourceInfos, int lookupSessionId)
        {
            if (tmhits != null && tmhits.Length > 0)
            {
                TMHit best = tmhits[0];

                if (WaitingLookup.lookupSessionId != lookupSessionId)
                {
                    return;
                }

                // getting the best TM hit possible to use it as edit translation
                foreach (TMHit tmhit in tmhits)
                {
                    if (tmhit.MatchRate > best.MatchRate)
                    {
                        best = tmhit;
                    }
                }

                WaitingLookup.TMSrcSegment = best.GetEntry().SourceSegment;
                WaitingLookup.TMTrgSegment = best.GetEntry().TargetSegment;
                WaitingLookup.TMMatchRate = best.MatchRate;
            }
        }

        /// <summary>
        /// Resolves the deferred lookup once TM is done. Example: with NoGoodTMMatch, a good rate
        /// of 75 and a best hit of 80, MT is skipped and only MTLookupEnded fires; a best hit of
        /// 60, or no hit at all, starts AsyncLookup with the TM pair as context. NoExactTMMatch
        /// uses 100 as its threshold. Calls for a different session id do nothing.
        /// </summary>
        public void TMLookupEnded(int lookupSessionId)
        {
            if (WaitingLookup.lookupSessionId == lookupSessionId)
            {
                // && binds tighter than ||, so each setting is tested only with its own condition.
                if (MTGridSetting == MTGridRequired.NoGoodTMMatch && (WaitingLookup.TMSrcSegment == null || WaitingLookup.TMMatchRate < WaitingLookup.GoodMatchRate) ||
                    MTGridSetting == MTGridRequired.NoExactTMMatch && (WaitingLookup.TMSrcSegment == null || WaitingLookup.TMMatchRate < 100) ||
                    MTGridSetting == MTGridRequired.Always)
                {
                    AsyncLookup(WaitingLookup.lp, WaitingLookup.SrcSegment, WaitingLookup.TMSrcSegment, WaitingLookup.TMTrgSegment, lookupSessionId);
                }
                else
                {
                    // simply not starting to look up, informing that lookup has ended
                    if (MTLookupEnded != null)
                    {
                        MTLookupEnded(lookupSessionId);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for a lookup that may depend on TM results. It always raises MTLookupStarted
        /// and records the id, and a matching cache entry finishes the lookup at once. Without an
        /// engine it ends the lookup and returns false. With the setting Always and an engine that
        /// does not support fuzzy correction, MT starts immediately without TM context. Otherwise
        /// the request is parked in WaitingLookup and true is returned before any query is made,
        /// leaving TMHitReady and TMLookupEnded to carry it on.
        /// </summary>
        public bool AsyncLookupWaitForTM(LanguagePair lp, Segment segm, int LookupSessionId, int goodMatchRate, MTCache Cache)
        {
            if (MTLookupStarted != null)
            {
                MTLookupStarted(this, null);
            }
            lastStartedLookupSession = LookupSessionId;

            if (CheckCache(lp, segm, Cache, LookupSessionId))
            {
                return true;
            }


            MTInfo engine = GetSuitableEngine(lp);
            if (engine == null)
            {
                if (MTLookupEnded != null)
                {
                    MTLookupEnded(LookupSessionId);
                }
                return false;
            }

            if (MTGridSetting == MTGridRequired.Always && engine.Engine.SupportsFuzzyCorrection == false)
            {
                // Because lastStartedLookupSession already equals this id, the called overload
                // does not raise MTLookupStarted a second time; its return value is not passed on.
                AsyncLookup(lp, segm, null, null, LookupSessionId);
            }
            else
            {
                WaitingLookup.lp = lp;
                WaitingLookup.SrcSegment = segm;
                WaitingLookup.lookupSessionId = LookupSessionId;

                // Cleared so that hits from an earlier session are not used as context for this
                // one.
                WaitingLookup.TMSrcSegment = null;
                WaitingLookup.TMTrgSegment = null;
                WaitingLookup.TMMatchRate = 0;
                WaitingLookup.GoodMatchRate = goodMatchRate;
            }
            return true;

        }

        /// <summary>
        /// Same as the five-argument overload but tries the cache first. MTLookupStarted is raised
        /// here only for a newer session id, so the overload it calls does not raise it again.
        /// </summary>
        public bool AsyncLookup(LanguagePair lp, Segment segm, Segment tmSource, Segment tmTarget, int LookupSessionId, MTCache Cache)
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
        /// Initiates an asynchronous MT query. MT Hits will be raised later.
        /// </summary>
        /// <returns >True if a query was started successfully, false otherwise</returns>
        /// 
        public bool AsyncLookup(LanguagePair lp, Segment segm, Segment tmSource, Segment tmTarget, int LookupSessionId)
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

            MTInfo engine = GetSuitableEngine(lp);

            if (engine == null)
            {
                // even if lookup wasn't activated, MTLookupEnded event should be raised 
                if (MTLookupEnded != null)
                {
                    MTLookupEnded(LookupSessionId);
                }
                return false;
            }

            MTLookupSession session = CreateAsyncLookupSession(engine.Engine);
            // Null here means either the five-session cap was reached or the engine could not
            // create a session; in both cases listeners still receive MTLookupEnded.
            if (session == null)
            {
                if (MTLookupEnded != null)
                {
                    MTLookupEnded(LookupSessionId);
                }
                return false;
            }
            session.SrcSegment = segm; // 071's segments are not changed in place (the built MTManager keeps them uncloned)
            
            // Null TM segments are not assigned, so the session keeps whatever the new
            // MTLookupSession holds for them.
            if(tmSource != null)
            {
                session.TMSrcSegment = tmSource;
            }
            if (tmTarget != null)
            {
                session.TMTrgSegment = tmTarget;
            }

            session.LookupSessionId = LookupSessionId;
            session.PluginName = engine.PluginName;
            session.PluginID = engine.PluginID;

            // From here the worker owns the session: backgroundLookup disposes it and removes it
            // from AsyncLookups.
            ThreadPool.QueueUserWorkItem(new WaitCallback(backgroundLookup), session);
            return true;
        }

        /// <summary>
        /// This method should never be called directly. It is the
        /// background thread of asynchronous lookup.
        /// </summary>
        /// <param name="parameter">a MTLookupSession object</param>
        public void backgroundLookup(object parameter)
        {
            MTLookupSession lookupSession = (MTLookupSession)parameter;
            try
            {
                TranslationResult result = null;
                lookupSession.Thread = Thread.CurrentThread;

                try
                {
                    result = lookupSession.Session.Lookup(
                        lookupSession.SrcSegment, lookupSession.TMSrcSegment, lookupSession.TMTrgSegment, null);
                }
                catch (ThreadInterruptedException)
                {
                    // An interrupt ends the lookup without reporting an error, though the finally
                    // block still raises MTLookupEnded.
                    return;
                }
                catch (MTException e)
                {
                    if (LookupError != null)
                    {
                        LookupError(e);
                    }
                    RentaZo.Common.Application.ExceptionHandler.Instance.Process(e);
                    return;
                }
                catch (Exception e)
                {
                    // something serious happened, userdata access or corrupt l10n
                    string message = RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError");
                    MTException mte = new MTException(message, message, e);
                    if (LookupError != null)
                    {
                        LookupError(mte);
                    }
                    RentaZo.Common.Application.ExceptionHandler.Instance.Process(mte);
                    return;
                }

                // A null result from the engine produces no hit, only the MTLookupEnded raised in
                // the finally block.
                if (result == null)
                {
                    return;
                }

                MachineTranslatableHit mth = new MachineTranslatableHit(lookupSession.SrcSegment);
                mth.TransResult = result;
                mth.PluginName = lookupSession.PluginName;
                mth.PluginID = lookupSession.PluginID;
                
                // Events are raised on the thread-pool thread, so UI subscribers must marshal to
                // their own thread.
                if (MTHitReady != null)
                {
                    MTHitReady(mth, lookupSession.LookupSessionId);
                }

            }
            finally
            {
                // Runs on every exit path, including errors and early returns, so each started
                // background lookup ends with one MTLookupEnded and then frees its slot under the
                // cap.
                if (MTLookupEnded != null)
                {
                    MTLookupEnded(lookupSession.LookupSessionId);
                }
                lookupSession.Session.Dispose();
                lock (AsyncLookupLock)
                {
                    AsyncLookups.Remove(lookupSession);
                }
            }
        }

        public void Cancel()
        {
        }

        /// <summary>
        /// Checks the cap and registers the new session in the same locked step, so two callers
        /// cannot both pass the check while four sessions are running. Errors from CreateSession
        /// are reported and yield null, and so does a null session.
        /// </summary>
        private MTLookupSession CreateAsyncLookupSession(RentaZo.MTInterfaces.IEngine engine)
        {
            ISession session;

            lock (AsyncLookupLock)
            {
                if (AsyncLookups.Count >= MaxNoAsyncLookup)
                {
                    return null;
                }

                MTLookupSession mtLookupSession = null;
                try
                {
                    session = engine.CreateSession();
                    if (session == null)
                    {
                        return null;
                    }
                    mtLookupSession = new MTLookupSession(session);
                    AsyncLookups.Add(mtLookupSession);
                }
                catch (MTException e)
                {
                    if (LookupError != null)
                    {
                        LookupError(e);
                    }
                    // LookupError receives the engine's own exception, while the handler receives
                    // it wrapped under the generic unknown-error message.
                    string message = RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError");
                    RentaZo.Common.Application.ExceptionHandler.Instance.Process(new MTException(message, message, e));
                    return null;
                }
                catch (Exception e)
                {
                    // something serious happened, userdata access
                    string message = RentaZoResourceManager.Instance.GetString("MTManager.Lookup.UnknownError");
                    MTException mte = new MTException(message, message, e);
                    if (LookupError != null)
                    {
                        LookupError(mte);
                    }
                    RentaZo.Common.Application.ExceptionHandler.Instance.Process(mte);
                    return null;
                }
                return mtLookupSession;
            }
            
        }

        /// <summary>
        /// Concatenates the two codes with no separator; for example, "en" and "de" give "ende".
        /// </summary>
        private string GenerateKey(LanguagePair lp)
        {
            string key = lp.Source.LangCode + lp.Target.LangCode;
            return key;
        }

        /// <summary>
        /// Maps the user's lookup condition to MTGridSetting. Any other value leaves the current
        /// setting unchanged, which for a new instance is the enum default, NoGoodTMMatch.
        /// </summary>
        public void ReloadSettings()
        {
            if (RentaZo.Common.Application.UserApplicationData.Instance.MTLookupCondition == RentaZo.Common.Application.UserApplicationData.MTLookupLevels.OnlyIfNoGoodMatch)
            {
                this.MTGridSetting = MTGridRequired.NoGoodTMMatch;
            }
            else if (RentaZo.Common.Application.UserApplicationData.Instance.MTLookupCondition == RentaZo.Common.Application.UserApplicationData.MTLookupLevels.OnlyIfNoExactMatch)
            {
                this.MTGridSetting = MTGridRequired.NoExactTMMatch;
            }
            else if (RentaZo.Common.Application.UserApplicationData.Instance.MTLookupCondition == RentaZo.Common.Application.UserApplicationData.MTLookupLevels.Always)
            {
                this.MTGridSetting = MTGridRequired.Always;
            }

        }

        /// <summary>
        /// True if any loaded director supports batch, whether or not it is enabled; false before
        /// Init.
        /// </summary>
        public bool BatchSupported
        {
            get
            {
                if (directors == null)
                {
                    return false;
                }
                else
                {
                    foreach (MTPluginInfo director in directors)
                    {
                        if (director.Director.BatchSupported)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                    
            }
        }

        public ReadOnlyCollection<MTPluginInfo> Directors
        {
            get { return this.directors; }
        }

    }
}
