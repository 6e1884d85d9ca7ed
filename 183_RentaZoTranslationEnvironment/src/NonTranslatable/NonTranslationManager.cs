/*
 * Keeps one lookup handler per nontranslatable list open in the project and answers lookups by
 * merging the hits from every handler. The base resource manager sends open, update, close and
 * removal callbacks, and updates and removals pick the handler by the index it passes. When no
 * list is open, a single placeholder handler built from the default "NonTrans" resource object
 * stands in, so Lookup always has at least one handler. Lookups run under the base class's lock
 * and raise LookupError once for each resource that failed to load. New entries are written to the
 * registry's primary resource and saved through the client resource manager.
 */
using System;
using System.Collections.Generic;
using RentaZo.TranslationEnvironment.NonTranslation;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common;
using RentaZo.Common.Core;
using RentaZo.Framework;

namespace RentaZo.TranslationEnvironment.NonTranslatable
{
    public class NonTranslationManager : ResourceInProjectManager<NonTranslatableData>, INonTranslationManager
    {
        /// <summary>
        /// True while the list holds only the placeholder handler; the first real resource clears
        /// it.
        /// </summary>
        bool usingEmptyNonTransHandler;

        /// <summary>
        /// Positions follow the indexes the base class passes to the update and removal callbacks.
        /// </summary>
        List<NonTranslationHandler> nonTranslationHandlers = new List<NonTranslationHandler>();

        ProjectResourceRegistry nonTransResources;

        public NonTranslationManager(ProjectResourceRegistry nonTransResources)
            : base("NonTrans")
        {
            // Seeds the placeholder so that lookups made before any resource opens still go
            // through a handler.
            whenNoNonTransAreAvailable();
            this.nonTransResources = nonTransResources;
        }

        protected override void onAllResourcesClosed()
        {
            nonTranslationHandlers.Clear();
            whenNoNonTransAreAvailable();
        }

        protected override void onNewResourceAvailable(string objectId, NonTranslatableData data)
        {
            // Removes the placeholder before the first real handler is added, so its hits never
            // mix with those of loaded lists.
            if (usingEmptyNonTransHandler)
            {
                usingEmptyNonTransHandler = false;
                nonTranslationHandlers.Clear();
            }
            nonTranslationHandlers.Add(new NonTranslationHandler(data));
        }

        protected override void onResourceDataUpdated(string objectId, int index, NonTranslatableData data)
        {
            // Replaces the handler rather than changing it, so the handler is rebuilt from the new
            // data.
            nonTranslationHandlers[index] = new NonTranslationHandler(data);
        }

        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            nonTranslationHandlers.RemoveAt(index);
            // After the last real list is removed, the placeholder comes back.
            if (nonTranslationHandlers.Count == 0)
            {
                whenNoNonTransAreAvailable();
            }
        }

        /// <summary>
        /// Builds the handler from the default object created by the "NonTrans" resource handler
        /// and sets the flag so that the next real resource replaces it.
        /// </summary>
        private void whenNoNonTransAreAvailable()
        {
            nonTranslationHandlers.Add(new NonTranslationHandler(
                (NonTranslatableData)ResourceManager.Instance.GetHandler("NonTrans").CreateDefaultResourceObject(null)));
            usingEmptyNonTransHandler = true;
        }

        public event ActiveObjectBase.ProcessingErrorDelegate LookupError;

        public NonTranslatableHit[] Lookup(Segment segment)
        {
            // lockObject comes from the base class, so lookups are serialised with the resource
            // callbacks that use it.
            lock (lockObject)
            {
                List<NonTranslatableHit> result = new List<NonTranslatableHit>();
                foreach (NonTranslationHandler trans in nonTranslationHandlers)
                {
                    NonTranslatableHit[] hits = trans.Lookup(segment);
                    if (hits != null && hits.Length > 0)
                    {
                        result.AddRange(hits);
                    }
                }
                // Stored load errors are re-raised on every lookup, one LookupError call per
                // error, and do not stop the hits being returned.
                if (resourceErrors != null)
                {
                    foreach (ResourceErrorInfo error in resourceErrors)
                    {
                        onLookupError(error.Exception);
                    }
                }
                // Never returns null; when no handler has hits, the result is an empty array.
                if (result.Count > 0) return result.ToArray(); else return new NonTranslatableHit[0];
            }
        }

        private void onLookupError(Exception ex)
        {
            if (LookupError != null)
            {
                LookupError(ex);
            }
        }

        public SaveResult AddNonTranslatableToPrimaryNonTrans(string nontrans)
        {
            // Checked before taking the lock, and throws when the project has neither a loaded nor
            // a failed list.
            if (resources.Count == 0 && resourceErrors.Count == 0)
            {
                throw new InvalidOperationException("There are no nontranslatable lists assigned to the project.");
            }
            ResourceRef resource;
            SaveResult result;
            lock (lockObject)
            {
                resource = nonTransResources.GetPrimaryResource();
                foreach (ResourceInUseInfo resourceInUse in resources)
                {
                    // A resource counts as the primary one only when both Url and Guid match.
                    if (resourceInUse.ResourceRef.Url == resource.Url && resourceInUse.ResourceRef.Guid == resource.Guid)
                    {
                        // The entry is added to the in-memory data first, and then the whole data
                        // object is saved under the "NonTrans" type.
                        resourceInUse.ResourceData.AddNew(nontrans);
                        result = GlobalServiceManager.Instance.BaseServices.ClientResourceManager.SaveData(resource.Url,
                            "NonTrans", resource.Guid, resourceInUse.ResourceData);
                        return result;
                    }
                }
                // If the primary list failed to load, its stored exception is rethrown instead of
                // a generic one.
                foreach (ResourceErrorInfo resourceError in resourceErrors)
                {
                    if (resourceError.ResourceRef.Url == resource.Url && resourceError.ResourceRef.Guid == resource.Guid)
                    {
                        throw resourceError.Exception;
                    }
                }
                throw new ApplicationException("The primary resource is not found.");
            }
        }
    }
}
