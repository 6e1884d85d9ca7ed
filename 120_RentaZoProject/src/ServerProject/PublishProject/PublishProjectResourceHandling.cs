using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx;
using RentaZo.Muse.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.ServerProject.PublishProject
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, PublishResourcesHtmlControl.) The resources of
    /// a project being published: the local ones, which the user may publish along with it, and those that
    /// stand on another server than the target one. LocalResourcesToPublish holds the user's choice per
    /// local resource.
    /// </summary>
    public class PublishProjectResourceHandling
    {
        /// <summary>
        /// A light resource (segmentation rules, QA settings, ...) the project uses.
        /// </summary>
        public class PPLightResInfo
        {
            public PPLightResInfo(ResourceRef resourceRef, string resourceTypeString)
            {
                ResourceRef = resourceRef;
                ResourceTypeString = resourceTypeString;
            }

            public ResourceRef ResourceRef { get; private set; }

            public string ResourceTypeString { get; private set; }
        }

        public List<TMGlobalInfo> LocalTMs { get; } = new List<TMGlobalInfo>();
        public List<TBGlobalInfo> LocalTBs { get; } = new List<TBGlobalInfo>();
        public List<CorpusInfo> LocalRDs { get; } = new List<CorpusInfo>();
        public List<MuseInfo> LocalMuses { get; } = new List<MuseInfo>();
        public List<PPLightResInfo> LocalLightRes { get; } = new List<PPLightResInfo>();

        public List<TMGlobalInfo> DifferentServerTMs { get; } = new List<TMGlobalInfo>();
        public List<TBGlobalInfo> DifferentServerTBs { get; } = new List<TBGlobalInfo>();
        public List<CorpusInfo> DifferentServerRDs { get; } = new List<CorpusInfo>();
        public List<PPLightResInfo> DifferentServerLightRes { get; } = new List<PPLightResInfo>();

        /// <summary>
        /// The local resources the user chose to publish (true) or not (false), by resource Guid.
        /// </summary>
        public Dictionary<Guid, bool> LocalResourcesToPublish { get; } = new Dictionary<Guid, bool>();

        public bool HasLocalTMTBRDMuses()
        {
            return LocalTMs.Any() || LocalTBs.Any() || LocalRDs.Any() || LocalMuses.Any();
        }

        public bool HasLocalLightRes()
        {
            return LocalLightRes.Any();
        }

        public bool HasResourcesDifferentServer()
        {
            return DifferentServerTMs.Any() || DifferentServerTBs.Any() || DifferentServerRDs.Any() || DifferentServerLightRes.Any();
        }
    }
}
