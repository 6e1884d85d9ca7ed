/*
 * Extends the base document identity with up to three per-role records. They are held in the
 * Translator, Reviewer1 and Reviewer2 slots and chosen by the role codes 1000, 2000 and 3000.
 * UpdateWithNewInfoForRole creates a slot on first use and applies a history entry to it,
 * GetInfoForRole reads a slot, and RemoveInfoForRole clears one. A slot stays null until its first
 * update, so readers must expect null. Any other role code throws ArgumentException in all three
 * methods.
 */
using System;
using System.Windows;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    [Serializable]
    public class HandoffDocumentInfo : HandoffDocumentInfoBase
    {
        /// <summary>
        /// Null until the first update for role 1000, and set only inside this class.
        /// </summary>
        private HandoffDocumentInfoForRole translator;
        public HandoffDocumentInfoForRole Translator
        {
            get
            {
                return translator;
            }
            private set
            {
                translator = value;
            }
        }

        private HandoffDocumentInfoForRole reviewer1;
        public HandoffDocumentInfoForRole Reviewer1
        {
            get
            {
                return reviewer1;
            }
            private set
            {
                reviewer1 = value;
            }
        }

        private HandoffDocumentInfoForRole reviewer2;
        public HandoffDocumentInfoForRole Reviewer2
        {
            get
            {
                return reviewer2;
            }
            private set
            {
                reviewer2 = value;
            }
        }

        #region Constructors

        public HandoffDocumentInfo(Guid docId, string docName, bool docIsView, string langShortName)
            : base(docId, docName, docIsView, langShortName)
        {

        }

        public HandoffDocumentInfo(HandoffDocumentInfoBase otherDocInfo)
            : base(otherDocInfo)
        {

        }

        #endregion

        /// <summary>
        /// Returns the slot as it is, which is null for a role that was never updated or has been
        /// removed.
        /// </summary>
        public HandoffDocumentInfoForRole GetInfoForRole(ushort handoffRole)
        {
            switch (handoffRole)
            {
                case 1000:
                    return Translator;
                case 2000:
                    return Reviewer1;
                case 3000:
                    return Reviewer2;
                default:
                    throw new ArgumentException("unexpected case");
            }
        }

        public void UpdateWithNewInfoForRole(HandoffHistoryEntry handoffHistoryEntry, HandoffHistoryDocumentInfo handoffHistoryDocumentInfo)
        {
            // Checked before the role switch, so a null document info throws ArgumentNullException
            // even when the role code is unknown.
            if (handoffHistoryDocumentInfo == null)
            {
                throw new ArgumentNullException();
            }

            switch (handoffHistoryEntry.Role)
            {
                case 1000:
                    // The first entry for a role creates an empty record, so after the update
                    // below its previous user is null. Example: a new slot and an entry assigning
                    // A give current A and previous null.
                    if (Translator == null)
                        Translator = new HandoffDocumentInfoForRole();

                    Translator.UpdateWithChanges(handoffHistoryDocumentInfo, handoffHistoryEntry);
                    break;
                case 2000:
                    if (Reviewer1 == null)
                        Reviewer1 = new HandoffDocumentInfoForRole();

                    Reviewer1.UpdateWithChanges(handoffHistoryDocumentInfo, handoffHistoryEntry);
                    break;
                case 3000:
                    if (Reviewer2 == null)
                        Reviewer2 = new HandoffDocumentInfoForRole();

                    Reviewer2.UpdateWithChanges(handoffHistoryDocumentInfo, handoffHistoryEntry);
                    break;
                default:
                    throw new ArgumentException("unexpected case");
            }
        }


        /// <summary>
        /// Clearing a slot drops its user history, and a later update starts a new record whose
        /// previous user is null.
        /// </summary>
        internal void RemoveInfoForRole(ushort roleToRemove)
        {
            switch (roleToRemove)
            {
                case 1000:
                    Translator = null;
                    break;
                case 2000:
                    Reviewer1 = null;
                    break;
                case 3000:
                    Reviewer2 = null;
                    break;
                default:
                    throw new ArgumentException("unexpected case");
            }
        }
    }
}
