/*
 * Parses the fixed file header into typed fields and also captures its first 26 raw bytes so they
 * can be written back unchanged, either from the source through Export or from Data through Write.
 * Export re-reads from StartPos, while Data always comes from stream offset 0.
 */
using System.IO;

namespace RentaZo.DocConverters.PSD
{
    public class PSDHeader : PSDSection
    {
        private B4String signature;
        private int version;
        private int channel;
        private int rows;
        private int columns;
        private int depth;
        private int mode;

        public B4String Signature
        {
            get { return signature; }
            set { signature = value; }
        }

        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        public int Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        public int Rows
        {
            get { return rows; }
            set { rows = value; }
        }

        public int Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        public int Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        public int Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        public PSDHeader(BEBinaryReader reader, PSDSection psdSection = null)
        {
            this.StartPos = reader.Position;
            this.signature = new B4String(reader);
            this.version = reader.ReadInt16();
            // Six bytes between the version and the channel count are skipped and not kept in any
            // field.
            reader.ReadBytes(6);
            this.channel = reader.ReadInt16();
            this.rows = reader.ReadInt32();
            this.columns = reader.ReadInt32();
            this.depth = reader.ReadInt16();
            this.mode = reader.ReadInt16();
            // Rewinds to the start of the stream, not to StartPos, so Data matches the header only
            // when it begins at offset 0; afterwards the reader sits at offset 26.
            reader.BaseStream.Position = 0L;
            this.Data = reader.ReadBytes(26);
            // After the signature, the parsed fields take 22 bytes (2 + 6 + 2 + 4 + 4 + 2 + 2).
            this.OriginalLength = 26;
            this.NewLength = this.OriginalLength;
            this.ParentSection = psdSection;
        }
        public override void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            // Copies the raw header bytes, so values changed through the setters are not written.
            reader.Position = StartPos;
            writer.Write(reader.ReadBytes(OriginalLength));
        }

        public void Write(string path)
        {
            // Create truncates an existing file, so only the 26 written bytes remain.
            using (System.IO.Abstractions.FileSystemStream stream = this.fileSystem.FileStream.New(path, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(this.Data);
            }
        }
    }
}
