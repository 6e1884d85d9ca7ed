/*
 * Base for file sections: tracks where a section starts, its length as read and as it will be
 * written, an optional parent and raw bytes. Several subclasses parse a 4-byte big-endian length
 * plus a body; the default Export writes NewLength and then re-reads the original body from the
 * source reader, so a changed NewLength alters only the prefix. Static helpers copy or skip such a
 * prefixed block.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.PSD
{
    public class PSDSection
    {
        protected IFileSystem fileSystem;

        public int OriginalLength { get; set; }

        public int NewLength { get; set; }

        public PSDSection ParentSection { get; set; }

        public byte[] Data { get; set; }

        public long StartPos { get; set; }

        public long EndPos
        {
            get
            {
                // Start plus length, e.g. 100 + 50 = 150; a 4-byte prefix at StartPos is not
                // added.
                return OriginalLength + StartPos;
            }
        }
        public PSDSection()
        {
            fileSystem = DocConverterFileSystem.Default;
        }

        public PSDSection(long startPos, int originalLength)
        {
            fileSystem = DocConverterFileSystem.Default;
            this.StartPos = startPos;
            this.OriginalLength = originalLength;
        }

        public virtual void AdjustLength(int diff)
        {
        }

        /// <summary>
        /// Writes Data's length as 4 big-endian bytes and then Data, e.g. 300 becomes 00 00 01 2C;
        /// Data must be non-null.
        /// </summary>
        public virtual void Write(BinaryWriter writer)
        {
            byte[] bytes = BitConverter.GetBytes(this.Data.Length);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            writer.Write(bytes);
            writer.Write(Data);
        }

        /// <summary>
        /// Copies one prefixed block, prefix included, to a file created or truncated at path,
        /// leaving the reader after the body.
        /// </summary>
        public static void ReadDataAndWrite(BEBinaryReader reader, string path)
        {
            using (FileSystemStream stream = DocConverterFramework.Sdk.DocConverterFileSystem.Default.FileStream.New(path, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                int length = reader.ReadInt32();
                if (length < 0 || length > reader.BytesToEnd)
                {
                    throw new InvalidDataException("Section length exceeds the remaining data.");
                }
                reader.Position -= 4L;
                byte[] array = reader.ReadBytes(4);
                byte[] array2 = reader.ReadBytes(length);
                writer.Write(array);
                writer.Write(array2);
            }
        }

        /// <summary>
        /// Advances past one prefixed block without reading its body.
        /// </summary>
        public static void Skip(BEBinaryReader reader)
        {
            long length = reader.ReadInt32();
            if (length < 0 || length > reader.BytesToEnd)
            {
                throw new InvalidDataException("Section length exceeds the remaining data.");
            }
            reader.Position += length;
        }

        public virtual void Export(BEBinaryWriter writer, BEBinaryReader reader)
        {
            reader.Position = StartPos + 4;
            writer.Write(NewLength);
            writer.Write(reader.ReadBytes(OriginalLength));
        }
        /// <summary>
        /// Reads OriginalLength bytes from the reader's current position without seeking, so the
        /// caller must position the reader first.
        /// </summary>
        public virtual byte[] GetPayloadBytes(BEBinaryReader reader)
        {
            MemoryStream memoryStream = new MemoryStream();
            using (BEBinaryWriter writer = new BEBinaryWriter(memoryStream))
            {
                writer.Write(reader.ReadBytes(OriginalLength));
            }
            return memoryStream.ToArray();
        }
    }
}
