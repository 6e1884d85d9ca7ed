/*
 * Records where the global layer mask block starts and how long it is without keeping its bytes,
 * then re-reads the body from the source at export time, so the reader passed to Export must be
 * the one it was parsed from.
 */
using System.IO;

namespace RentaZo.DocConverters.PSD
{
    public class GlobalLayerMaskInfo : PSDSection
    {
        private int[] colorComponents = new int[4];

        public GlobalLayerMaskInfo(BEBinaryReader reader, PSDSection psdSection = null)
        {
            this.StartPos = reader.Position;
            this.OriginalLength = reader.ReadInt32();
            if (this.OriginalLength < 0 || this.OriginalLength > reader.BytesToEnd)
            {
                throw new InvalidDataException("Section length exceeds the remaining data.");
            }
            this.NewLength = this.OriginalLength;
            this.ParentSection = psdSection;
            // Seeks past the body. Because StartPos sits before the 4-byte length, those 4 bytes
            // are counted as well.
            reader.Position = StartPos + 4 + OriginalLength;
        }

        public override void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            // Skips the 4-byte length prefix, because the new length is written in its place.
            reader.Position = StartPos + 4;
            writer.Write(NewLength);
            writer.Write(reader.ReadBytes(OriginalLength));
        }
    }
}
