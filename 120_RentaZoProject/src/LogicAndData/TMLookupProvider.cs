/*
 * Wraps the project translation memory manager singleton in the ITMLookupProvider interface.
 * Single, async and batch TM lookups, settings reads and project-info queries all go straight to
 * ProjectTMManager.Instance. The manager's lookup events come back out through this object's own
 * events after RegisterLookupEvents has hooked them. The class has no fields besides its events,
 * so it holds no lookup or batch state of its own. UnregisterLookupEvents must be called to drop
 * the singleton's reference to this instance.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Project;
using TMFunctions = RentaZo.TranslationMemory.TMFunctions;
using RentaZo.TranslationMemory;
using RentaZo.Common;
using IGuiContextProgressForm = RentaZo.Controls.Job.IGuiContextProgressForm;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using ITMLookupProvider = RentaZo.TranslationEnvironment.Common.ITMLookupProvider;
using IProjectFuzzyLookupProvider = RentaZo.TranslationEnvironment.Common.IProjectFuzzyLookupProvider;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.LogicAndData
{
    internal class TMLookupProvider : ITMLookupProvider
    {
        public event TMHitDelegate HitReady;
        public event EventHandler LookupStarted;
        public event TMLookupEndedDelegate LookupEnded;
        public event TMLookupErrorDelegate LookupError;

        /// <summary>
        /// This is read live from the manager on every access.
        /// </summary>
        public bool HasActiveTM
        {
            get { return TranslationMemory.ProjectTMManager.Instance.HasActiveTM; }
        }

        public bool AsyncLookup(
            BasicLookupParams lookupParams,
            int lookupSessionId,
            LanguagePair languagePair,
            Roles roleWhoLooksup)
        {
            return TranslationMemory.ProjectTMManager.Instance.AsyncLookup(lookupParams,
                lookupSessionId, languagePair, roleWhoLooksup);
        }

        public TranslationMemory.Common.TMHit[] Lookup(
            BasicLookupParams lookupParams,
            int matchThresholdOverride,
            string srcLang,
            string targetLang)
        {
            // The manager's Lookup takes a fifth argument that this interface does not expose; it
            // is always passed as null here.
            return TranslationMemory.ProjectTMManager.Instance.Lookup(
                lookupParams,
                matchThresholdOverride,
                srcLang,
                targetLang,
                null);
        }

        /// <summary>
        /// Subscribing twice attaches duplicate handlers, so each manager event would be re-raised
        /// twice. Pair every call with exactly one UnregisterLookupEvents.
        /// </summary>
        public void RegisterLookupEvents()
        {
            TranslationMemory.ProjectTMManager.Instance.LookupEnded += onLookupEnded;
            TranslationMemory.ProjectTMManager.Instance.LookupError += onLookupError;
            TranslationMemory.ProjectTMManager.Instance.LookupStarted += onLookupStarted;
            TranslationMemory.ProjectTMManager.Instance.HitReady += onHitReady;
        }

        public void UnregisterLookupEvents()
        {
            TranslationMemory.ProjectTMManager.Instance.LookupEnded -= onLookupEnded;
            TranslationMemory.ProjectTMManager.Instance.LookupError -= onLookupError;
            TranslationMemory.ProjectTMManager.Instance.LookupStarted -= onLookupStarted;
            TranslationMemory.ProjectTMManager.Instance.HitReady -= onHitReady;
        }

        /// <summary>
        /// The segment, client hits, source infos and session id are forwarded exactly as received.
        /// When no one has subscribed, the hit is dropped.
        /// </summary>
        private void onHitReady(Segment text, TranslationMemory.Common.TMHitClient[] tmhits, TranslationMemory.Common.LookupSourceInfo[] sourceInfos, int lookupSessionId)
        {
            if (HitReady != null)
            {
                HitReady(text, tmhits, sourceInfos, lookupSessionId);
            }
        }

        private void onLookupStarted(object sender, EventArgs e)
        {
            if (LookupStarted != null)
            {
                LookupStarted(sender, e);
            }
        }

        private void onLookupError(Exception e)
        {
            if (LookupError != null)
            {
                LookupError(e);
            }
        }

        private void onLookupEnded(int lookupSessionId)
        {
            if (LookupEnded != null)
            {
                LookupEnded(lookupSessionId);
            }
        }

        /// <summary>
        /// Create an IProjectFuzzyLookupProvider instance used for TM
        /// hits for QA fuzzy false matches.
        /// </summary>
        public IProjectFuzzyLookupProvider GetLookupProviderForQA()
        {
            // A new ProjectFuzzyLookupProvider is created on every call; nothing is cached.
            return new ProjectFuzzyLookupProvider();
        }

        /// <summary>
        /// tmFilter defaults to null and is forwarded as is; all six arguments reach the manager in
        /// the same order.
        /// </summary>
        public void BeginBatchLookup(
            int matchThresholdOverride,
            bool? adjustFuzzyHitOverride,
            string sourceLang,
            string targetLang,
            TMBatchLookupReason reason,
            TMLanguageFilter[] tmFilter = null
            )
        {
            TranslationMemory.ProjectTMManager.Instance.BeginBatchLookup(matchThresholdOverride,
                adjustFuzzyHitOverride, sourceLang, targetLang, reason, tmFilter);
        }

        /// <summary>
        /// This ends the batch on the shared manager, whichever provider instance began it.
        /// </summary>
        public void EndBatchLookup()
        {
            TranslationMemory.ProjectTMManager.Instance.EndBatchLookup();
        }

        public TranslationMemory.Common.TMHit[,][] BatchLookup(
            BatchLookupBestItem[] lookupItems,
            bool bestOnly,
            bool unambiguityCheck,
            int matchThresholdOverride,
            bool? adjustFuzzyHitOverride,
            LanguagePair languagePair,
            bool strictMatchOnly)
        {
            // The manager's BatchLookup takes two more arguments than this method exposes. They
            // are always filled with 0 and null, placed between matchThresholdOverride and
            // adjustFuzzyHitOverride.
            return TranslationMemory.ProjectTMManager.Instance.BatchLookup(lookupItems,
                bestOnly, unambiguityCheck, matchThresholdOverride, 0, null, adjustFuzzyHitOverride, languagePair, strictMatchOnly);
        }

        public TranslationMemory.Common.TMSettings GetTMSettingsForTMOrDefault(Guid guid)
        {
            // Settings are read through the manager's TMSettingsManager, not through the manager
            // itself.
            return TranslationMemory.ProjectTMManager.Instance.TMSettingsManager.GetTMSettingsForTMOrDefault(guid);
        }

        public TranslationMemory.Common.TMProjectInfoCollection GetProjectInfos()
        {
            return TranslationMemory.ProjectTMManager.Instance.GetProjectInfos();
        }
    }
}
