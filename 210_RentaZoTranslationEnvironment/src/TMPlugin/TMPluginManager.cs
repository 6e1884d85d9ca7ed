using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Addins.Common.Framework;
using RentaZo.Common;
using RentaZo.Common.Async;
using RentaZo.Common.Framework.Modules;
using IModule = RentaZo.Addins.Common.Framework.IModule;
using IModuleEx = RentaZo.Addins.Common.Framework.IModuleEx;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.TMInterfaces;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.TranslationMemory.Common;
using Hit = RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginHit;
using Segment = RentaZo.CoreStructures.Segment;
using TMPluginEntry = RentaZo.TranslationEnvironment.Common.AddinAdapters.TMPluginEntry;

namespace RentaZo.TranslationEnvironment.TMPlugin
{
    /// <summary>
    /// The program's TM plug-ins (the add-in modules that are TM plug-in directors): looks segments up and runs
    /// concordance searches in the enabled ones, with one engine a plug-in and language pair, kept until the
    /// plug-ins' availability changes or the project closes. No part holds it: written from its callers (022's
    /// translation control and auto-insert, 120's application, project and settings screens), on the pattern of
    /// the termbase add-in manager.
    /// </summary>
    public class TMPluginManager : IDisposable
    {
        private static LazyEx<TMPluginManager> lazyInstance = new LazyEx<TMPluginManager>(
            () => new TMPluginManager(), LazyThreadSafetyMode.ExecutionAndPublication);

        private readonly ReadOnlyCollection<TMPluginPluginInfo> directors;
        private readonly Dictionary<string, List<TMPluginInfo>> activeEngines = new Dictionary<string, List<TMPluginInfo>>();
        private bool pluginAvailabilityChanged;
        private bool disposed;

        public static TMPluginManager Instance => lazyInstance.Value;

        public static Task EnsureCreatedAsync()
        {
            return lazyInstance.EnsureCreatedSafeAsync();
        }

        public ReadOnlyCollection<TMPluginPluginInfo> Directors => directors;

        public bool TMPluginsDisabledInProject { get; set; }

        public event EventHandler TMPluginLookupStarted;
        public event HitsReadyDelegate TMPluginHitReady;
        public event LookupEndedDelegate TMPluginLookupEnded;
        public event AsyncLookupHandlerBase.ProcessingErrorDelegate LookupError;

        public delegate void HitsReadyDelegate(Hit[] hits, int lookupSessionId);
        public delegate void LookupEndedDelegate(int lookupSessionId);

        private TMPluginManager()
        {
            var list = new List<TMPluginPluginInfo>();
            foreach (var m in ModuleManager.Instance.GetModules(null))
                if (m is IPluginDirector director)
                    list.Add(new TMPluginPluginInfo(director));
            directors = new ReadOnlyCollection<TMPluginPluginInfo>(list);

            var env = new TMPluginEnvironment(UserApplicationData.Instance.CurrentUILanguage, () => pluginAvailabilityChanged = true);
            var disabled = LookupSettings.Instance.TMPluginDisabledPlugins;
            bool newlyDisabled = false;
            foreach (TMPluginPluginInfo info in directors)
            {
                info.Director.Environment = env;
                // Disabled by the user, or by the plug-in itself (licensing): the latter is written to the settings,
                // so that enabling it again in the UI asks nothing.
                if (disabled != null && disabled.Contains(info.Director.PluginID))
                {
                    info.Enabled = false;
                    ((IModuleEx)info.Director).PluginEnabled = false;
                }
                if (!((IModuleEx)info.Director).PluginEnabled)
                {
                    info.Enabled = false;
                    if (LookupSettings.Instance.TMPluginDisabledPlugins == null)
                        LookupSettings.Instance.TMPluginDisabledPlugins = new List<string>();
                    if (!LookupSettings.Instance.TMPluginDisabledPlugins.Contains(info.Director.PluginID))
                    {
                        LookupSettings.Instance.TMPluginDisabledPlugins.Add(info.Director.PluginID);
                        newlyDisabled = true;
                    }
                }
            }
            if (newlyDisabled)
                LookupSettings.Instance.Save();
        }

        public void AsyncLookup(LanguagePair lp, Segment segment, Segment precedingSegment, Segment followingSegment,
            int lookupSessionId, int matchThreshold)
        {
            // Events are raised on the pool thread; subscribers marshal to the UI themselves.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                TMPluginLookupStarted?.Invoke(this, EventArgs.Empty);
                try
                {
                    Hit[] hits = Lookup(lp, segment, precedingSegment, followingSegment, matchThreshold);
                    TMPluginHitReady?.Invoke(hits, lookupSessionId);
                }
                finally
                {
                    TMPluginLookupEnded?.Invoke(lookupSessionId);
                }
            });
        }

        public Hit[] Lookup(LanguagePair lp, Segment segment, Segment precedingSegment, Segment followingSegment, int matchThreshold)
        {
            var hits = new List<Hit>();
            if (EditboxOptions.Instance.DisabledHitTypesList.Contains(HitOrderEnumEx.TM) || TMPluginsDisabledInProject)
                return hits.ToArray();

            foreach (TMPluginInfo engine in getEngines(lp).Where(e => e.PluginInfo.Director.SupportsSegmentLookup))
            {
                try
                {
                    using (ISession session = engine.Engine.CreateSession())
                    {
                        TMInterfaces.TMPluginHit[] results = session.Lookup(SegmentConverter.Convert(segment),
                            SegmentConverter.Convert(precedingSegment), SegmentConverter.Convert(followingSegment), matchThreshold);
                        if (results != null)
                            hits.AddRange(results.Select(r => convert(r, engine)));
                    }
                }
                catch (Exception ex)
                {
                    onLookupError(ex);
                }
            }
            return hits.ToArray();
        }

        /// <summary>
        /// Searches the texts in the plug-ins that support concordance. lp is the searched language first (the
        /// caller flips it for a target-side search); the entries are given back in the project's direction.
        /// </summary>
        public List<ConcordanceResult> Concordance(LanguagePair lp, string[] texts, ConcordanceSettings settings, out Exception[] exceptions)
        {
            var results = new List<ConcordanceResult>();
            var errors = new List<Exception>();
            if (!TMPluginsDisabledInProject)
            {
                foreach (TMPluginInfo engine in getEngines(lp).Where(e => e.PluginInfo.Director.SupportsConcordance))
                {
                    try
                    {
                        using (ISession session = engine.Engine.CreateSession())
                        {
                            TMPluginConcordanceResult res = session.Concordance(texts,
                                new TMPluginConcordanceSettings { TargetSideSearch = settings.TargetSideSearch, Limit = settings.Limit });
                            if (res == null)
                                continue;
                            results.Add(new ConcordanceResult
                            {
                                TotalResultsNum = res.TotalCount,
                                ResultArr = (res.Items ?? new TMPluginConcordanceResult.TMPluginConcordanceItem[0]).Select(i =>
                                    new ConcordanceItem(settings.TargetSideSearch, toTMEntry(i.Entry, settings.TargetSideSearch), engine.PluginName, Guid.Empty,
                                        i.Ranges != null && i.Ranges.Length > 0
                                            ? i.Ranges.Select(r => new RangeInfo(r.Start, r.Length)).ToList()
                                            : new List<RangeInfo> { new RangeInfo(0, 0) },
                                        new List<TranslationRangeInfo>())).ToArray()
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        errors.Add(ex);
                    }
                }
            }
            exceptions = errors.ToArray();
            return results;
        }

        public Image GetProviderLogo(string pluginID)
        {
            return directors.FirstOrDefault(d => d.Director.PluginID == pluginID)?.Director.DisplayIcon;
        }

        /// <summary>
        /// A plug-in was enabled or disabled (info.Enabled holds the new state): engines are made again at the next lookup.
        /// </summary>
        public void PluginEnableStateChanged(TMPluginPluginInfo info)
        {
            pluginAvailabilityChanged = true;
        }

        /// <summary>
        /// The project closes: its language pairs' engines are released.
        /// </summary>
        public void CleanUp()
        {
            lock (activeEngines)
            {
                foreach (TMPluginInfo engine in activeEngines.Values.SelectMany(l => l))
                    engine.Engine.Dispose();
                activeEngines.Clear();
            }
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            CleanUp();
            foreach (TMPluginPluginInfo info in directors)
                ((IModule)info.Director).Cleanup();
        }

        private List<TMPluginInfo> getEngines(LanguagePair lp)
        {
            lock (activeEngines)
            {
                if (pluginAvailabilityChanged)
                {
                    pluginAvailabilityChanged = false;
                    CleanUp();
                }
                if (!activeEngines.TryGetValue(lp.FileString, out List<TMPluginInfo> engines))
                {
                    engines = new List<TMPluginInfo>();
                    foreach (TMPluginPluginInfo info in directors)
                    {
                        if (!info.Enabled || !((IModule)info.Director).IsActivated || !((IModuleEx)info.Director).PluginConfigured
                            || !info.Director.IsLanguagePairSupported(lp.Source.LangCode, lp.Target.LangCode))
                            continue;
                        try
                        {
                            engines.Add(new TMPluginInfo(info)
                            {
                                Engine = info.Director.CreateEngine(lp.Source.LangCode, lp.Target.LangCode),
                                PluginID = info.Director.PluginID,
                                PluginName = info.Director.FriendlyName
                            });
                        }
                        catch (Exception ex)
                        {
                            onLookupError(ex);
                        }
                    }
                    activeEngines[lp.FileString] = engines;
                }
                return new List<TMPluginInfo>(engines);
            }
        }

        private static Hit convert(TMInterfaces.TMPluginHit r, TMPluginInfo engine)
        {
            TMInterfaces.TMPluginEntry e = r.Entry;
            return new Hit(new TMPluginEntry
            {
                ProjectID = e.Project, ClientID = e.Client, Domain = e.Domain, Subject = e.Subject,
                CreatingUser = e.Modifier, CreationDate = e.Modified
            })
            {
                PluginID = r.PluginID ?? engine.PluginID,
                PluginName = r.PluginName ?? engine.PluginName,
                // The plug-in's penalty lowers its match rate, as the program's own TM penalties do.
                MatchRate = Math.Max(0, r.MatchRate - r.Penalty),
                SourceSegment = SegmentConverter.Convert(e.SourceSegment),
                TargetSegment = SegmentConverter.Convert(e.TargetSegment),
                LastModified = e.Modified,
                UserName = e.Modifier,
                SourceResourceName = r.PluginName ?? engine.PluginName
            };
        }

        private static TMEntry toTMEntry(TMInterfaces.TMPluginEntry e, bool flipped)
        {
            Segment src = SegmentConverter.Convert(e.SourceSegment), trg = SegmentConverter.Convert(e.TargetSegment);
            // Plug-ins give local or unmarked dates (Wordfast's as parsed); an entry takes UTC, MinValue standing for none.
            return new TMEntry(flipped ? trg : src, flipped ? src : trg, false, false, Roles.Translator,
                e.Modified == DateTime.MinValue ? e.Modified : e.Modified.ToUniversalTime(),
                e.Modifier ?? string.Empty, e.Subject, e.Domain, e.Client, e.Project);
        }

        private void onLookupError(Exception e)
        {
            Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(e, true);
            LookupError?.Invoke(e);
        }
    }
}
