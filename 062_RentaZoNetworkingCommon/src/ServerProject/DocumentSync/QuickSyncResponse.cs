using Bridarix.Utils.Serialization;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using System.Runtime.CompilerServices;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// The server may handle various different situations that differ from normal Document sync at various levels.
    /// 
    /// !! It is the caller's responsibility to check .Accepted flags when the QuickSyncResponse is being processed and act accordingly.
    /// 
    /// The main reason for not processing sub-results in QuickSyncResponse is legacy: the entire (full)  sync request instantly rejects requests from builds < 12310,
    /// which prompts recompilation of addins with the new server API, otherwise those addins would mess up user projects. In Quick Sync, the downgrade is taken
    /// care of in the UpgradeProject method and the lack of an idle sync triggering, so that old clients may connect.
    /// 
    /// It is believed that sub-handling of results might make the Quick Sync infrastructure more complicated for what its worth, though it would be perfectly possible.
    /// </summary>
    public class QuickSyncResponse : ICompactSerializable
    {
        /// <summary>
        /// Accepted is flag 2; the Rejected* and *SettingsChanged booleans are flags 3 to 9 and are
        /// independent, so a response may carry several at once.
        /// </summary>
        public bool Accepted;

        public bool RejectedSplitJoin;
        public bool RejectedTooManyChanges;
        public bool RejectedServerBusy;
        public bool RejectedAssignmentProblem;
        public bool RejectedLQAModelChanged;
        public bool SourceEditingSettingsChanged;
        public bool SegmentLockingToggleSettingsChanged;

        public List<QuickSyncServerDocumentChanges> Documents = new List<QuickSyncServerDocumentChanges>();

        public QuickSyncResponse()
        { }

        /// <summary>
        /// Flag numbers are part of the wire format: renumbering or reusing one makes existing
        /// peers misread the response.
        /// </summary>
        public virtual void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
            if (Documents != null && Documents.Count > 0) ch.SetFlag(1);
            if (this.Accepted) ch.SetFlag(2);
            if (this.RejectedSplitJoin) ch.SetFlag(3);
            if (this.RejectedTooManyChanges) ch.SetFlag(4);
            if (this.RejectedServerBusy) ch.SetFlag(5);
            if (this.RejectedAssignmentProblem) ch.SetFlag(6);
            if (this.RejectedLQAModelChanged) ch.SetFlag(7);
            if (this.SourceEditingSettingsChanged) ch.SetFlag(8);
            if (this.SegmentLockingToggleSettingsChanged) ch.SetFlag(9);

            // Documents are serialized only when flag 1 is set, and follow the header directly.
            ch.SaveFlags();
            if (Documents != null && Documents.Count > 0) 
                buf.CompactSaveArray(this.Documents, false);
        }

        public QuickSyncResponse(ByteBuffer buf)
        {
            // The order of flag reads does not matter; only the Documents array consumes bytes
            // after the header.
            CompactSerializationHelper ch = new CompactSerializationHelper(buf);
            this.Accepted = ch.IsFlagSet(2);

            this.RejectedSplitJoin = ch.IsFlagSet(3);

            this.RejectedTooManyChanges = ch.IsFlagSet(4);

            this.RejectedServerBusy = ch.IsFlagSet(5);
            this.RejectedAssignmentProblem = ch.IsFlagSet(6);
            this.RejectedLQAModelChanged = ch.IsFlagSet(7);
            this.SourceEditingSettingsChanged = ch.IsFlagSet(8);
            this.SegmentLockingToggleSettingsChanged = ch.IsFlagSet(9);

            // With flag 1 clear, Documents stays the empty list from the initializer rather than
            // null.
            if (ch.IsFlagSet(1)) this.Documents =
                new List<QuickSyncServerDocumentChanges>(
                    buf.CreateAndCompactLoadArray(false,
                        (b) => new QuickSyncServerDocumentChanges(b)));
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }

    }
}
