/*
 * Carries one translation row that the server sends back after a sync, tagged with the reason it
 * was sent back, plus the losing row when a conflict was merged. CompactSave writes a flags header
 * that encodes the reason and whether a lost row follows, then the current row and the optional
 * lost row. The buffer constructor reads these back in the same order.
 */
using System;

using RentaZo.CoreStructures;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// Class representing the difference between the state of a row on the server
    /// and the resulting state after a synchronization (by design, these could differ)
    /// </summary>
    public class DocumentSyncRowResult : ICompactSerializable
    {
        public enum ReasonForSendingBack
        {
            Rejected,
            ConflictAcceptedMerged,
            SilentMerge,
            ChangedOnServer,
        }

        public readonly ReasonForSendingBack Reason;

        public readonly TranslationRowImpl CurrentRow;

        /// <summary>
        /// Used only when Reason==ConflictAcceptedMerged
        /// </summary>
        public readonly TranslationRowImpl ConflictLostRow;

        public DocumentSyncRowResult(ReasonForSendingBack reason, TranslationRowImpl currentRow, TranslationRowImpl conflictLostRow = null)
        {
            // A lost row must be given exactly when the reason is ConflictAcceptedMerged. For
            // example, Rejected with a lost row throws, and so does ConflictAcceptedMerged without
            // one.
            if ((reason == ReasonForSendingBack.ConflictAcceptedMerged) != (conflictLostRow != null))
                throw new ArgumentException("conflictLostRow must be specified only for ConflictAcceptedMerged");
            this.Reason = reason;
            this.CurrentRow = currentRow;
            this.ConflictLostRow = conflictLostRow;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf, false, false);
            if (this.ConflictLostRow != null) ch.SetFlag(1);
            // The reason is packed into flags 2 and 3: ChangedOnServer sets neither, Rejected sets
            // only 2, ConflictAcceptedMerged sets only 3 and SilentMerge sets both. The buffer
            // constructor decodes the same table, so the two must change together.
            if (this.Reason != ReasonForSendingBack.ChangedOnServer)
            {
                if (this.Reason == ReasonForSendingBack.ConflictAcceptedMerged)
                    ch.SetFlag(3);
                else if (this.Reason == ReasonForSendingBack.Rejected)
                    ch.SetFlag(2);
                else if (this.Reason == ReasonForSendingBack.SilentMerge)
                {
                    ch.SetFlag(2);
                    ch.SetFlag(3);
                }
            }
            ch.SaveFlags();
            // CurrentRow is written unconditionally, so it must be non-null here; the lost row
            // follows it in the stream.
            this.CurrentRow.CompactSave(buf);
            if (this.ConflictLostRow != null) this.ConflictLostRow.CompactSave(buf);
        }

        public DocumentSyncRowResult(ByteBuffer buf)
        {
            CompactSerializationHelper ch = new CompactSerializationHelper(buf);
            if (!ch.IsFlagSet(2) && !ch.IsFlagSet(3))
                this.Reason = ReasonForSendingBack.ChangedOnServer;
            else if (!ch.IsFlagSet(2) && ch.IsFlagSet(3))
                this.Reason = ReasonForSendingBack.ConflictAcceptedMerged;
            else if (ch.IsFlagSet(2) && !ch.IsFlagSet(3))
                this.Reason = ReasonForSendingBack.Rejected;
            else if (ch.IsFlagSet(2) && ch.IsFlagSet(3))
                this.Reason = ReasonForSendingBack.SilentMerge;
            this.CurrentRow = new TranslationRowImpl(buf);
            // Flag 1 is set only when a lost row was saved, so it alone decides whether a second
            // row is read.
            if (ch.IsFlagSet(1))
                this.ConflictLostRow = new TranslationRowImpl(buf);
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
    }
}
