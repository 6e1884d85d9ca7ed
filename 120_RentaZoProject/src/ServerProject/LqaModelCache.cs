using RentaZo.CoreStructures;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.LQA;
using RentaZo.Common.ResFx._Reconsider_;
using System;
using System.Linq;

namespace RentaZo.Project.ServerProject
{
    // Client-side cache for the LQA model. Recreating the model is very slow
    // because in OpenAllResources(), it deserializes a lot of resources,
    // recomputes sentence and token statitistics in datatables. Since opening
    // an LQA resource doesn't modify the resource, we can just keep the
    // previously opened model and return it when its underlying resources
    // haven't changed.
    internal class LqaModelCache
    {
        private readonly IProjectResourceRegistry resourceRegistry;
        private readonly ILqaManagerFactory lqaManagerFactory;
        private readonly IClientResourceManager clientResourceManager;
        private LQAModel cachedModel;
        private DateTime? cachedLastModified;

        public LqaModelCache(IProjectResourceRegistry resourceRegistry,
                             ILqaManagerFactory lqaManagerFactory,
                             IClientResourceManager clientResourceManager)
        {
            this.resourceRegistry = resourceRegistry;
            this.lqaManagerFactory = lqaManagerFactory;
            this.clientResourceManager = clientResourceManager;
        }

        public LQAModel Get()
        {
            // A null result (no resource list) still counts as a key, so a model built while the
            // list was null is reused until the list appears.
            var latest = GetLatestModificationdDate(resourceRegistry);
            // Any difference in the newest timestamp, older or newer, forces a rebuild; the model
            // is kept after the manager is disposed.
            if (cachedModel == null || cachedLastModified != latest)
            {
                using (ILqaManager lqaManager = lqaManagerFactory.Create(resourceRegistry))
                {
                    lqaManager.OpenAllResources(resourceRegistry, null);
                    cachedModel = lqaManager.Model;
                    cachedLastModified = latest;
                }
            }

            return cachedModel;
        }

        public void Clear()
        {
            cachedModel = null;
            cachedLastModified = null;
        }

        // Returns the newest last modification time of all the LQA resources
        // in lqaResources.
        internal DateTime? GetLatestModificationdDate(IProjectResourceRegistry lqaResources)
        {
            var resources = lqaResources.GetResources();
            if (resources == null)
                return null;
            var lastModifiedTimes =
                resources.Select(r => (DateTime?)clientResourceManager.GetDataTimeStamp(
                                                    r.Url, "LQA", r.Guid));
            // Select never returns null, so this check never fires.
            if (lastModifiedTimes == null)
                return null;
            // DefaultIfEmpty yields one null for an empty list, so no resources give null rather
            // than an exception.
            return lastModifiedTimes.DefaultIfEmpty().Max();
        }
    }
}
