/*
 * Describes one handoff: a new Guid, creation time, deadline, role code, version number, package
 * file names and the documents it covered. The lists start empty and are filled through the
 * returned references, since their setters are private. DeliveryStatus is not stored but computed
 * from the documents on each read. CanBeCancelled is a one-way flag that starts true and can only
 * be turned off.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    [Serializable]
    public class HandoffHistoryEntry
    {
        private Guid id;
        public Guid Id
        {
            get
            {
                return id;
            }

            private set
            {
                id = value;
            }
        }

        private DateTime created;
        public DateTime Created
        {
            get
            {
                return created;
            }

            private set
            {
                created = value;
            }
        }

        private DateTime deadline;
        public DateTime Deadline
        {
            get
            {
                return deadline;
            }

            private set
            {
                deadline = value;
            }
        }

        private ushort role;
        public ushort Role
        {
            get
            {
                return role;
            }

            private set
            {
                role = value;
            }
        }

        private List<string> packageFileNames;

        public List<string> PackageFileNames
        {
            get
            {
                return packageFileNames;
            }
            private set
            {
                packageFileNames = value;
            }
        }

        /// <summary>
        /// Computed on every read, so it follows later changes to the document statuses.
        /// </summary>
        public HandoffDeliveryStatus DeliveryStatus
        {
            get
            {
                // Starts true, so an entry with no documents reports Delivered.
                bool allDelivered = true;
                foreach (HandoffHistoryDocumentInfo document in Documents)
                {
                    // Any PartiallyDelivered document returns at once and wins over NotDelivered
                    // ones. Example: NotDelivered then PartiallyDelivered gives
                    // PartiallyDelivered.
                    if (document.DeliveryStatus == HandoffDeliveryStatus.PartiallyDelivered)
                    {
                        return HandoffDeliveryStatus.PartiallyDelivered;
                    }
                    if (document.DeliveryStatus == HandoffDeliveryStatus.NotDelivered)
                    {
                        allDelivered = false;
                    }
                }
                // Reached only when no document is partial. Example: Delivered and NotDelivered
                // give NotDelivered, while two Delivered give Delivered.
                if (!allDelivered)
                {
                    return HandoffDeliveryStatus.NotDelivered;
                }
                return HandoffDeliveryStatus.Delivered;
            }
        }

        private List<HandoffHistoryDocumentInfo> documents;
        public List<HandoffHistoryDocumentInfo> Documents
        {
            get
            {
                return documents;
            }

            private set
            {
                documents = value;
            }
        }

        private bool canBeCancelled;
        public bool CanBeCancelled
        {
            get
            {
                return canBeCancelled;
            }
            // Setting true throws ArgumentException, while setting false again is allowed and
            // changes nothing more.
            set
            {
                if (value)
                {
                    throw new ArgumentException("This property can only be set false. Once it is false, it cannot be changed to true.");
                }
                canBeCancelled = value;
            }
        }

        private int handoffVersion;

        public int HandoffVersion
        {
            get
            {
                return handoffVersion;
            }

            private set
            {
                handoffVersion = value;
            }
        }

        public HandoffHistoryEntry(DateTime createTime, DateTime deadline, ushort role, int handoffVersion)
        {
            // Written to the field directly, because the property setter rejects true.
            canBeCancelled = true;
            // Each entry gets a fresh id, which HandoffDocumentInfoForRole copies as HandoffId
            // when it applies the entry.
            Id = Guid.NewGuid();
            Created = createTime;
            Deadline = deadline;
            Role = role;
            HandoffVersion = handoffVersion;

            // Both lists are created here, and the DeliveryStatus loop depends on Documents being
            // non-null.
            PackageFileNames = new List<string>();
            Documents = new List<HandoffHistoryDocumentInfo>();
        }
    }
}
