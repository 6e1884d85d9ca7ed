/*
 * Wraps one document history record for display, turning its raw fields into localized text. The
 * action label comes from resource keys chosen by item type, and a sub-vendor prefix is added when
 * the record has a sub-vendor group. User names are looked up in the shared project details by
 * GUID. The static constructor loads the prefix and fallback name once for all instances.
 */
using System;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
    class DocumentHistoryItemViewModel
    {
        private static string subVendorPrefix;
        private static string subVendorUserName;

        static DocumentHistoryItemViewModel()
        {
            // The trailing space lets the prefix be joined straight onto the action label in
            // Action.
            subVendorPrefix = RentaZoResourceManager.Instance.GetTrickyString("DocHistory.SVPrefix") + " ";
            subVendorUserName = RentaZoResourceManager.Instance.GetTrickyString("DocHistory.SVUserName");
        }

        private readonly DocumentHistoryItemInfo historyItem;
        private readonly ClientServerProjectDetailedInfo projectDetailedInfo;
        private readonly DocumentHistoryDetailsBase details;

        public DocumentHistoryItemViewModel(DocumentHistoryItemInfo historyItem, DocumentHistoryDetailsBase details, ClientServerProjectDetailedInfo projectDetailedInfo)
        {
            this.historyItem = historyItem;
            this.projectDetailedInfo = projectDetailedInfo;
            this.details = details;
        }

        public string ModifierUserName
        {
            get { return GetUserName(historyItem.ModifierUserGuid); }
        }

        public string TimeStamp
        {
            get { 
                var localTimestamp = historyItem.TimeStamp;
                // Converts to local time before formatting with the current culture's default
                // DateTime text.
                localTimestamp = localTimestamp.ToLocalTime();
                return localTimestamp.ToString();
            }
        }

        public string DocumentName
        {
            get { return historyItem.DocumentOrDivisionName; }
        }

        public string Action
        {
            get
            {
                string actionStringId;
                if (historyItem.ItemType == DocumentHistoryItemType.AssignmentChange)
                {
                    actionStringId = RentaZoResourceManager.Instance.GetTrickyString(string.Format("DocHistory.Actions.{0}", "AssignmentChange"));
                }
                else if (historyItem.ItemType == DocumentHistoryItemType.DocumentImport)
                {
                    // Import items need their details to be a DocumentImportHistoryDetails; with
                    // any other type the as-cast yields null and reading Reimport throws.
                    if ((details as DocumentImportHistoryDetails).Reimport)
                    {
                        actionStringId = RentaZoResourceManager.Instance.GetTrickyString("DocHistory.Actions.DocumentReimport");
                    }
                    else
                    {
                        actionStringId = RentaZoResourceManager.Instance.GetTrickyString("DocHistory.Actions.DocumentImport");
                    }
                }
                else
                {
                    // The key is built from the enum name, so an item type X reads
                    // "DocHistory.Actions.X".
                    actionStringId = RentaZoResourceManager.Instance.GetTrickyString(string.Format("DocHistory.Actions.{0}", historyItem.ItemType));
                }

                return (historyItem.ModifierSVGroupGuid.HasValue ? subVendorPrefix : string.Empty) + actionStringId;
            }
        }

        public DocumentHistoryItemType ItemType
        {
            get { return this.historyItem.ItemType; }
        }

        public DocumentHistoryDetailsBase Details
        {
            get { return this.details; }
        }

        public string GetUserName(Guid? userGuid)
        {
            // A GUID missing from the lookup returns null and falls back to the sub-vendor user
            // name; a null GUID gives "n/a".
            if (userGuid.HasValue)
                return projectDetailedInfo.ServerProjectDocumentHistoryItems.GetNameByGuid(userGuid.Value) ?? subVendorUserName;
            return "n/a";
        }
    }
}
