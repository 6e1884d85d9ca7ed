/*
 * Holds a fixed byte array as a section; Export writes it unchanged and never reads from the
 * reader.
 */
namespace RentaZo.DocConverters.PSD
{
    public class DataPSDSection : PSDSection
    {
        public DataPSDSection(byte[] data)
        {
            this.Data = data;
        }

        public override void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            writer.Write(Data);
        }
    }
}
