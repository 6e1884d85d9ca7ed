using Bridarix.Utils.Serialization;
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Unfiltered by default: no project and not limited to recent projects.
    /// </summary>
    [Serializable]
    public class AlertFilter
    {
        public readonly Guid? ProjectGuid;
        public readonly bool ForRecentProjectsOnly;

        public AlertFilter()
        {
        }

        /// <summary>
        /// Filters by a single project. The recent-projects limit is forced off here.
        /// (The parameter names are the ones 120's AlertDownloadProxy passes.)
        /// </summary>
        public AlertFilter(Guid serverProjectId)
        {
            ProjectGuid = serverProjectId;
            ForRecentProjectsOnly = false;
        }

        /// <summary>The alerts of the projects still active (the recent ones), or of all.</summary>
        public AlertFilter(bool activeOnly)
        {
            ProjectGuid = null;
            ForRecentProjectsOnly = activeOnly;
        }
    }

    /// <summary>
    /// Paged form of the filter. It sets no limits itself, so SkipCount and MaxEventCount start at
    /// zero unless the caller sets them.
    /// </summary>
    public class AlertFilterPaginated
    {
        public int SkipCount { get; set; }
        public int MaxEventCount { get; set; }
        public bool ForRecentProjectsOnly { get; set; }
        public Guid? ProjectId { get; set; }

        public AlertFilterPaginated()
        { }
    }
}
