/*
 * Reads a length-prefixed image resources block, checking the length against the remaining bytes,
 * and stores only the body in Data; the inherited Export writes NewLength followed by the original
 * body re-read from the source.
 */
using System.IO;

namespace RentaZo.DocConverters.PSD
{
    public class PSDImageResources : PSDSection
    {
        public PSDImageResources(BEBinaryReader reader, PSDSection psdSection = null)
        {
            this.StartPos = reader.Position;
            this.OriginalLength = reader.ReadInt32();
            if (this.OriginalLength < 0 || this.OriginalLength > reader.BytesToEnd)
            {
                throw new InvalidDataException("Section length exceeds the remaining data.");
            }
            this.Data = reader.ReadBytes(OriginalLength);
            this.NewLength = this.OriginalLength;
            this.ParentSection = psdSection;
        }
    }
}
