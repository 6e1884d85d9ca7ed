/*
 * Keeps a single manager, created once on first use, that owns the terminology plugin directors
 * found among the loaded modules and runs segment lookups against them. The constructor wraps each
 * director, gives all of them one shared environment, applies and records disabled states in the
 * user settings, and then locates the TaaS plugin. A lookup, run directly or queued on the thread
 * pool, takes the engines for its language pair from a per-pair cache and opens one session per
 * engine. It raises HitsReady with the hits gathered so far, and once LookupStarted has fired,
 * LookupEnded always follows. The engine cache stays valid until PluginAvailabilityChanged marks
 * it stale.
 */
using RentaZo.Addins.Common.Framework;
using RentaZo.Common;
using RentaZo.Common.Async;
using RentaZo.Common.Framework;
using RentaZo.Common.Framework.Modules;
using IModule = RentaZo.Addins.Common.Framework.IModule;
using IModuleEx = RentaZo.Addins.Common.Framework.IModuleEx;
using RentaZo.CoreStructures;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.TBAddin;
using RentaZo.TBInterfaces;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common.Telemetry;
using System.Linq;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Termbase.TBAddin {
    public partial class TBAddinManager : IDisposable
    {
        /// <summary>
        /// ExecutionAndPublication lets only one thread run the constructor, so the plugin scan and
        /// the settings writes it does happen once.
        /// </summary>
        private static LazyEx<TBAddinManager> _lazyInstance = new LazyEx<TBAddinManager>(
            () => new TBAddinManager(), LazyThreadSafetyMode.ExecutionAndPublication);

        private ReadOnlyCollection<TBAddinInfo> directors;
        /// <summary>
        /// Engine cache keyed by language pair, with keys ordered and matched by
        /// LanguagePairComparer. A list may be empty when no plugin serves that pair. All access
        /// goes through a lock on this object.
        /// </summary>
        private SortedList<RentaZo.Common.LanguagePair, List<CreatedEngine>> activeEngines;

        public static TBAddinManager Instance {
            get {
                return _lazyInstance.Value;
            }
        }

        /// <summary>
        /// Gets whether this instance has been initialized.
        /// </summary>
        public static bool Initialized {
            get
            {
                return _lazyInstance.IsValueCreated;
            }
        }

        /// <summary>
        /// Exposes creation of the instance as a task for callers that want to await construction.
        /// </summary>
        public static Task EnsureCreatedAsync()
        {
            return _lazyInstance.EnsureCreatedSafeAsync();
        }

        public ReadOnlyCollection<TBAddinInfo> Directors {
            get {
                return directors;
            }
        }

        private TBAddinManager() {
            List<TBAddinInfo> _directors = new List<TBAddinInfo>();
            // Only modules that implement IPluginDirector become directors. The list is then
            // wrapped as read-only, so the set of directors stays fixed after construction.
            foreach(IModule m in ModuleManager.Instance.GetModules(null)) {
                IPluginDirector director = m as IPluginDirector;
                if (director != null) {
                    _directors.Add(new TBAddinInfo(director));
                }
            }                
            directors = new ReadOnlyCollection<TBAddinInfo>(_directors);

            activeEngines = new SortedList<RentaZo.Common.LanguagePair, List<CreatedEngine>>(new LanguagePairComparer());

            // One environment, built with the current UI language, is shared by every director.
            IEnvironment env = new TBAddinEnvironment(Controls.Application.UserSettings.UserApplicationData.Instance.CurrentUILanguage);
            foreach (TBAddinInfo director in directors) {
                if (director.Director != null) {
                    director.Director.Environment = env;
                    //check in the user settings if the plugin is explicitly disabled
                    if ((Controls.Application.UserSettings.LookupSettings.Instance.TBDisabledPlugins != null) &&
                        (Controls.Application.UserSettings.LookupSettings.Instance.TBDisabledPlugins.Contains(director.Director.PluginID))) {
                        // An explicitly disabled plugin is turned off both in the wrapper and in
                        // the module itself. The next check then takes its disabled branch, finds
                        // the id already listed, and saves nothing.
                        director.Enabled = false;
                        ((IModuleEx)director.Director).PluginEnabled = false;
                    }

                    //if the plugin is disabled due to some licensing issues, we disable it and save it to the user settings
                    //so if it's enabled again by the user in the UI, it won't pop a message asking to enable.
                    if (!((IModuleEx)director.Director).PluginEnabled) {
                        director.Enabled = false;

                        //check if we added it to the user settings yet or not
                        if (Controls.Application.UserSettings.LookupSettings.Instance.TBDisabledPlugins == null) {
                            Controls.Application.UserSettings.LookupSettings.Instance.TBDisabledPlugins = new List<string>();
                        }

                        // The settings are saved only when an id is newly added, so later starts
                        // with the same disabled plugin write nothing.
                        if (!Controls.Application.UserSettings.LookupSettings.Instance.TBDisabledPlugins.Contains(director.Director.PluginID)) {
                            Controls.Application.UserSettings.LookupSettings.Instance.TBDisabledPlugins.Add(director.Director.PluginID);
                            //save it
                            Controls.Application.UserSettings.LookupSettings.Instance.Save();
                        }
                    }
                }
            }

            // Runs last because it searches the finished directors list and needs the environment
            // already set.
            findTaasInfo();

        }

        ~TBAddinManager() {
            Dispose(false);
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);          
        }

        private bool disposed = false;

        /// <summary>
        /// Director modules are cleaned up only on an explicit Dispose, not from the finalizer.
        /// disposed is set on both paths, so cleanup runs at most once.
        /// </summary>
        private void Dispose(bool disposing) {
            if ( !this.disposed ) {
                if (disposing && directors != null) {
                    foreach (TBAddinInfo info in directors) {
                        ((IModule)info.Director).Cleanup();
                    }
                
                }
                
            }
            disposed = true;            
        }

        public event EventHandler LookupStarted;
        public event HitsReadyDelegate HitsReady;
        public event LookupEndedDelegate LookupEnded;
        public event TranslationEnvironment.AsyncLookupHandlerBase.ProcessingErrorDelegate LookupError;

        private void onLookupStarted() {
            if (LookupStarted != null) {
                LookupStarted(this, null);
            }
            
        }
        private void onHitReady(TerminologyHit[] hits, int lookupSessionId) {
            if (HitsReady != null) {
                HitsReady(hits, lookupSessionId);
            }
        }

        private void onLookupEnded(int lookupSessionId) {
            if (LookupEnded != null) {
                LookupEnded(lookupSessionId);
            }
        }

        /// <summary>
        /// Every error goes to the application's exception handler, whether or not anyone
        /// subscribes to LookupError.
        /// </summary>
        private void onLookupError(TBAddinException e) {

            Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(e, true);
            if (LookupError != null) {
                LookupError(e);
            }
        }

        /// <summary>
        /// Any other exception is wrapped in a TBAddinException with a localised unknown-error
        /// message, so all errors reach subscribers the same way.
        /// </summary>
        private void onLookupError(Exception e) {
            TBAddinException ex = new TBAddinException(RentaZoResourceManager.Instance.GetString("TBAddinManager.Lookup.UnknownError"), "Unknown error", e);
            this.onLookupError(ex);
        }

        /// <summary>
        /// Returns at once; the lookup and all its events then run on a thread-pool thread, not the
        /// caller's.
        /// </summary>
        public void AsyncLookup(RentaZo.Common.LanguagePair lp, Segment segm, int lookupSessionId) {
            ThreadPool.QueueUserWorkItem(new WaitCallback(doLookup), new LookupInfo(lp, segm, lookupSessionId));
        }

        /// <summary>
        /// Runs the same lookup on the calling thread, so every event has fired before this
        /// returns.
        /// </summary>
        public void Lookup(RentaZo.Common.LanguagePair lp, Segment segm, int lookupSessionId) {
            doLookup(new LookupInfo(lp, segm, lookupSessionId));
        }

        private void doLookup(object obj) {
            // The object parameter fits WaitCallback; anything other than a LookupInfo is ignored
            // without raising any event.
            if (!(obj is LookupInfo)) {
                return;
            }

            LookupInfo lookupInfo = (LookupInfo)obj;
            this.onLookupStarted();
			try
			{
                //Prevent doing lookup if the disabled hit types list contains the TB hit type, or the TB plugins are disabled in the loaded project
                if (EditboxOptions.Instance.DisabledHitTypesList.Contains(HitOrderEnumEx.TB) || TBPluginsDisabledInProject)
                {
                    // When TB hits are switched off, one empty HitsReady is still raised so
                    // listeners get a result, and finally then raises LookupEnded.
                    this.onHitReady(new TerminologyHit[0], lookupInfo.LookupSessionId);
                    return;
                }

                // Works on a copy of the cached list, so the cache lock is not held while the
                // engines are queried.
                List<CreatedEngine> rightEngines = getEnginesForLanguages(lookupInfo.LanguagePair);
				List<TerminologyHit> totalHits = new List<TerminologyHit>();
                foreach(CreatedEngine ce in rightEngines) {
                    if (ce.Engine != null) {
                        ISession session;
                        TerminologyResult[] results = null;
                        try {
                            session = ce.Engine.CreateSession();
                            // The TaaS engine is identified by reference equality with
                            // taasPluginInfo and goes through taasLookup, which adds the project
                            // domain and collections. Every other engine gets a plain session
                            // lookup, and in both branches the session is disposed right after the
                            // call.
                            if (ce.info == taasPluginInfo)
                            {
                                    using (session)
                                {
                                    results = taasLookup(session, lookupInfo.Segment);
                                }
                            }
                            else
                            {
                                using (session)
                                {
                                    results = session.Lookup(SegmentConverter.Convert(lookupInfo.Segment));
                                }
                            }
                        } catch (TBAddinException ex) {
                            // A failing engine is reported and skipped, and the remaining engines
                            // are still queried.
                            this.onLookupError(ex);
                            continue;
                        } catch (Exception ex) {
                            this.onLookupError(ex);
                            continue;
                        }

                        // totalHits accumulates across engines, and HitsReady is raised after each
                        // engine that returned results, each time with everything found so far.
                        // For example, with two engines returning 2 and 3 hits, the events carry 2
                        // and then 5 hits. An engine with no results raises nothing.
                        if ((results != null) && (results.Length > 0)) {
                            string pluginName = ce.info.Director.FriendlyName;
                            string pluginGuid = ce.info.Director.PluginID;
                            foreach (TerminologyResult result in results) {
                                // The hit's source language is the pair's source code, while its
                                // target language comes from each result. XML is read only for
                                // TaaS results, which are cast back to TaasTerminologyResult.
                                totalHits.Add(new TerminologyHit(result.ExternalId, SegmentConverter.Convert(result.SourceTerm), SegmentConverter.Convert(result.TargetTerm),
                                                                result.StartPosInSegment, result.LengthInSegment, lookupInfo.LanguagePair.Source.LangCode, result.TargetLanguage,
                                                                pluginName, pluginGuid, result.Confidence, result.EntryLevelMetadata, result.LanguageLevelMetadataSource,
                                                                result.LanguageLevelMetadataTarget, result.TermLevelMetadataSource, result.TermLevelMetadataTarget, result.PrettyPrintHtml,
                                                                result.Color, ce.info == taasPluginInfo ? (result as RentaZo.TBInterfaces.Taas.TaasTerminologyResult).XML : null));
                            }
                            this.onHitReady(totalHits.ToArray(), lookupInfo.LookupSessionId);
                        }
                    }
                }
			}
            finally
            {
				// LookupEnded is raised even when fetching engines or a HitsReady handler throws.
				this.onLookupEnded(lookupInfo.LookupSessionId);
			}

            return;
        }

        /// <summary>
        /// Set from outside; while it is true, every lookup yields only an empty hit list.
        /// </summary>
        public bool TBPluginsDisabledInProject { get; set; }

        /// <summary>
        /// Set by PluginAvailabilityChanged, then read and cleared under the activeEngines lock
        /// when engines are next fetched.
        /// </summary>
        bool pluginAvailabilityChanged = false;

        /// <summary>
        /// This method is only used by the project level termbase manager, which 
        /// needs to temporarily enable/disable the disabled tb plugins found in the loaded project.
        /// </summary>
        public void PluginAvailabilityChanged()
        {
            // Only marks the cache stale; the engines are disposed and rebuilt on the next lookup.
            pluginAvailabilityChanged = true;
        }

        private List<CreatedEngine> getEnginesForLanguages(RentaZo.Common.LanguagePair lp) {
            lock (activeEngines) {
            // A stale cache is dropped completely: every engine of every pair is disposed before
            // the cache is cleared, so no engine outlives a change in plugin availability.
            if (pluginAvailabilityChanged) {
                foreach (KeyValuePair<RentaZo.Common.LanguagePair, List<CreatedEngine>> list in activeEngines) {
                    if (list.Value != null) {
                        foreach (CreatedEngine ce in list.Value) {
                            ce.Engine?.Dispose();
                        }
                    }                    
                }
                activeEngines.Clear();
                pluginAvailabilityChanged = false;
            }

            string src, trg;            

            List<CreatedEngine> retVal;
            // On a cache miss, an engine is created for each director that is enabled, activated,
            // configured and supports the pair, possibly under shortened codes. The list is cached
            // even when empty, so an unsupported pair is not checked again until availability
            // changes.
            if (!activeEngines.TryGetValue(lp, out retVal)) {
                retVal = new List<CreatedEngine>();
                foreach (TBAddinInfo info in this.directors) {
                    // src and trg are reset for each director because checkLanguageSupport may
                    // have shortened them for the previous one.
                    src = lp.Source.LangCode;
                    trg = lp.Target.LangCode;
                    if (
						info.Enabled && 
						((IModule)info.Director).IsActivated && 
						((IModuleEx)info.Director).PluginConfigured && 
						checkLanguageSupport(info.Director, ref src, ref trg)) {
                        IEngine engine;
                        // A director whose engine creation throws is reported and left out of the
                        // cached list, so it is not retried for this pair until the cache is
                        // cleared.
                        try {
                            engine = info.Director.CreateEngine(src, trg);
                        } catch (TBAddinException ex) {
                            this.onLookupError(ex);
                            continue;
                        } catch (Exception ex) {
                            this.onLookupError(ex);
                            continue;
                        }


                        CreatedEngine newEngine = new CreatedEngine(info, engine);
                        retVal.Add(newEngine);
                    }
                }
                try {
                    // If the pair is already present, Add throws ArgumentException and a copy of
                    // the stored list is returned instead of the new one.
                    activeEngines.Add(lp, retVal);
                }catch(ArgumentException) {
                    return new List<CreatedEngine>(activeEngines[lp]);
                }                
                // Callers always get a copy, so they can iterate it outside the lock while the
                // cache is being cleared.
                return new List<CreatedEngine>(retVal);
            } else {
                return new List<CreatedEngine>(retVal);
            }
            }
        }

        /// <summary>
        /// Tries the exact codes first, then retries with each hyphenated code cut at its first
        /// hyphen; for example, eng-GB becomes eng. If GetIsoCode2LetterFromIsoCode3Letter returns
        /// null for a cut code, the pair is rejected outright. The ref codes change only when the
        /// shortened pair is accepted, so the engine is created with the codes the director
        /// approved.
        /// </summary>
        private bool checkLanguageSupport(IPluginDirector director, ref string srcLang, ref string trgLang) {
            if (director.IsLanguagePairSupported(srcLang, trgLang)) {
                return true;
            }

            string srcLangAlt = srcLang, trgLangAlt = trgLang;
            if (srcLang.IndexOf('-') != -1) {
                srcLangAlt = srcLang.Substring(0, srcLang.IndexOf('-'));
                if (Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(srcLangAlt) == null) {
                    return false;
                }
            }
            if (trgLang.IndexOf('-') != -1) {
                trgLangAlt = trgLang.Substring(0, trgLang.IndexOf('-'));
                if (Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(trgLangAlt) == null) {
                    return false;
                }
            }
            if (director.IsLanguagePairSupported(srcLangAlt, trgLangAlt)) {
                srcLang = srcLangAlt;
                trgLang = trgLangAlt;
                return true;
            }
            return false;
        }

        /// <summary>
        /// a bit of a hack, but the EuroTermBankController needs reference to the ETBDirector, TB addin is not idea to keep this reference.
        /// </summary>
        /// <returns>a reference to the ETB plugin</returns>
        public IPluginDirector GetETBDirector() {
            foreach (TBAddinInfo plInfo in this.Directors) {
                // The director is matched by full type name. The first match wins, and null is
                // returned when no such director is loaded.
                if (plInfo.Director.GetType().FullName?.Equals("RentaZo.EuroTermBank.ETBDirector") ?? false) {
                    return plInfo.Director;
                }
            }
            return null;
        }

        public bool SupportsAddingNewTerms(string pluginId) {
            // Looks the director up by plugin id with SingleOrDefault, which throws if two
            // directors share an id; an unknown id gives false.
            TBAddinInfo info = directors.SingleOrDefault((TBAddinInfo d) => d.Director.PluginID == pluginId);
            return info != null && info.Director.SupportsAddingNewTerms;
        }

        public string GetAddTermsUrl(string pluginId, string externalId, string sourceLang, string sourceTerm, string targetLang, string targetTerm) {
            TBAddinInfo info = directors.SingleOrDefault((TBAddinInfo d) => d.Director.PluginID == pluginId);
            // Throws when the id is unknown or the plugin cannot add terms, so callers check
            // SupportsAddingNewTerms first.
            if (info == null || !info.Director.SupportsAddingNewTerms) {
                throw new Exception("The plugin director not found of it does not supports adding new terms");
            }
            return info.Director.GetAddTermsUrl(externalId, sourceLang, sourceTerm, targetLang, targetTerm);
        }

        public bool SupportsModifyingExistingTerms(string pluginId) {
            TBAddinInfo info = directors.SingleOrDefault((TBAddinInfo d) => d.Director.PluginID == pluginId);
            return info != null && info.Director.SupportsModifyingExistingTerms;
        }

        public string GetModifyTermsUrl(string pluginId, string externalId) {
            TBAddinInfo info = directors.SingleOrDefault((TBAddinInfo d) => d.Director.PluginID == pluginId);
            // Throws when the id is unknown or the plugin cannot modify terms, so callers check
            // SupportsModifyingExistingTerms first.
            if (info == null || !info.Director.SupportsModifyingExistingTerms) {
                throw new Exception("The plugin director not found of it does not supports modifying existing terms");
            }
            return info.Director.GetModifyTermsUrl(externalId);
        }


        /// <summary>
        /// Raised when there is a hit to be displayed.
        /// </summary>
        public delegate void HitsReadyDelegate(TerminologyHit[] TermHits, int lookupSessionId);

		/// <summary>
		/// Raised when the lookup has finished.
		/// </summary>
		public delegate void LookupEndedDelegate(int lookupSessionId);
    }
}
