/*
 * Bundles archived e-mail history entries with their filter and maximum history count, all fixed
 * by the constructor.
 */
using System.Collections.Generic;
using RentaZo.Networking.Common.EMailNotification;

namespace RentaZo.Networking.Common.ServerProject.DocumentEmailNotifications
{
    public class DocumentArchivedNotificationData
    {
        /// <summary>
        /// Only the reference is readonly; the list stays mutable and is the same instance the
        /// caller passed in.
        /// </summary>
        public readonly List<ArchivedEmailHistoryInfo> ArchivedEmailHistoryInfos;

        public readonly DocumentNotificationItemFilter Filter;
        public readonly long MaxHistoryItemCount;

        public DocumentArchivedNotificationData(List<ArchivedEmailHistoryInfo> archivedEmailHistoryInfos, DocumentNotificationItemFilter filter, long maxHistoryItemCount)
        {
            this.ArchivedEmailHistoryInfos = archivedEmailHistoryInfos;
            this.Filter = filter;
            this.MaxHistoryItemCount = maxHistoryItemCount;
        }
    }
}
