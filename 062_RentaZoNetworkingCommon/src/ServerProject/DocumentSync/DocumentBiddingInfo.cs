using System;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
    /// <summary>
    /// Wire layout is a flag header, a two-byte Role and one BiddingStatus byte; the loading
    /// constructor must read fields in exactly this order.
    /// </summary>
    [Serializable]
    public class DocumentBiddingInfo : Bridarix.Utils.Serialization.ICompactSerializable
    {
        /// <summary>
        /// The role ID of documentrole - valid only if UserCanBid == true.
        /// Note: ushort is serialized as nbyteuint2
        /// global::bridarix.protocol.documentsync.DocumentRole
        /// </summary>
        public ushort Role;
        /// <summary>
        /// True if the user is on the bidder list for this document - valid only for GetBidderList 
        /// </summary>
        public bool UserCanBid;
        /// <summary>
        /// True if bidding information was rejected - valid only for SendBack
        /// </summary>
        public bool Rejected;
        /// <summary>
        /// Current translator's bidding status - we send this information back to the users from RentaZo.Network.Common.ServerProject.DocumentSyncStore.GetBidderList
        /// global::bridarix.protocol.documentsync.TranslationAssignmentStatus
        /// </summary>
        public byte BiddingStatus = byte.MaxValue;

        public DocumentBiddingInfo()
        { }

        public virtual void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            // The two false arguments mean no skip region is written, so nothing can be appended
            // after BiddingStatus without older readers misparsing it.
            Bridarix.Utils.Serialization.CompactSerializationHelper ch = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf, false, false);
            if (this.UserCanBid) ch.SetFlag(1);
            if (this.Rejected) ch.SetFlag(2);
            ch.SaveFlags();
            // Role is written in two bytes; the cast to uint keeps the full ushort range, 0 to
            // 65535.
            buf.WriteNByteUint(2, (uint)this.Role);
            buf.WriteByte(this.BiddingStatus);
        }

        /// <summary>
        /// Fields absent from the message keep their defaults, but BiddingStatus is always read
        /// here, so its byte.MaxValue default only survives on objects built with the parameterless
        /// constructor.
        /// </summary>
        public DocumentBiddingInfo(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            Bridarix.Utils.Serialization.CompactSerializationHelper ch = 
                new Bridarix.Utils.Serialization.CompactSerializationHelper(buf);
            this.UserCanBid = ch.IsFlagSet(1);
            this.Rejected = ch.IsFlagSet(2);
            this.Role = (ushort)buf.ReadNByteUint(2);
            this.BiddingStatus = buf.ReadByte();
            // Lets a newer writer append data in a skip region that this reader steps over.
            if (ch.GetSkipBytes()) ch.SkipToEndOfSkipRegion();
        }
    }

}
