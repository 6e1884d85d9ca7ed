/*
 * Reduces the statuses of translation jobs to one order status. Jobs come either as a flat list or
 * grouped by language. Both overloads first collapse the statuses to a distinct set, because the
 * rules only test which statuses occur. convertStatus then applies its checks in sequence, and a
 * later match overrides an earlier one.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway.HierarchicalView
{
    /// <summary>
    /// Segédosztály a státuszok meghatározására.
    /// </summary>
    internal static class StatusHelper
    {
        internal static CGOrderStatus GetStatus(IEnumerable<CGTranslationJobViewModel> items)
        {
            // Each job's SortableStatus.Value is cast to a job status.
            IEnumerable<CGTranslationJobStatus> OverAllData = items.Select(j => ((CGTranslationJobStatus)j.SortableStatus.Value)).Distinct();
            return convertStatus(OverAllData.Distinct());
        }

        internal static CGOrderStatus GetStatus(IEnumerable<CGLanguageGroupViewModel> items)
        {

            List<CGTranslationJobStatus> OverAllData = new List<CGTranslationJobStatus>();
            foreach (CGLanguageGroupViewModel languageGroup in items)
            {
                // Gathers the statuses from each group; the Distinct at the return then merges
                // them across groups.
                OverAllData.AddRange(languageGroup.Jobs.Select(j => ((CGTranslationJobStatus)j.SortableStatus.Value)).Distinct());
            }

            return convertStatus(OverAllData.Distinct());
        }

        private static CGOrderStatus convertStatus(IEnumerable<CGTranslationJobStatus> everyStatus)
        {
            // Stays New only if every status is New.
            CGOrderStatus status = CGOrderStatus.New;

            if (everyStatus.Any(s => s != CGTranslationJobStatus.New))
            {
                status = CGOrderStatus.InProgress;
            }
            // Any import, export or delivery failure turns the status into Warning. None of the
            // later checks can match while a failure is present, so Warning holds: {New,
            // ImportFailed} gives InProgress, then Warning.
            if (everyStatus.Any(s => s == CGTranslationJobStatus.ImportFailed || s == CGTranslationJobStatus.ExportFailed
                || s == CGTranslationJobStatus.DeliveryFailed))
            {
                status = CGOrderStatus.Warning;
            }
            // For an empty set every All check is true, so empty input passes through Cancelled
            // and Completed and ends as Delivered.
            if (everyStatus.All(s => s == CGTranslationJobStatus.Cancelled))
            {
                status = CGOrderStatus.Cancelled;
            }
            if (everyStatus.All(s => s == CGTranslationJobStatus.Completed) ||
                (everyStatus.All(s => s != CGTranslationJobStatus.Cancelled) && everyStatus.Any(s => s == CGTranslationJobStatus.Cancelled)))
            {
                status = CGOrderStatus.Completed;
            }
            // This is the last check, so it wins. {Delivered} gives Delivered, while a mix such as
            // {Completed, Delivered} stays InProgress.
            if (everyStatus.All(s => s == CGTranslationJobStatus.Delivered) ||
                (everyStatus.All(s => s != CGTranslationJobStatus.Cancelled) && everyStatus.Any(s => s == CGTranslationJobStatus.Cancelled)))
            {
                status = CGOrderStatus.Delivered;
            }
            return status;
        }
    }
}
