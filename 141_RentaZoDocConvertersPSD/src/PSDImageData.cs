/*
 * Treats everything from the current position to the end of the stream as the image data section,
 * with no length prefix; it is copied into Data at parse time and re-read from the source on
 * export.
 */
using System.IO;

namespace RentaZo.DocConverters.PSD
{
    public class PSDImageData : PSDSection
    {
        public PSDImageData(BEBinaryReader reader, PSDSection psdSection = null)
        {
            this.StartPos = reader.Position;
            this.OriginalLength = (int)reader.BytesToEnd;
            this.NewLength = this.OriginalLength;
            this.Data = reader.ReadBytes((int)reader.BytesToEnd);
            this.ParentSection = psdSection;
        }

        public static void ReadAndWriteSection(BEBinaryReader reader, string path)
        {
            // Create truncates an existing file. The remaining reader bytes
            // are written from offset 0.
            using (System.IO.Abstractions.FileSystemStream stream = DocConverterFramework.Sdk.DocConverterFileSystem.Default.FileStream.New(path, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // Leaves the reader at the end of the stream.
                byte[] source = reader.ReadBytes((int)reader.BytesToEnd);
                writer.Write(source);
            }
        }
        /// <summary>
        /// Writes the bytes read from StartPos back with no length prefix, unlike the base Export.
        /// </summary>
        public virtual void Export(BinaryWriter writer, BEBinaryReader reader)
        {
            reader.Position = StartPos;
            writer.Write(reader.ReadBytes(OriginalLength));
        }
    }
}
