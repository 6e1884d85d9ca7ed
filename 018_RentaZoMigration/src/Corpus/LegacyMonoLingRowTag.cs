/*
 * Reads the legacy monolingual row tag: a flag header and a skipped timestamp, then a comment only
 * when the header's lowest bit is set; otherwise Comment stays empty.
 */
using RentaZo.CoreStructures;
using RentaZo.Migration.Document;

namespace RentaZo.Migration.Corpus
{
    internal class LegacyMonoLingRowTag : LegacyRowTagBase 
    {
        public string Comment = "";

        public void CompactLoad(LegacyByteBuffer iStream)
        {
            int count = iStream.Read2ByteUint();

            iStream.ReadDateTime(); // lastchanged

            if ((count & 1) != 0)
            {
                Comment = iStream.ReadString();
            }
        }
    }
}
