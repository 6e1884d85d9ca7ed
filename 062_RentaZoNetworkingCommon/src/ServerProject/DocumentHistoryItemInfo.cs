using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// One item of a document's history: what happened, when, by whom (and for which subvendor group), and its details
    /// (kept in their compact form and read by <see cref="GetDetails"/>).
    /// </summary>
    public class DocumentHistoryItemInfo : ICompactSerializable
    {
        private readonly byte[] detailBytes;

        public DocumentHistoryItemType ItemType { get; }
        public DateTime TimeStamp { get; }
        public Guid ModifierUserGuid { get; }
        public Guid? ModifierSVGroupGuid { get; }
        public string DocumentOrDivisionName { get; }

        public DocumentHistoryItemInfo(DocumentHistoryItemType itemType, DateTime timeStamp, Guid modifierUserGuid,
            Guid? modifierSVGroupGuid, string documentOrDivisionName, DocumentHistoryDetailsBase details)
        {
            ItemType = itemType;
            TimeStamp = timeStamp;
            ModifierUserGuid = modifierUserGuid;
            ModifierSVGroupGuid = modifierSVGroupGuid;
            DocumentOrDivisionName = documentOrDivisionName;
            detailBytes = details == null ? null : ByteBuffer.CompactSaveAndGetBytes(details);
        }

        /// <summary>The item's details, or null when it has none (or none of a known type).</summary>
        public DocumentHistoryDetailsBase GetDetails()
        {
            return detailBytes == null ? null : DocumentHistoryDetailsBase.GetDetails(ItemType, new ByteBuffer(detailBytes));
        }

        public void CompactSave(ByteBuffer buf)
        {
            var sh = new CompactSerializationHelper(buf, false, false);
            if (ModifierSVGroupGuid.HasValue) sh.SetFlag(0x01);
            if (DocumentOrDivisionName != null) sh.SetFlag(0x02);
            if (detailBytes != null) sh.SetFlag(0x04);
            sh.SaveFlags();

            buf.WriteInt((int)ItemType);
            buf.WriteDateTime(TimeStamp);
            buf.WriteGUID(ModifierUserGuid);
            if (ModifierSVGroupGuid.HasValue) buf.WriteGUID(ModifierSVGroupGuid.Value);
            if (DocumentOrDivisionName != null) buf.WriteString(DocumentOrDivisionName);
            if (detailBytes != null)
            {
                buf.WriteCompactNumber(detailBytes.Length);
                buf.Write(detailBytes);
            }
        }

        public DocumentHistoryItemInfo(ByteBuffer buf)
        {
            var sh = new CompactSerializationHelper(buf);
            ItemType = (DocumentHistoryItemType)buf.ReadInt();
            TimeStamp = buf.ReadDateTime();
            ModifierUserGuid = buf.ReadGUID();
            if (sh.IsFlagSet(0x01)) ModifierSVGroupGuid = buf.ReadGUID();
            if (sh.IsFlagSet(0x02)) DocumentOrDivisionName = buf.ReadString();
            if (sh.IsFlagSet(0x04)) detailBytes = buf.ReadBytes(buf.ReadCompactNumber());
            if (sh.GetSkipBytes()) sh.SkipToEndOfSkipRegion();
        }
    }
}
