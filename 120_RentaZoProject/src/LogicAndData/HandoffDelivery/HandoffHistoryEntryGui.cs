/*
 * Plain settable snapshot of a history entry for display. The computed delivery status and cancel
 * flag are passed in as values, and the documents arrive already converted to
 * HandoffDocumentInfoGui items.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    public class HandoffHistoryEntryGui
    {
        public DateTime Created { get; set; }
        public DateTime Deadline { get; set; }
        public ushort Role { get; set; }
        public HandoffDeliveryStatus DeliveryStatus { get; set; }
        public List<string> PackageFileNames { get; set; }
        public List<HandoffDocumentInfoGui> Documents { get; set; }
        public bool CanBeCancelled { get; set; }

        public HandoffHistoryEntryGui(DateTime created, DateTime deadline, ushort role, HandoffDeliveryStatus deliveryStatus, bool canBeCancelled,
            List<string> packageFileNames, List<HandoffDocumentInfoGui> documents)
        {
            Created = created;
            Deadline = deadline;
            Role = role;
            DeliveryStatus = deliveryStatus;
            CanBeCancelled = canBeCancelled;
            // Stores the caller's list references, so later changes to those lists show up here.
            PackageFileNames = packageFileNames;
            Documents = documents;
        }
    }
}
