/*
 * Writes numbers in big-endian order by reversing BitConverter's bytes, and writes strings as raw
 * UTF-8 with no length prefix. Position forwards to the underlying stream so callers can measure
 * alignment. WriteNullBytes emits padding, and AppendFile copies a whole file from the converter
 * file system onto the end of the output in chunks, reporting progress as it goes.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Text;

namespace RentaZo.DocConverters.PSD
{
    public class BEBinaryWriter : BinaryWriter
    {
        private IFileSystem fileSystem;

        /// <summary>
        /// The file system is taken from DocConverterFileSystem.Default once, here, and only
        /// AppendFile uses it.
        /// </summary>
        public BEBinaryWriter(Stream sw) : base(sw)
        {
            fileSystem = DocConverterFileSystem.Default;
        }

        public long Position
        {
            get { return BaseStream.Position; }
            set { BaseStream.Position = value; }
        }

        /// <summary>
        /// These int, short and ushort overloads are declared without override, so they hide the
        /// base methods, and only calls through a BEBinaryWriter-typed reference write big-endian;
        /// for example, 1 as an int becomes 00 00 00 01.
        /// </summary>
        public void Write(int n)
        {
            byte[] bytes = BitConverter.GetBytes(n);
            Array.Reverse(bytes);
            Write(bytes);
        }

        public void Write(short n)
        {
            byte[] bytes = BitConverter.GetBytes(n);
            Array.Reverse(bytes);
            Write(bytes);
        }

        public void Write(ushort n)
        {
            byte[] bytes = BitConverter.GetBytes(n);
            Array.Reverse(bytes);
            Write(bytes);
        }

        public void Write(byte n)
        {
            byte[] bytes = new byte[] { n };
            Array.Reverse(bytes);
            Write(bytes);
        }

        public void Write(B4String b4String)
        {
            var bytes = Encoding.UTF8.GetBytes(b4String.Value);
            Write(bytes);
        }

        /// <summary>
        /// Unlike BinaryWriter's own Write(string), this writes no length prefix, so callers must
        /// write any length field themselves.
        /// </summary>
        public override void Write(string str)
        {
            var bytes = Encoding.UTF8.GetBytes(str);
            Write(bytes);
        }

        public override void Write(double d)
        {
            byte[] bytes = BitConverter.GetBytes(d);
            Array.Reverse(bytes);
            Write(bytes);
        }

        public void WriteString(string str)
        {
            var bytes = Encoding.UTF8.GetBytes(str);
            Write(bytes);
        }

        public void WriteNullBytes(int count)
        {
            var bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                bytes[i] = 0;
            }
            Write(bytes);
        }

        /// <summary>
        /// The file is opened with FileMode.Open, so it must exist; progress is reported after each
        /// chunk only when appendPayloadPhase is given.
        /// </summary>
        public void AppendFile(string path, ProgressInfo appendPayloadPhase = null)
        {
            using (var infile = fileSystem.FileStream.New(path, FileMode.Open))
            {
                using (BEBinaryReader r = new BEBinaryReader(infile))
                {
                    long countToRead = r.BaseStream.Length;
                    // Copies in 50,000,000-byte chunks; e.g. 120,000,000 bytes gives chunks of
                    // 50M, 50M and 20M, and numberOfBuffers is 3, so the progress ratio reaches
                    // 1.
                    int numberOfBuffers = (int)((countToRead + 49999999) / 50000000);
                    // An empty file still counts as one buffer, so the ratio never divides by
                    // zero, though the loop then runs no times and no progress is reported.
                    numberOfBuffers = (numberOfBuffers == 0) ? 1 : numberOfBuffers;
                    int counter = 0;
                    while (countToRead != 0)
                    {
                        int length = (countToRead > 50000000) ? 50000000 : (int)countToRead;
                        Write(r.ReadBytes(length));
                        countToRead -= length;
                        counter++;
                        if (appendPayloadPhase != null)
                        {
                            appendPayloadPhase.SetProgressRatio((double)(counter) / (double)(numberOfBuffers));
                        }
                    }
                }
            }
        }

        
    }
}
