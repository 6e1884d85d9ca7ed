/*
 * Keeps one handler per VeldeViklation resource open in the project and merges their hits on
 * lookup. Open, update, close and removal callbacks from the base manager keep the handler list in
 * step with the base manager's resources, and updates and removals address handlers by index. When
 * none is open, a placeholder handler built from the default "VeldeVik" object is used. Lookups
 * run under the base lock, fill one shared highlight list and raise LookupError for each resource
 * that failed to load.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.VeldeViklation
{
    public class VeldeViklationManager : ResourceInProjectManager<VeldeViklationData>, IVeldeViklationManager
    {
        /// <summary>
        /// True while only the placeholder handler is present; the first real resource clears it.
        /// </summary>
        bool usingEmptyNonTransHandler;

        List<VeldeViklationHandler> veldeViklationHandlers = new List<VeldeViklationHandler>();

        public VeldeViklationManager()
            : base("VeldeVik")
        {
            // Seeds the placeholder so that lookups work before any resource opens.
            whenNoVeldeVikAreAvailable();
        }

        protected override void onAllResourcesClosed()
        {
            veldeViklationHandlers.Clear();
            whenNoVeldeVikAreAvailable();
        }

        protected override void onNewResourceAvailable(string objectId, VeldeViklationData data)
        {
            // Drops the placeholder before the first real handler is added.
            if (usingEmptyNonTransHandler)
            {
                usingEmptyNonTransHandler = false;
                veldeViklationHandlers.Clear();
            }
            veldeViklationHandlers.Add(new VeldeViklationHandler(data));
        }

        protected override void onResourceDataUpdated(string objectId, int index, VeldeViklationData data)
        {
            veldeViklationHandlers[index] = new VeldeViklationHandler(data);
        }

        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            veldeViklationHandlers.RemoveAt(index);
            // When the last real handler is removed, the placeholder is restored.
            if (veldeViklationHandlers.Count == 0)
            {
                whenNoVeldeVikAreAvailable();
            }
        }

        private void whenNoVeldeVikAreAvailable()
        {
            veldeViklationHandlers.Add(new VeldeViklationHandler(
                (VeldeViklationData)ResourceManager.Instance.GetHandler("VeldeVik").CreateDefaultResourceObject(null)));

            usingEmptyNonTransHandler = true;
        }

        public event AsyncLookupHandlerBase.ProcessingErrorDelegate LookupError;

        public VeldeViklatableHit[] Lookup(Segment segment, out List<Highlight> highlights, NonVeldeVikLookUpOptions nonVeldeVikLookUpOptions)
        {
            lock (lockObject)
            {
                // One highlight list is passed by ref to each handler in turn, so a handler may
                // add to it or replace it, and the caller gets whatever the last handler left.
                highlights = new List<Highlight>();
                List<VeldeViklatableHit> result = new List<VeldeViklatableHit>();
                foreach (VeldeViklationHandler trans in veldeViklationHandlers)
                {
                    List<VeldeViklatableHit> hits = trans.Lookup(segment, ref highlights, nonVeldeVikLookUpOptions);
                    if (hits != null && hits.Count > 0)
                    {
                        result.AddRange(hits);
                    }
                }
                // Each stored load error is raised through LookupError on every lookup, and hits
                // are still returned.
                if (resourceErrors != null)
                {
                    foreach (ResourceErrorInfo error in resourceErrors)
                    {
                        onLookupError(error.Exception);
                    }
                }

                // Returns an empty array, never null, when no handler finds anything.
                if (result.Count > 0) return result.ToArray(); else return new VeldeViklatableHit[0];
            }
        }

        private void onLookupError(Exception ex)
        {
            if (LookupError != null)
            {
                LookupError(ex);
            }
        }
    }
}
