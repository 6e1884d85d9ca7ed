/*
 * Reads the legacy binary tag of an alignment row and keeps only the link type, the cross GUID and
 * the confidence.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.Migration.Document;

namespace RentaZo.Migration.Corpus
{
    /// <summary>
    /// Numbered 0 to 2 in declaration order, which is the byte value read from the tag.
    /// </summary>
    internal enum LegacyAlignmentLinkType
    {
        Auto,
        KeepOrderUser,
        User
    }

    internal class LegacyAlignmentRowTag : LegacyRowTagBase 
    {
        Guid crossGuid = Guid.Empty;
        public Guid CrossGuid
        {
            get
            {
                return crossGuid;
            }
            set
            {
                crossGuid = value;
            }
        }

        LegacyAlignmentLinkType type;
        public LegacyAlignmentLinkType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        float confidence;
        public float Confidence
        {
            get
            {
                return confidence;
            }
            set
            {
                confidence = value;
            }
        }

        public void CompactLoad(LegacyByteBuffer iStream)
        {
            int count = iStream.Read2ByteUint();

            iStream.ReadDateTime(); // lastchanged

            // The extra fields follow only when all three low header bits are set. For example,
            // 0x0007 or 0x00FF qualify but 0x0005 doesn't, and in that case the properties keep
            // Auto, Guid.Empty and 0.
            const int TYPE_AND_CROSSGUID_FLAGS = 7;
            if ((count & TYPE_AND_CROSSGUID_FLAGS) == TYPE_AND_CROSSGUID_FLAGS)
            {
                Type = (LegacyAlignmentLinkType)iStream.ReadByte();
                CrossGuid = iStream.ReadGUID();
                // Stored as a 2-byte fraction of 0x8000, so a raw 16384 gives 0.5 and 32768 gives
                // 1.0.
                Confidence = iStream.Read2ByteUint() / (float)0x8000;
            }
        }
    }
}
