/*
 * Reads a length-prefixed color mode block, rejecting negative lengths or ones past the end of the
 * data, and keeps only the body in Data; the reader ends just after the body.
 */
using System.IO;

namespace RentaZo.DocConverters.PSD
{
    public class PSDColorMode : PSDSection
    {
        public PSDColorMode(BEBinaryReader reader, PSDSection psdSection = null)
        {
            this.StartPos = reader.Position;
            this.OriginalLength = reader.ReadInt32();
            if (this.OriginalLength < 0 || this.OriginalLength > reader.BytesToEnd)
            {
                throw new InvalidDataException("Section length exceeds the remaining data.");
            }
            this.NewLength = this.OriginalLength;
            this.Data = reader.ReadBytes(OriginalLength);
            this.ParentSection = psdSection;
        }
    }
}
