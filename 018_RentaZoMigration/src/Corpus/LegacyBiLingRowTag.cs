/*
 * Reads the legacy bilingual row tag: a flag header, a 2-byte status, a skipped timestamp and, if
 * the header's lowest bit is set, a comment.
 */
using RentaZo.CoreStructures;
using RentaZo.Migration.Document;

namespace RentaZo.Migration.Corpus
{
    internal class LegacyBiLingRowTag : LegacyRowTagBase 
    {
        public string Comment = "";

        public LegacyBiLingRowStatusValues Status = LegacyBiLingRowStatusValues.NotConfirmed;

        public void CompactLoad(LegacyByteBuffer iStream)
        {
            int count = iStream.Read2ByteUint();

            // The status comes before the timestamp; the reads must follow the stored byte order.
            Status = (LegacyBiLingRowStatusValues)iStream.Read2ByteUint();
            iStream.ReadDateTime(); // lastchanged

            if ((count & 1) != 0)
            {
                Comment = iStream.ReadString();
            }
        }
    }

    internal enum LegacyBiLingRowStatusValues
    {
        NotConfirmed = 1,
        Confirmed = 2,
        Proofread = 3
    }
}
