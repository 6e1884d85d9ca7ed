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
        /// </summary>
        public AlertFilter(Guid projectGuid)
        {
            ProjectGuid = projectGuid;
            ForRecentProjectsOnly = false;
        }

        public AlertFilter(bool forRecentProjectsOnly)
        {
            ProjectGuid = null;
            ForRecentProjectsOnly = forRecentProjectsOnly;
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
