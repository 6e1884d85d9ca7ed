/*
 * Wraps the list of per-document client change records sent for a quick sync. CompactSave writes
 * one flags header, where flag 1 marks a non-empty list, and then the documents. The buffer
 * constructor reads the same layout and builds each entry through the
 * QuickSyncClientDocumentChanges buffer constructor.
 */
using Bridarix.Utils.Serialization;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using Bridarix.Utils;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// Tartalmazza, hogy a kliens milyen aktív anyagokkal rendelkezik a szerveren.
    /// </summary>
    public class QuickSyncRequest : ICompactSerializable
    {
        /// <summary>
        /// Tartalmazza a kliens-oldali változásokat a szerver-oldali aktív anyagokkal kapcsolatban.
        /// <seealso cref="QuickSyncClientDocumentChanges" />
        /// </summary>
        public List<QuickSyncClientDocumentChanges> Documents = new List<QuickSyncClientDocumentChanges>();

        public QuickSyncRequest()
        { }

        public virtual void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper ch = 
                new CompactSerializationHelper(buf, false, false);
            // A null or empty list sets no flag and writes no array, so on loading both come back
            // as the empty list from the field initializer.
            if (Documents != null && Documents.Count > 0) ch.SetFlag(1);
            ch.SaveFlags();
            if (Documents != null && Documents.Count > 0) 
                buf.CompactSaveArray(this.Documents, false);
        }

        public QuickSyncRequest(ByteBuffer buf)
        {
            CompactSerializationHelper ch =
                new CompactSerializationHelper(buf);
            if (ch.IsFlagSet(1)) this.Documents =
                new List<QuickSyncClientDocumentChanges>(
                    buf.CreateAndCompactLoadArray(false,
                        (b) => new QuickSyncClientDocumentChanges(b)));
            // Moves past any skip region that the header announces before returning.
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
    }
}
