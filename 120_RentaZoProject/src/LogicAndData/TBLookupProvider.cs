/*
 * Wraps the project termbase manager singleton in the ITBLookupProvider interface. Single, async
 * and batch lookups go straight to ProjectTBManager.Instance. The manager's four lookup events
 * come back out through this object's own events once RegisterLookupEvents has subscribed to them.
 * The class keeps no lookup state, so every instance works against the same termbases.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Common.Project;
using RentaZo.Common;
using ITBLookupProvider = RentaZo.TranslationEnvironment.Common.ITBLookupProvider;
using ITermbaseForQAProvider = RentaZo.TranslationEnvironment.Common.ITermbaseForQAProvider;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.LogicAndData
{
    internal class TBLookupProvider : ITBLookupProvider
    {
        public event RentaZo.Termbase.Common.TBHitDelegate HitReady;
        public event EventHandler LookupStarted;
        public event RentaZo.Termbase.Common.TBLookupEndedDelegate LookupEnded;
        public event RentaZo.Termbase.Common.TBLookupErrorDelegate LookupError;

        public bool AsyncLookup(Segment segment, int lookupSessionId, LanguagePair languagePair)
        {
            return Termbase.ProjectTBManager.Instance.AsyncLookup(segment, lookupSessionId, languagePair);
        }

        public Termbase.Common.TBHit[] Lookup(Segment actSeg, LanguagePair languagePair)
        {
            return Termbase.ProjectTBManager.Instance.Lookup(actSeg, languagePair);
        }

        /// <summary>
        /// Each call adds another set of handlers to the singleton, so registering twice raises
        /// every event twice. The singleton also holds a reference to this instance until
        /// UnregisterLookupEvents removes the handlers.
        /// </summary>
        public void RegisterLookupEvents()
        {
            Termbase.ProjectTBManager.Instance.LookupEnded += onLookupEnded;
            Termbase.ProjectTBManager.Instance.LookupError += onLookupError;
            Termbase.ProjectTBManager.Instance.LookupStarted += onLookupStarted;
            Termbase.ProjectTBManager.Instance.HitReady += onHitReady;
        }

        public void UnregisterLookupEvents()
        {
            Termbase.ProjectTBManager.Instance.LookupEnded -= onLookupEnded;
            Termbase.ProjectTBManager.Instance.LookupError -= onLookupError;
            Termbase.ProjectTBManager.Instance.LookupStarted -= onLookupStarted;
            Termbase.ProjectTBManager.Instance.HitReady -= onHitReady;
        }

        /// <summary>
        /// When nobody has subscribed to HitReady, the null check drops the hit; the other three
        /// handlers follow the same pattern.
        /// </summary>
        private void onHitReady(Termbase.Common.TBHitWithTopics[] tbhits, int lookupSessionId)
        {
            if (HitReady != null)
            {
                HitReady(tbhits, lookupSessionId);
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

        public bool HasTermbase
        {
            // This inverts IsTBListEmpty, so it is false while the manager lists no termbases.
            get { return !Termbase.ProjectTBManager.Instance.IsTBListEmpty(); }
        }

        public ITermbaseForQAProvider GetLookupProviderForQA()
        {
            // A new QATBLookupProvider is created on every call; nothing is cached.
            return new QATBLookupProvider();
        }

        /// <summary>
        /// The begin, batch and end calls keep no state in this class. Each one is passed to the
        /// same ProjectTBManager.Instance, so any pairing between them is held there.
        /// </summary>
        public void BeginBatchLookup(
            Termbase.TBLookupSettings settings,
            byte reason,
            bool lookupForQA)
        {
            Termbase.ProjectTBManager.Instance.BeginBatchLookup(settings, reason, lookupForQA);
        }

        public void EndBatchLookup()
        {
            Termbase.ProjectTBManager.Instance.EndBatchLookup();
        }

        public Termbase.Common.TBHit[,][] BatchLookup(
            Termbase.Common.TBBatchLookupItem[] lookupItems,
            bool sourceTermLookup)
        {
            return Termbase.ProjectTBManager.Instance.BatchLookup(lookupItems, sourceTermLookup);
        }
    }
}
