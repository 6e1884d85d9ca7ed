/*
 * Reads big-endian numbers by reading each value's bytes, reversing them and decoding them with
 * BitConverter, which gives the big-endian value on a little-endian host. It also adds
 * stream-position helpers: a settable Position, the count of bytes left, alignment to a byte
 * multiple, and progress as a fraction of the stream length.
 */
using System;
using System.IO;
using System.Text;

namespace RentaZo.DocConverters.PSD
{
    public class BEBinaryReader : BinaryReader
    {
        public BEBinaryReader(Stream stream) : base(stream) { }
        public BEBinaryReader(Stream input, Encoding encoding) : base(input, encoding){}

        /// <summary>
        /// Each numeric override reads exactly its width (2, 4 or 8 bytes) and reverses it; for
        /// example, bytes 00 01 read as Int16 give 1.
        /// </summary>
        public override Int16 ReadInt16()
        {
            byte[] bytes = new byte[2];
            int count = this.Read(bytes, 0, 2);
            Array.Reverse(bytes);
            return BitConverter.ToInt16(bytes, 0);
        }

        public override UInt16 ReadUInt16()
        {
            byte[] bytes = new byte[2];
            int count = Read(bytes, 0, 2);
            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }

        public override Int32 ReadInt32()
        {
            byte[] bytes = new byte[4];
            int count = Read(bytes, 0, 4);
            Array.Reverse(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        public override UInt32 ReadUInt32()
        {
            byte[] bytes = new byte[4];
            int count = Read(bytes, 0, 4);
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        public override Int64 ReadInt64()
        {
            byte[] bytes = new byte[8];
            int count = base.Read(bytes, 0, 8);
            Array.Reverse(bytes);
            return BitConverter.ToInt64(bytes, 0);
        }

        public override UInt64 ReadUInt64()
        {
            byte[] bytes = new byte[8];
            int count = base.Read(bytes, 0, 8);
            Array.Reverse(bytes);
            return BitConverter.ToUInt64(bytes, 0);
        }

        public override Single ReadSingle()
        {
            byte[] bytes = new byte[4];
            int count = base.Read(bytes, 0, 4);
            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }

        public override Double ReadDouble()
        {
            byte[] bytes = new byte[8];
            int count = Read(bytes, 0, 8);
            Array.Reverse(bytes);
            return BitConverter.ToDouble(bytes, 0);
        }
        /// <summary>
        /// Needs a seekable stream with a known Length, and the value is negative once Position has
        /// been set past the end.
        /// </summary>
        public long BytesToEnd{ get { return this.BaseStream.Length - this.BaseStream.Position; } }

        /// <summary>
        /// Moves forward to the next multiple of i, or stays put if already on one; for example,
        /// position 10 with i = 4 finds j = 2 and moves to 12. For i of 0 or less the loop does not
        /// run and the position is unchanged.
        /// </summary>
        public void JumpToEvenNthByte(int i)
        {
            for (int j = 0; j < i; j++)
            {
                if ((this.BaseStream.Position + j) % i == 0) { this.BaseStream.Position += j; return; }
            }
        }

        public long Position { get { return BaseStream.Position; } set { this.BaseStream.Position = value; } }

        /// <summary>
        /// Returns a fraction from 0 to 1 rather than a percentage; an empty stream gives 0.0 /
        /// 0.0, which is NaN.
        /// </summary>
        public double GetPositionPercentage()
        {
            return (double)Position / (double)BaseStream.Length;
        }
    }
}
