/*
 * Maps a fixed set of quick-filter ids to a search condition and a localized label. The
 * constructor fills a dictionary once, and the two lookups search it by id or by condition text.
 */
using RentaZo.Common;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.TabDocuments.Dashboard
{
    class ProjectSearchCommonFilters
    {
        //not localizable
        public const string ActiveProjects = "activeProjects";
        public const string AllProjects = "allProjects";
        public const string CustomerPortalProjects = "customerPortalProjects";
        public const string CustomerPortalProjectsInQuoting = "customerPortalProjectsInQuoting";
        public const string MyProjects = "myProjects";
        public const string NonDeliveredProjects = "nonDeliveredProjects";
        public const string ProjectsNeedingAttention = "projectsNeedingAttention";
        public const string RecentProjects = "recentProjects";

        /// <summary>
        /// Condition is query text for the project search and is null for the recent-projects
        /// filter.
        /// </summary>
        public class CommonFilter
        {
            public readonly string Condition;
            public readonly string Label;
            public CommonFilter(string condition, string label)
            {
                Condition = condition;
                Label = label;
            }
        }

        /// <summary>
        /// Returns null for an id that is not in the dictionary; a null id makes TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public CommonFilter RetrieveById(string id)
        {
            CommonFilter trash = null;
            commonFilterDictionary.TryGetValue(id, out trash);
            return trash;
        }

        public string RetrieveIdByCondition(string condition)
        {
            // SingleOrDefault yields a default pair when nothing matches, so the result is a null
            // key. Two filters with the same condition would throw InvalidOperationException.
            // Passing null returns recentProjects, the one entry with a null condition.
            return commonFilterDictionary.Where(f => f.Value.Condition == condition).SingleOrDefault().Key;
        }

        private Dictionary<string, CommonFilter> commonFilterDictionary = new Dictionary<string, CommonFilter>();

        public ProjectSearchCommonFilters()
        {
            initializeDictionary();
        }

        private void initializeDictionary()
        {
            // Each label is resolved once here and stored as a plain string for the life of the
            // instance.
            addCommonFilter(ActiveProjects, "status: not equals wrapped up AND no date restriction", "Dashboard.Functions.CommonFilters.AmongActiveProjects");
            addCommonFilter(AllProjects, "no date restriction", "Dashboard.Functions.CommonFilters.AmongAllProjects");
            addCommonFilter(CustomerPortalProjects, "type: customer portal", "Dashboard.Functions.CommonFilters.AmongCustomerPortalProjects");
            addCommonFilter(CustomerPortalProjectsInQuoting, "status: in quoting", "Dashboard.Functions.CommonFilters.AmongCustomerPortalProjectsInQuoting");
            addCommonFilter(MyProjects, "userlist: contains [me]", "Dashboard.Functions.CommonFilters.AmongMyProjects");
            addCommonFilter(NonDeliveredProjects, "all documents delivered: no", "Dashboard.Functions.CommonFilters.AmongNonDeliveredProjects");
            addCommonFilter(ProjectsNeedingAttention, "alerts: any", "Dashboard.Functions.CommonFilters.AmongProjectsNeedingAttention");
            addCommonFilter(RecentProjects, null, "Dashboard.Functions.CommonFilters.AmongRecentProjects");
        }

        private void addCommonFilter(string id, string condition, string labelResourceId)
        {
            string label = RentaZoResourceManager.Instance.GetTrickyString(labelResourceId, null);
            // Dictionary.Add throws on a repeated id, so every id constant must be distinct.
            commonFilterDictionary.Add(id, new CommonFilter(condition, label));
        }

    }
}
