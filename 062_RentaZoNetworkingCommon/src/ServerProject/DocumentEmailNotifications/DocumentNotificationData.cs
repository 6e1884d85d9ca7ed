/*
 * Bundles e-mail history entries with their filter and maximum history count; the constructor sets
 * each readonly field once.
 */
using System.Collections.Generic;
using RentaZo.Networking.Common.EMailNotification;

namespace RentaZo.Networking.Common.ServerProject.DocumentEmailNotifications
{
    public class DocumentNotificationData
    {
        /// <summary>
        /// The stored list is the caller's own instance, and readonly does not stop items from
        /// being added or removed.
        /// </summary>
        public readonly List<EMailHistoryInfo> EmailHistoryInfos;

        public readonly DocumentNotificationItemFilter Filter;
        public readonly long MaxHistoryItemCount;

        public DocumentNotificationData(List<EMailHistoryInfo> emailHistoryInfos, DocumentNotificationItemFilter filter, long maxHistoryItemCount)
        {
            this.EmailHistoryInfos = emailHistoryInfos;
            this.Filter = filter;
            this.MaxHistoryItemCount = maxHistoryItemCount;
        }
    }
}
