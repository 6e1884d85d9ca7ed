/*
 * Reads and writes a compact binary format over one byte array with a single cursor, current,
 * which every read, write, peek and skip operation uses and moves. Integers are stored
 * little-endian in 1 to 8 bytes, strings as a 2-byte length followed by 2-byte characters, and
 * skip regions as length-prefixed blocks a reader can jump over. Writes grow the array on demand.
 * validDataLen marks the end of meaningful data for EndReached and AssertIfNotEndOfBuff, and
 * CreateAndCompactLoadArray loads a counted array of items through a caller-supplied delegate.
 */
using System;
using System.Data.Common;
using System.Text;
using Bridarix.Utils;

namespace RentaZo.Migration.Document
{
    internal class LegacyByteBuffer
    {
        public const int COMPACT_SERIALIZATION_BUFF_SIZE = 84987;
        /// <summary>
        /// puf holds the data, and current is the offset of the next byte to be read or written.
        /// </summary>
        private byte[] puf;
        private int current;
        /// <summary>
        /// Logs the size and then allocates. On OutOfMemoryException it logs a warning with the
        /// stack trace, forces a full garbage collection and tries once more; a second failure
        /// propagates to the caller. isRealloc only changes the log message.
        /// </summary>
        private static byte[] allocateBytesRetry(long size, bool isRealloc)
        {
            try
            {
                if (!isRealloc)
                {
                    Log.WriteVerbose(
                        "ByteBuffer initial alloc: " + size.ToString()+" bytes");

                }
                else
                {
                    Log.WriteVerbose(
                        "ByteBuffer realloc: " + size.ToString() + " bytes");
                }
                return new byte[size];
            }
            catch (OutOfMemoryException)
            {
                Log.WriteWarning(
                string.Format("OutOfMemoryException in ByteBuffer (allocating {0} bytes) at" + "\r\n" + "{1}",
                    size,
                    Environment.StackTrace
                    ));
                System.GC.Collect();
                return new byte[size];
            }
        }
        /// <summary>
        /// Grows by doubling until the write fits; Write(byte[]) sizes exactly instead.
        /// </summary>
        protected virtual void write(params byte[] bytes)
        {
            // Each pass doubles the array. For example, writing 8 bytes at current 55 into a
            // 60-byte array grows it once, to 120 bytes.
            while (current + bytes.Length > this.puf.Length)
                reallocBuf();
            foreach (byte b in bytes)
                puf[current++] = b;
        }
        protected virtual byte read()
        {
            return puf[current++];
        }
        /// <summary>
        /// Copies length bytes starting at current and then advances by length. Array.Copy throws
        /// if fewer than length bytes remain in the array.
        /// </summary>
        protected virtual byte[] read(int length)
        {
            byte[] bytes = new byte[length];
            Array.Copy(puf, current, bytes, 0, length);
            current += length;

            return bytes;
        }


        private void reallocBuf()
        {
            // An array shorter than 10 bytes is replaced by a 100-byte one; any other array
            // doubles in size, for example from 100 to 200 bytes.
            reallocBuf((this.puf == null || this.puf.Length < 10) ? 100 : this.puf.Length * 2);
        }


        /// <summary>
        /// The new size must be larger than the current one, or an ArgumentException is thrown.
        /// Existing bytes are copied to the start of the new array, so current and all written data
        /// keep their offsets.
        /// </summary>
        private void reallocBuf(int exactSize)
        {
            if (exactSize <= this.puf.Length)
                throw new ArgumentException();
            byte[] oldpuf = this.puf;
            this.puf = allocateBytesRetry(exactSize, true);
            if (oldpuf != null)
                Array.Copy(oldpuf, puf, oldpuf.Length);
        }

        /// <summary>
        /// Marks the end of meaningful data. After the default constructor it is -1, so EndReached
        /// is true until SetBuffer assigns a length; the other constructors and ReserveSpace set it
        /// explicitly.
        /// </summary>
        private int validDataLen = -1;

        /// <summary>
        /// Default constructor, use SetBuffer() to assign the buffer we should work with.
        /// </summary>
        public LegacyByteBuffer()
        {
        }
        
        /// <summary>
        /// Constructor. Will internally allocate an array.
        /// </summary>
        public LegacyByteBuffer(int initialSize)
        {
            this.puf = allocateBytesRetry(initialSize,false);
            current = 0;
            this.validDataLen = 0;
        }


        /// <summary>
        /// Creates a byte buffer out of an already preallocated byte array.
        /// </summary>
        public LegacyByteBuffer(byte[] externalbuf, int validDataLen)
        {
            // A null array is accepted only with length 0. It makes IsNullBuffer true, which
            // CreateAndCompactLoadArray turns into a null result.
            if (externalbuf == null && validDataLen != 0)
                throw new ArgumentNullException("externalbuf can be null only if validDataLen=0");
            this.puf = externalbuf;
            current = 0;
            this.validDataLen = validDataLen;
        }


        /// <summary>
        /// Uses the given array itself rather than a copy, treats all of it as valid data and
        /// rewinds to 0. A null array gives a valid length of 0.
        /// </summary>
        public virtual void SetBuffer(byte[] externalBuffer)
        {
            this.puf = externalBuffer;
            current = 0;
            this.validDataLen = externalBuffer == null ? 0 : externalBuffer.Length;
        }


        /// <summary>
        /// Grows the array to the first doubling of its length that reaches bufSize, for example
        /// from 100 to 400 bytes for a bufSize of 350. It then marks bufSize bytes as valid and
        /// rewinds. Math.Max with 1 lets a zero-length array grow, but the array must not be null.
        /// </summary>
        public void ReserveSpace(int bufSize)
        {
            int realbufsize = puf.Length;
            while (realbufsize < bufSize)
                realbufsize = Math.Max(realbufsize * 2, 1);
            if (realbufsize > this.puf.Length)
                reallocBuf(realbufsize);
            this.validDataLen = bufSize;
            this.current = 0;
        }


        /// <summary>
        /// Initialises the internal buffer from a database.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        /// <param name="ordinal">The column holding the data.</param>
        /// <returns>The number of bytes read.</returns>
        public long SetFromDbDataReader(DbDataReader rdr, int ordinal)
        {
            // Called with a null buffer, GetBytes returns the column length without copying any
            // data, and that length sizes the array. The second call fills the array, and
            // SetBuffer then marks all len bytes valid and rewinds to 0.
            long len = rdr.GetBytes(ordinal, 0, null, 0, int.MaxValue);


            Log.WriteVerbose("ByteBuffer.SetFromDbDataReader: " + len.ToString() + " bytes");

            byte[] localbuff = allocateBytesRetry(len,false);
            rdr.GetBytes(ordinal, 0, localbuff, 0, localbuff.Length);
            this.SetBuffer(localbuff);
            return len;
        }


        public virtual int Position
        {
            get { return current; }
            set
            {
                // Any value up to the array length is accepted, even one beyond validDataLen.
                if (value < 0)
                    throw new ArgumentException("ByteBuffer.Position can not be negative.");
                if (value > this.puf.Length)
                    throw new ArgumentException("ByteBuffer.Position: value > puf.Length is detected.");
                current = value;
            }
        }


        public virtual bool EndReached
        {
            get
            {
                // Compares only the cursor against validDataLen.
                return this.current >= this.validDataLen;
            }
        }


        public virtual void Reset()
        {
            current = 0;
        }


        public virtual bool IsNullBuffer
        {
            get { return this.puf == null; }
        }


        /// <summary>
        /// Returns the internal array itself. It may be longer than the data, and later writes
        /// change it until the next reallocation replaces it.
        /// </summary>
        public virtual byte[] GetRawBuffer()
        {
            return this.puf;
        }


        /// <summary>
        /// Gets a copy of the raw buffer data, as a byte array.
        /// </summary>
        /// <returns>valid data in the internal byte array.</returns>
        public virtual byte[] GetRawBufferCopy()
        {
            // Copies bytes 0 to current - 1. After writing, that is everything written; after
            // reading, it is only what has been read so far.
            byte[] retVal = new byte[current];
            Array.Copy(puf, retVal, current);
            return retVal;
        }


        public virtual byte PeekByte()
        {
            return puf[current];
        }


        /// <summary>
        /// Reads the byte that lies offset positions ahead without moving the cursor.
        /// </summary>
        public virtual byte PeekByte(int offset)
        {
            return puf[current + offset];
        }


        public void WriteByte(byte b)
        {
            write(b);
        }
        
        
        public byte ReadByte()
        {
            return read();
        }


        /// <summary>
        /// Null is written as length 0, so it reads back as an empty string. Each char is one
        /// UTF-16 code unit stored in 2 bytes: "ab" takes 6 bytes and the method returns 6. A
        /// string over 65535 chars makes Write2ByteUint throw.
        /// </summary>
        public int WriteString(string str)
        {
            int writelen = 0;
            if (str == null)
            {
                Write2ByteUint(0);
                writelen += 2;
            }
            else
            {
                Write2ByteUint(str.Length);
                writelen += 2;
                
                foreach (char ch in str)
                {
                    Write2ByteUint(ch);
                    writelen += 2;
                }
            }

            return writelen;
        }


        /// <summary>
        /// Reads the 2-byte length and then that many 2-byte code units, in the same order
        /// WriteString wrote them.
        /// </summary>
        public string ReadString()
        {
            int slen = Read2ByteUint();
            
            StringBuilder rv = new StringBuilder(slen);
            rv.Length = 0;
            while (slen-- > 0)
            {
                int ch = Read2ByteUint();
                rv.Append((char)ch);
            }
            return rv.ToString();
        }


        /// <summary>
        /// Writes the low byte first, so 300 is stored as 44 followed by 1. Values outside 0 to
        /// 65535 throw.
        /// </summary>
        public void Write2ByteUint(int i)
        {
            if (i < 0 || i > 65535)
            {
                throw new Exception("Out of the range of 2 byte serialisation.");
            }
            write((byte)(i % 256), (byte)((i >> 8) % 256));
        }


        public int Read2ByteUint()
        {
            // C# evaluates operands left to right, so the first byte read is the low byte, which
            // matches Write2ByteUint.
            return read() + read() * 256 ;
        }


        public void Write4ByteUint(uint u)
        {
            write((byte)(u % 256), (byte)((u >> 8) % 256), (byte)((u >> 16) % 256), (byte)((u >> 24) % 256));
        }


        /// <summary>
        /// Rebuilds the value from the four little-endian bytes that Write4ByteUint writes, low
        /// byte first.
        /// </summary>
        public uint Read4ByteUint()
        {
            uint rv = read();
            rv += ((uint)read()) << 8;
            rv += ((uint)read()) << 16;
            rv += ((uint)read()) << 24;
            return rv;
        }


        public void Write8ByteUint(ulong u)
        {
            write((byte)(u % 256), (byte)((u >> 8) % 256), (byte)((u >> 16) % 256), (byte)((u >> 24) % 256),
                (byte) ((u >> 32) % 256), (byte) ((u >> 40) % 256), (byte) ((u >> 48) % 256), (byte) ((u >> 56) % 256));
        }


        public ulong Read8ByteUint()
        {
            ulong rv = read();
            rv += ((ulong)read()) << 8;
            rv += ((ulong)read()) << 16;
            rv += ((ulong)read()) << 24;
            rv += ((ulong)read()) << 32;
            rv += ((ulong)read()) << 40;
            rv += ((ulong)read()) << 48;
            rv += ((ulong)read()) << 56;

            return rv;
        }


        // The skip region size is written in front of the skip region as a placeholder,
        // and filled in by EndSkipBytesRegion() once the region has been written.
        // Also see: GetSkipRegionEndPosition(), SkipToEndOfSkipRegion() methods below, which
        // skip a region when reading.
        public virtual int StartSkipBytesRegion()
        {
            // The returned offset points at the placeholder and is the argument EndSkipBytesRegion
            // expects. Regions can nest, provided each one is closed with its own offset.
            int rv = this.current;
            Write3ByteUint(0); // a placeholder now: we don't know the skip length yet!
            return rv;
        }


        public virtual void EndSkipBytesRegion(int skipBytesPoz)
        {
            // The length counts only the bytes after the placeholder: a region started at 10 with
            // the cursor now at 33 holds 33 - 10 - 3 = 20 bytes. The cursor moves back to patch
            // the placeholder and is then restored, so writing continues at the end.
            int skiplength = current - skipBytesPoz - 3;        // 3: the size of the size
            int prepos = this.current;
            current = skipBytesPoz;
            Write3ByteUint(skiplength);
            this.current = prepos;
        }


        /// <summary>
        /// The cursor must sit on the region's 3-byte length. The result is the cursor after that
        /// length plus the length itself, which is the offset just past the region.
        /// </summary>
        public virtual int GetSkipRegionEndPosition()
        {
            int len = Read3ByteUint();
            return current + len;
        }


        public virtual void SkipToEndOfSkipRegion(int skipRegionEndPosition)
        {
            // Only forward jumps are allowed, so a loader that has already read past the region's
            // end fails here instead of moving back.
            if (this.current > skipRegionEndPosition)
                throw new IndexOutOfRangeException("CompactLoad error: trying to skip to a previous pozition.");
            this.current = skipRegionEndPosition;
        }


        /// <summary>
        /// Writes out an unsigned int as a 3 byte integer.
        /// </summary>
        public void Write3ByteUint(int i)
        {
            // Accepts 0 to 16,777,215, which also caps the size of a skip region.
            if (i < 0 || i > (256 * 256 * 256 - 1))
            {
                throw new Exception("Out of the range of 3 byte serialisation.");
            }
            write((byte)(i % 256), (byte)((i >> 8) % 256), (byte)((i >> 16) % 256));
        }


        /// <summary>
        /// Reads a 3 byte value as an int.
        /// </summary>
        public int Read3ByteInt()
        {
            return Read3ByteUint() - 256 * 256 * 128;
        }


        public void Write3ByteInt(int i)
        {
            // Values are stored offset by 8,388,608 (2^23): Write3ByteInt(-1) stores 8,388,607,
            // and Read3ByteInt subtracts the offset to get -1 back. The signed range is -8,388,608
            // to 8,388,607.
            i += 256 * 256 * 128;
            Write3ByteUint(i);
        }


        public int Read3ByteUint()
        {
            return read() + (read() + read() * 256) * 256;
        }


        /// <summary>
        /// Under the default unchecked conversion, a negative value is written as its
        /// two's-complement bytes, and the last shift in ReadInt restores the sign.
        /// </summary>
        public void WriteInt(int i)
        {
            write((byte)(i % 256), (byte)((i >> 8) % 256), (byte)((i >> 16) % 256), (byte)((i >> 24) % 256));
        }


        public int ReadInt()
        {
            int rv = 0;
            int data = read();
            rv += data;
            data = read();
            rv += data << 8;
            data = read();
            rv += data << 16;
            data = read();
            rv += data << 24;

            return rv;
        }


        public void WriteUint(uint i)
        {
            write((byte)(i % 256), (byte)((i >> 8) % 256), (byte)((i >> 16) % 256), (byte)((i >> 24) % 256));
        }


        public uint ReadUint()
        {
            // With left-to-right evaluation this is b0 + b1*256 + b2*65536 + b3*16777216, the
            // inverse of WriteUint.
            return read() + ((uint)(read() + (read() + read() * 256) * 256)) * 256;
        }


        public void WriteGUID(Guid id)
        {
            write(id.ToByteArray());
        }


        public Guid ReadGUID()
        {
            return new Guid(read(16));
        }


        public void WriteDateTime(DateTime dt)
        {
            // The value is stored as UTC ticks, and ToUniversalTime treats a DateTime of Kind
            // Unspecified as local time. ReadDateTime always returns Kind Utc, so the original
            // Kind is not kept.
            long t = dt.ToUniversalTime().Ticks;
            write((byte)(t % 256), (byte)((t >> 8) % 256), (byte)((t >> 16) % 256), (byte)((t >> 24) % 256),
                (byte)((t >> 32) % 256), (byte)((t >> 40) % 256), (byte)((t >> 48) % 256), (byte)((t >> 56) % 256));
        }


        public DateTime ReadDateTime()
        {
            ulong t = read() 
                + (((ulong)read()) << 8)
                + (((ulong)read()) << 16)
                + (((ulong)read()) << 24)
                + (((ulong)read()) << 32)
                + (((ulong)read()) << 40)
                + (((ulong)read()) << 48)
                + (((ulong)read()) << 56);

            return new DateTime((long)t, DateTimeKind.Utc);
        }


        public void WriteFloat(float i)
        {
            // BitConverter uses the machine's byte order, unlike the integer writers above, which
            // always write little-endian.
            write(BitConverter.GetBytes(i));
        }


        public float ReadFloat()
        {
            return BitConverter.ToSingle(read(4), 0);
        }


        /// <summary>
        /// When the array must grow, its new length is current + data.Length + 256. For example,
        /// writing 200 bytes at 900 into a 1000-byte array grows it to 1356 bytes.
        /// </summary>
        public virtual void Write(byte[] data)
        {
            if (current + data.Length > this.puf.Length)
                reallocBuf(current + data.Length + 256);
            Array.Copy(data, 0, this.puf, current, data.Length);
            current += data.Length;
        }


        public byte[] ReadBytes(int length)
        {
            return read(length);
        }


        /// <summary>
        /// Passes only when the cursor is exactly at validDataLen, so data left unread and reads
        /// past the end both raise the message.
        /// </summary>
        public virtual void AssertIfNotEndOfBuff(string errorMessage)
        {
            if (this.current != this.validDataLen)
                throw new Exception(errorMessage);
        }


        /// <param name="itemsCanBeNull">if true, each item is prefixed by a byte that is 0 if the item is null.</param>
        public static ItemType[] CreateAndCompactLoadArray<ItemType>(LegacyByteBuffer buff, 
                                                                   bool itemsCanBeNull,
                                                                   StoreLenInBytes storeLenInBytes,
                                                                   bool assertIfNotEndOfBuff,
                                                                   Func<LegacyByteBuffer,ItemType> compactLoadAction
                                                                   )
        {
            if (buff == null)
                throw new ArgumentNullException("buff");

            ItemType[] rv;
            // A null buffer yields a null array, not an empty one. The end check below still runs,
            // and after SetBuffer(null) it passes because both the cursor and the valid length are
            // 0.
            if (buff.IsNullBuffer)
            {
                rv = null;
            }
            else
            {
                int arrCount;
                // The count width must match the one the writer used: B1 allows up to 255 items
                // and B2 up to 65,535, while B4 is read as a uint and cast to int.
                if (storeLenInBytes == StoreLenInBytes.B1)
                    arrCount = buff.ReadByte();                
                else if (storeLenInBytes == StoreLenInBytes.B2)
                    arrCount = buff.Read2ByteUint();
                else if (storeLenInBytes == StoreLenInBytes.B4)
                    arrCount = (int)buff.ReadUint();
                else
                    throw new Exception("Invalid number of bytes");

                Log.WriteVerbose("ByteBuffer.CreateAndCompactLoadArray: len: " + arrCount.ToString());

                rv = new ItemType[arrCount];
                for (int i = 0; i < rv.Length; i++)
                {
                    bool isNull = false;
                    if (itemsCanBeNull)
                        isNull = buff.ReadByte() == 0;                    
                    if (!isNull)
                    {
                        // The delegate reads from the same buffer and advances the shared cursor,
                        // so the next presence byte or item starts right after it.
                        rv[i] = compactLoadAction(buff);
                    }
                    else
                    {
                        rv[i] = default(ItemType);
                    }
                }
            }
            if (assertIfNotEndOfBuff)
                buff.AssertIfNotEndOfBuff("Loading items from invalid data!");

            return rv;
        }


        /// <summary>
        /// Sets the width of the item count that precedes an array. The numeric values are enum
        /// tags, not byte counts.
        /// </summary>
        public enum StoreLenInBytes: int
        {
            B1 = 0,
            B2 = 1,
            B4 = 2,
        }
    }
}
