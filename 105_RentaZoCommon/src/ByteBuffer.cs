using System.Security.Cryptography;
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Collections;
using RentaZo.Common;
using System.Collections.Generic;

namespace Bridarix.Utils.Serialization
{
	/// <summary>
	/// Compact little-endian binary serializer over an in-memory array; subclasses redirect the
	/// protected read/write primitives to another backing store. Every ReadX must be called in the
	/// same order and width as the matching WriteX, since no type tags or lengths are stored except
	/// where a method writes them itself.
	/// </summary>
	public partial class ByteBuffer
	{
        public const int COMPACT_SERIALIZATION_BUFF_SIZE = 84987;

        /// <summary>
        /// Allocates a new byte buffer for a O/R compact load serialization.
        /// </summary>
        /// <param name="size">Size of the byte buffer.</param>
        /// <param name="isRealloc">If true, this is a buffer reallocation. If false, this is the first allocation.</param>
        private static byte[] allocateBytesRetry(long size, bool isRealloc)
        {
            try
            {
                if (!isRealloc) { Log.WriteInfo("ByteBuffer initial alloc: " + size.ToString() + " bytes"); }
                else { Log.WriteInfo("ByteBuffer realloc: " + size.ToString() + " bytes"); }
                return new byte[size];
            }
            catch (System.OutOfMemoryException)
            {
                // On the first OutOfMemoryException the stack is logged and a full collection is
                // forced before one more attempt; a second failure propagates to the caller.
                Log.WriteWarning(string.Format(
                    "OutOfMemoryException in ByteBuffer (allocating {0} bytes) at\r\n{1}", size, System.Environment.StackTrace));
                System.GC.Collect();                
                return new byte[size];
            }
        }

        private byte[] puf;
        private int current;
        /// <summary>
        /// Stays -1 for the parameterless constructor until SetBuffer or another constructor sets
        /// it, so EndReached is false and AssertIfNotEndOfBuff throws at position 0 on a buffer
        /// that was never set.
        /// </summary>
        private int validDataLen = -1;

		public ByteBuffer()
		{
		}

        public ByteBuffer(int initialSize)
        {
            this.puf = allocateBytesRetry(initialSize, false);
            current = 0;
            validDataLen = 0;
        }

        /// <summary>
        /// The array is used as given, not copied, so later writes through this buffer change the
        /// caller's array and vice versa. validDataLen may be smaller than the array length; only
        /// the first validDataLen bytes count as data for EndReached and AssertIfNotEndOfBuff.
        /// </summary>
        public ByteBuffer(byte[] externalbuf, int validDataLen)
        {
            if(externalbuf==null && validDataLen!=0)
                throw new ArgumentNullException("externalbuf can be null only if validDataLen=0");

            puf = externalbuf;
            current = 0;
            this.validDataLen = validDataLen;
        }

        /// <summary>
        /// A null array is accepted and makes IsNullBuffer true with zero valid bytes, which the
        /// CreateAndCompactLoad helpers treat as "no object".
        /// </summary>
        public virtual void SetBuffer(byte[] externalBuffer)
        {
            puf = externalBuffer;
            current = 0;
            validDataLen = externalBuffer == null ? 0 : externalBuffer.Length;
        }

        /// <summary>
        /// This is the preferred method to be used for fetching blobs from databases, quick and light on memory,
        /// it allocates and fills the array and sets it in a single operation.
        /// </summary>
        /// <param name="rdr">The <see cref="DbDataReader"/> to use.</param>
        /// <param name="ordinal">The index of the blob column.</param>
        /// <returns>The length of the blob.</returns>
        public long SetFromDbDataReader(DbDataReader rdr, int ordinal)
        {
            // The first GetBytes call with a null target returns only the blob length, so the
            // array can be sized exactly before the second call fills it.
            long blobLen = rdr.GetBytes(ordinal, 0, null, 0, Int32.MaxValue);

            Log.WriteInfo("ByteBuffer.SetFromDbDataReader: " + blobLen.ToString() + " bytes");

            byte[] temp = allocateBytesRetry(blobLen, false);
            rdr.GetBytes(ordinal, 0, temp, 0, temp.Length);

            SetBuffer(temp);
            return blobLen;
        }

		public virtual int Position
        {
            get
            {
                return current;
            }
            // Allows Position == puf.Length (just past the last byte) but not beyond it. The check
            // is against the array size, not validDataLen, and throws NullReferenceException if no
            // array is set.
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("ByteBuffer.Position can not be negative.");
                }
                if (value > puf.Length)
                {
                    throw new ArgumentException("ByteBuffer.Position: value > puf.Length is detected.");
                }
                
                current = value;
            }
        }

        public virtual bool EndReached
        {
            get
            {
                return current >= validDataLen;
            }
        }

        public virtual void Reset()
        {
            current = 0;
        }

        public virtual bool IsNullBuffer
        {
            get
            {
                return puf == null;
            }
        }

        public virtual byte[] GetRawBuffer()
        {
            return puf;
        }

        /// <summary>
        /// Copies bytes 0..current, not validDataLen, so it returns what has been written so far.
        /// After a Reset it returns an empty array.
        /// </summary>
        public virtual byte[] GetRawBufferCopy()
        {
            byte[] b2 = new byte[current];
            Array.Copy(puf, b2, current);
            return b2;
        }

        public virtual byte PeekByte()
        {
            return puf[current];
        }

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
        /// Format: a 2-byte length in chars, then 2 bytes per UTF-16 code unit. Null and "" are
        /// written the same way (length 0) and both read back as "". Strings longer than 65535
        /// chars make Write2ByteUint throw after nothing of the string itself has been written.
        /// </summary>
        public int WriteString(string str)
        {
            int len = 0;
            if (str == null)
            {
                Write2ByteUint(0);
                len += 2;
            }
            else
            {
                Write2ByteUint(str.Length);
                len += 2;

                foreach (char c in str)
                {
                    Write2ByteUint((int)c);  //ByteConverter is too slow for this!
                    len += 2;
                }
            }
            return len;
        }

        public string ReadString()
        {
            int len = Read2ByteUint();

            // The capacity comes from untrusted length data but is capped at 65535 by the 2-byte
            // prefix.
            StringBuilder sb = new StringBuilder(len);
            sb.Length = 0;
            while (len-- > 0)
            {
                int c = Read2ByteUint();
                sb.Append((char)c);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Little-endian, low byte first. Example: 0x1234 gives the bytes 0x34, 0x12.
        /// </summary>
        public void Write2ByteUint(int i)
        {
            if (i < 0 || i > 0xffff)
            {
                throw new Exception("Out of the range of 2 byte serialisation.");
            }
            write(
                (byte)(i % 256),
                (byte)((i >> 8) % 256)
            );
        }

        /// <summary>
        /// C# evaluates the left operand first, so the first byte read is the low byte; this
        /// matches the write order.
        /// </summary>
        public int Read2ByteUint()
        {
            
            return read()
                +
                read() * 256; // will be int
        }

        public void Write4ByteUint(uint u)
        {
            
            write(
                (byte)(u % 256),
                (byte)((u >> 8) % 256),
                (byte)((u >> 16) % 256),
                (byte)((u >> 24) % 256)
            );
        }

        public uint Read4ByteUint()
        {
            
            uint val = read();
            val += ((uint)read()) << 8;
            val += ((uint)read()) << 16;
            val += ((uint)read()) << 24;
            return val;
        }

        public void Write8ByteUint(ulong u)
        {
            
            write(
                (byte)(u % 256),
                (byte)((u >> 8) % 256),
                (byte)((u >> 16) % 256),
                (byte)((u >> 24) % 256),
                (byte)((u >> 32) % 256),
                (byte)((u >> 40) % 256),
                (byte)((u >> 48) % 256),
                (byte)((u >> 56) % 256)
            );
        }

        /// <summary>
        /// The first three shifts are done in int and cast to uint before widening, so a byte
        /// shifted by 24 can't sign-extend into the upper half. The upper four bytes are widened to
        /// ulong before shifting.
        /// </summary>
        public ulong Read8ByteUint()
        {
            
            ulong val = read();
            val += ((uint)(read() << 8));
            val += ((uint)(read() << 16));
            val += ((uint)(read() << 24));
            val += ((ulong)read()) << 32;
            val += ((ulong)read()) << 40;
            val += ((ulong)read()) << 48;
            val += ((ulong)read()) << 56;
            return val;
        }

        /// <summary>
        /// Starts and skip bytes region. You will need this id object when you call EndSkipBytesRegion.
        /// </summary>
        /// <returns>The id object to be passed to EndSkipBytesRegion.</returns>
        public virtual int StartSkipBytesRegion()
        {
            int skipBytesPoz = current;
            Write3ByteUint(0);

            return skipBytesPoz;
        }

        /// <summary>
        /// Goes back to patch the placeholder with the number of bytes written after it, then
        /// restores the write position. Example: a placeholder at 10 and current at 2061 give 2061
        /// - 10 - 3 = 2048.
        /// </summary>
        public virtual void EndSkipBytesRegion(int skipBytesPoz)
        {
            int skipbytes = this.current - skipBytesPoz - 3;
            int tempStartPoz = current;
            current = skipBytesPoz;
            Write3ByteUint(skipbytes);

            current = tempStartPoz;
        }

        /// <summary>
        /// Returns the next position where deserialization should continue. Behind this position is the skip region.
        /// The CompactLoad method should call this method BEFORE retrieving anything from the byte buffer.
        /// </summary>
        /// <returns>Returns the next position where deserialization should continue.</returns>
        public virtual int GetSkipRegionEndPosition()
        {
            // The length is relative to the position just after the 3-byte header, so the end
            // position is the header end plus the stored length.
            int skipBytesLenStoredForNextVersion = Read3ByteUint();
            return current + skipBytesLenStoredForNextVersion;
        }

        /// <summary>
        /// Lets a reader that understood only part of a region jump over the fields it doesn't
        /// know. Reading past the region end is treated as corrupt data, not as something that can
        /// be recovered from.
        /// </summary>
        public virtual void SkipToEndOfSkipRegion(int skipRegionEndPosition)
        {
            if (current > skipRegionEndPosition)
            {
                // We know from the calling of CompactLoad that 'current' is in the end of the validDataLen. But we also know that
                // 'skipRegionEndPosition' is valid. Therefore this must be an error, no more investigation is needed.
                throw new System.IndexOutOfRangeException("CompactLoad error: trying to skip to a previous pozition.");
            }

            current = skipRegionEndPosition;
        }

        public void Write3ByteUint(int i)
        {
           
            if (i < 0 || i > 0xffffff)
            {
                
                throw new Exception("Out of the range of 3 byte serialisation.");
            }
            write(
                (byte)(i % 256),
                (byte)((i >> 8) % 256),
                (byte)((i >> 16) % 256)
            );
        }

        /// <summary>
        /// Signed values are stored with a bias of 2^23 = 8388608: -5 is written as 8388603. The
        /// writable range is -8388608..8388607; anything else throws from Write3ByteUint.
        /// </summary>
        public int Read3ByteInt()
        {
            return Read3ByteUint() - ((1 << 24) / 2);
        }

        public void Write3ByteInt(int i)
        {
            
            // Adding the bias first keeps the value within the unsigned 3-byte range that
            // Write3ByteUint requires.
            i = i + ((1 << 24) / 2);
            Write3ByteUint(i);
        }

        public int Read3ByteUint()
        {
            
            return read()
                + (read()
                +
                read() * 256) * 256; // will be int
        }

        /// <summary>
        /// For a negative i, % gives a negative remainder, but the cast to byte keeps only the low
        /// 8 bits, so the two's-complement bytes come out correct. Example: -1 gives FF FF FF FF.
        /// </summary>
        public void WriteInt(int i)
        {
            
            write(
                (byte)(i % 256),
                (byte)((i >> 8) % 256),
                (byte)((i >> 16) % 256),
                (byte)((i >> 24) % 256)
                );
        }

        public int ReadInt()
        {
            int num = 0;
            int tmp;

            tmp = read();
            num += tmp;

            tmp = read();
            num += tmp << 8;

            tmp = read();
            num += tmp << 16;

            tmp = read();
            // The fourth byte shifted by 24 overflows into the sign bit in unchecked int
            // arithmetic, which restores negative values written by WriteInt.
            num += tmp << 24;

            return num;
        }

        public void WriteUint(uint i)
        {
            
            write(
                (byte)(i % 256),
                (byte)((i >> 8) % 256),
                (byte)((i >> 16) % 256),
                (byte)((i >> 24) % 256)
                );
        }

        public uint ReadUint()
        {
            
            return read()
                + (read()
                + (read()
                +
                read() * 256u) * 256u) * 256u;
        }


        public void WriteGUID(Guid id)
        {
            
            write(id.ToByteArray()); // byte[16]
        }

        public Guid ReadGUID()
        {
            
            return new Guid(read(16)); // byte[16]
        }

        /// <summary>
        /// Method serializes the given DateTime instance. The Kind (universal/local) property of the DateTime instance 
        /// is NOT persisted.
        /// </summary>
        /// <param name="dt">The DataTime instance to write into the buffer.</param>
        public void WriteDateTime(DateTime dt)
        {
            
            long ticks;
            // Converted to UTC so the stored ticks don't depend on the writer's time zone. A
            // DateTime whose Kind is Unspecified is treated as local by ToUniversalTime.
            DateTime toSaveDT = dt.ToUniversalTime();
            ticks = toSaveDT.Ticks;
            write(
                (byte)(ticks % 256),
                (byte)((ticks >> 8) % 256),
                (byte)((ticks >> 16) % 256),
                (byte)((ticks >> 24) % 256),
                (byte)((ticks >> 32) % 256),
                (byte)((ticks >> 40) % 256),
                (byte)((ticks >> 48) % 256),
                (byte)((ticks >> 56) % 256)
                );
        }

        /// <summary>
        /// Read a DateTime instance from the buffer. The DateTime instance is saved as UTC and dt.Kind is set to DateTimeKind.Utc.
        /// </summary>
        public DateTime ReadDateTime()
        {
            ulong tickss = read()
                + (((ulong)read()) << 8)
                + (((ulong)read()) << 16)
                + (((ulong)read()) << 24)
                + (((ulong)read()) << 32)
                + (((ulong)read()) << 40)
                + (((ulong)read()) << 48)
                + (((ulong)read()) << 56);

            return new DateTime((long)tickss, DateTimeKind.Utc);
        }

        /// <summary>
        /// BitConverter uses the machine's byte order, unlike the explicit little-endian integer
        /// methods; it is little-endian on the usual x86/x64 targets.
        /// </summary>
        public void WriteFloat(float i)
        {
            
            write(
                BitConverter.GetBytes(i)
                );
        }

        public float ReadFloat()
        {
            
            return BitConverter.ToSingle(read(4), 0);
        }

        /// <summary>
        /// Try to not use two versions of write because of parameter array resolution problems.
        /// bytes can be accessed as data[].
        /// </summary>
        /// <param name="data">Data to write</param>
        public virtual void Write(byte[] data)
        {
            // Grows to the exact size needed plus 256 bytes, because a large block could exceed
            // the doubling done in write(). An array is allocated if none has been set.
            if (puf == null || current + data.Length > puf.Length)
            {
                reallocBuf(current + data.Length + 256);
            }
            Array.Copy(data, 0, puf, current, data.Length);
            current += data.Length;
        }
        public byte[] ReadBytes(int length)
        {
            return read(length);
        }

        /// <summary>
        /// Compares against validDataLen, so a loader that reads fewer or more bytes than were
        /// stored is reported as corrupt data.
        /// </summary>
        public virtual void AssertIfNotEndOfBuff(string errorMessage)
        {
            if (current != validDataLen)
            {
                throw new Exception(errorMessage);
            }
        }

        #region virtual methods for serialization to memory or stream
        virtual protected void write(params byte[] bytes)
        {
            // Grows by doubling until the write fits.
            while (puf == null || current + bytes.Length > puf.Length)
            {
                reallocBuf();
            }
            foreach (byte b in bytes)
            {
                puf[current++] = b;
            }
        }

        virtual protected byte read()
        {
            return puf[current++];
        }

        virtual protected byte[] read(int length)
        {
            byte[] b = new byte[length];
            Array.Copy(puf, current, b, 0, length);
            current += length;
            return b;
        }

        private void reallocBuf()
        {
            // A null or tiny array starts at 100 bytes; otherwise the capacity doubles, so
            // appending stays amortised linear.
            reallocBuf(puf == null || puf.Length < 10 ? 100 : puf.Length * 2);
        }

        private void reallocBuf(int exactSize)
        {
            // A null puf has no size to compare against, so any requested size is accepted.
            if (puf != null && exactSize <= puf.Length)
            {
                throw new ArgumentException();
            }
            byte[] b2 = allocateBytesRetry(exactSize, true);
            if (puf != null)
            {
                // Copies the whole old array, not just up to current, so bytes after current (for
                // example a patched skip header) are kept.
                Array.Copy(puf, b2, puf.Length);
            }
            puf = b2;
        }
        #endregion

        #region CompactLoad and CompactSave methods
        /// <summary>
        /// Hívja a paraméterként megadott item CompactSave metódusát a bufferbe (resetbuff true) vagy 
        /// a bufferhez hozzáfűzve (resetbuff false) történő szerializációval.
        /// Ha a resetbuff == true volt, akkor az elkészített szerializált tömbbel tér vissza (akkor is, ha a paraméterként megadott
        /// buffer nem lett üresen átadva hívásra visszatéréskor sem).
        /// Ha a resetbuff == false volt, akkor NullRerturn-nel tér vissza.
        /// </summary>
        /// <param name="buff">Szerializációhoz használt buffer.</param>
        /// <param name="item">Szerializálni kívánt item.</param>
        /// <param name="resetBuff">Ha true, a mostani buffer deszerializálási pozícióját 0-ra állítja a metódus.</param>
        /// <returns>Ha a resetbuff == true volt, akkor az elkészített szerializált tömb, egyébként null.</returns>
        public static byte[] CompactSaveAndGetBytes<ItemType>(ByteBuffer buff, ItemType item, bool resetBuff) where ItemType : RentaZo.Common.ICompactSerializer
        {
            // With resetBuff the write position goes back to 0, so the next save overwrites the
            // same array. The returned copy therefore has to be taken before the reset.
            byte[] retValue;
            if (item == null)
            {
                retValue = null;
            }
            else
            {
                item.CompactSave(buff);
                retValue = buff.GetRawBufferCopy();
            }

            // A null buff with a non-null item has already thrown in CompactSave; this check only
            // matters when item is null.
            if (resetBuff && buff != null)
            {
                buff.Reset();
            }

            return retValue;
        }

        /// <summary>
        /// Hívja a paraméterként megadott ICompactSerializer item tömb minden egyes elemének CompactSave metódusát a 
        /// bufferbe történő közös szerializációval. Nem hívja a tömb elemeire sem a Reset metódust, sem a GetRawBufferCopy metódust.
        /// </summary>
        /// <param name="buff">A bufferhez hozzáfűzve (resetbuff false) történő szerializáció buffere.</param>
        /// <param name="items">A szerializálni kívánt tömb.</param>
        /// <param name="itemsCanBeNull">Értéke true lehet. Ha true, akkor egy byte-tal mindegyik elem előtt elmenti, hogy az null-e vagy sem.</param>
        /// <param name="storeLenInBytes">B1-être tömb hosszára egy biyte-on tárolunk. B2-re két byte-on.</param>
        public static void CompactSaveArray<ItemType>(ByteBuffer buff, IList<ItemType> items, bool itemsCanBeNull,
            StoreLenInBytes storeLenInBytes) where ItemType : RentaZo.Common.ICompactSerializer
        {
            CompactSaveArray(buff, items, itemsCanBeNull, storeLenInBytes, delegate(ItemType item, ByteBuffer b) { item.CompactSave(b); });
        }

        /// <summary>
        /// Generic method to compact save an array object.
        /// </summary>
        /// <typeparam name="ItemType"></typeparam>
        /// <param name="buff"></param>
        /// <param name="items"></param>
        /// <param name="itemsCanBeNull"></param>
        /// <param name="storeLenInBytes"></param>
        /// <param name="compactSerializationAction">A delegate method that can serialize a bject onto a byte buffer. E.g. 
        /// <code>delegate (string item, ByteBuffer b) { item.CompactSave(b); }</code>. Note: writing the items.Length into
        /// the byte buffer and writing in the itemsCanBeNull info into the byte buffer are still perfomred.</param>
        public static void CompactSaveArray<ItemType>(ByteBuffer buff, IList<ItemType> items, bool itemsCanBeNull,
            StoreLenInBytes storeLenInBytes, Action<ItemType, ByteBuffer> compactSerializationAction)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items can not be null. Use a flag to indicate if an array if null and " +
                    "do not call CompactSaveArray at all.");
            }

            if (storeLenInBytes == StoreLenInBytes.B1)
            {
                // With B1 the count is truncated to its low byte, so 256 or more items produce a
                // stream that can't be read back. B2 throws above 65535.
                buff.WriteByte((byte)items.Count);
            }
            else if (storeLenInBytes == ByteBuffer.StoreLenInBytes.B2)
            {
                buff.Write2ByteUint(items.Count);
            }
            else if (storeLenInBytes == ByteBuffer.StoreLenInBytes.B4)
            {
                buff.WriteUint((uint)items.Count);
            }

            foreach (ItemType item in items)
            {
                if (itemsCanBeNull)
                {
                    // With itemsCanBeNull every item is preceded by a flag byte: 0 means null and
                    // nothing follows it, 1 means the item's data follows.
                    if (item == null)
                    {
                        buff.WriteByte(0);
                    }
                    else
                    {
                        buff.WriteByte(1);
                    }
                }
                else
                {
                    if (item == null)
                    {
                        throw new Exception("Items can not be null in the items array");
                    }
                }

                if (item != null)
                {
                    compactSerializationAction(item, buff);
                }
            }
        }

        /// <summary>
        /// Hívja a paraméterként megadott ICompactSerializer item tömb minden egyes elemének CompactSave metódusát a 
        /// bufferbe (resetbuff true) vagy a bufferhez hozzáfűzve (resetbuff false) történő szerializációval.
        /// Ha a resetbuff == true volt, akkor az elkészített szerializált tömbbel tér vissza (akkor is, ha a paraméterként megadott
        /// buffer nem lett üresen átadva hívásra visszatéréskor sem).
        /// Ha a resetbuff == false volt, akkor NullRerturn-nel tér vissza.
        /// </summary>
        /// <param name="buff">Szerializációhoz használt buffer.</param>
        /// <param name="items">Szerializálni kívánt item tömb.</param>
        /// <param name="itemsCanBeNull">Értéke true lehet. Ha true, akkor egy byte-tal mindegyik elem előtt elmenti, hogy az null-e vagy sem.</param>
        /// <param name="storeLenInBytes">B1-être tömb hosszára egy biyte-on tárolunk. B2-re két byte-on.</param>
        /// <param name="resetBuff">Ha true, a mostani buffer deszerializálási pozícióját 0-ra állítja a metódus.</param>
        /// <returns>Ha a resetbuff == true volt, akkor az elkészített szerializált tömb, egyébként null.</returns>		
        public static byte[] CompactSaveArrayAndGetBytes<ItemType>(ByteBuffer buff, IList<ItemType> items, bool itemsCanBeNull,
            StoreLenInBytes storeLenInBytes, bool resetBuff) where ItemType : RentaZo.Common.ICompactSerializer
        {
            byte[] retValue;
            if (items == null)
            {
                retValue = null;
            }
            else
            {
                if (buff == null)
                {
                    throw new ArgumentNullException("buff");
                }

                if (storeLenInBytes == StoreLenInBytes.B1)
                {
                    buff.WriteByte((byte)items.Count);
                }
                else if (storeLenInBytes == ByteBuffer.StoreLenInBytes.B2)
                {
                    buff.Write2ByteUint(items.Count);
                }
                else if (storeLenInBytes == ByteBuffer.StoreLenInBytes.B4)
                {
                    buff.WriteUint((uint)items.Count);
                }

                foreach (ItemType item in items)
                {
                    if (itemsCanBeNull)
                    {
                        if (item == null)
                        {
                            buff.WriteByte(0);
                        }
                        else
                        {
                            buff.WriteByte(1);
                        }
                    }
                    else
                    {
                        if (item == null)
                        {
                            throw new Exception("Items can not be null in the items array");
                        }
                    }

                    if (item != null)
                    {
                        item.CompactSave(buff);
                    }
                }

                retValue = buff.GetRawBufferCopy();
            }

            if (resetBuff && buff != null)
            {
                buff.Reset();
            }

            return retValue;
        }

        /// <summary>
        /// Creates a new object of the given type and deserializes it from the given byte buffer.
        /// </summary>
        /// <typeparam name="ItemType">Type of the object to create and deserialize.</typeparam>
        /// <param name="buff">Buffer containing the serialized byte stream.</param>
        /// <paramref name="assertIfNotEndOfBuff">Call assertIfNotEndOfBuff after deserialization</paramref>
        /// <returns>The created and deserialized object.</returns>
        public static ItemType CreateAndCompactLoad<ItemType>(ByteBuffer buff, bool assertIfNotEndOfBuff) 
            where ItemType : ICompactSerializer, new()
        {
            if (buff == null)
            {
                throw new ArgumentNullException("buff");
            }

            ItemType retValue;
            // An unset buffer (or an empty stream in ByteBufferWithStream) means "no object" and
            // gives default instead of reading.
            if (buff.IsNullBuffer)
            {
                retValue = default(ItemType);
            }
            else
            {
                // For value types default(ItemType) is non-null and is used directly. For
                // reference types a fresh instance is constructed.
                ItemType newItem = default(ItemType) != null ? default(ItemType) : new ItemType();
                retValue = newItem;
                
                retValue.CompactLoad(buff);
            }

            if (assertIfNotEndOfBuff)
            {
                buff.AssertIfNotEndOfBuff("Loading " + typeof(ItemType).ToString() + " from invalid data!");                
            }

            return retValue;
        }

        /// <summary>
        /// Creates a new array of the given type and deserializes it from the given byte buffer.
        /// </summary>
        /// <typeparam name="ItemType">Type of the object to create and deserialize.</typeparam>
        /// <param name="itemsBytes">Buffer containing the serialized byte stream.</param>
        /// <param name="itemsCanBeNull">True if one item can be null with flagging it with an additional byte.</param>
        /// <param name="storeLenInBytes">Hány bájton tároljuk az array hosszát.</param>
        /// <param name="assertIfNotEndOfBuff">True if the number of read bytes are to be checked against the length of valid data.</param>
        /// <returns>Tömbbel tér vissza.</returns>
        public static ItemType[] CreateAndCompactLoadArray<ItemType>(byte[] itemsBytes, bool itemsCanBeNull,                 
            StoreLenInBytes storeLenInBytes, bool assertIfNotEndOfBuff) where ItemType : ICompactSerializer, new()
        {
            ByteBuffer itembuff = new ByteBuffer();
            itembuff.SetBuffer(itemsBytes);

            return CreateAndCompactLoadArray<ItemType>(itembuff, itemsCanBeNull, storeLenInBytes, assertIfNotEndOfBuff);
        }

        /// <summary>
        /// Creates a new array of the given type and deserializes it from the given byte buffer.
        /// </summary>
        /// <typeparam name="ItemType">Type of the object to create and deserialize.</typeparam>
        /// <param name="itemsBytes">Buffer containing the serialized byte stream.</param>
        /// <param name="validDataLen">Valid data length in the array.</param>
        /// <param name="itemsCanBeNull">True if one item can be null with flagging it with an additional byte.</param>
        /// <param name="storeLenInBytes">Hány bájton tároljuk az array hosszát.</param>
        /// <param name="assertIfNotEndOfBuff">True if the number of read bytes are to be checked against the length of valid data.</param>
        /// <returns>Tömbbel tér vissza.</returns>
        public static ItemType[] CreateAndCompactLoadArray<ItemType>(byte[] itemsBytes, int validDataLen, 
            bool itemsCanBeNull, StoreLenInBytes storeLenInBytes, bool assertIfNotEndOfBuff) where ItemType : ICompactSerializer, new()
        {
            ByteBuffer itembuff = new ByteBuffer(itemsBytes, validDataLen);            

            return CreateAndCompactLoadArray<ItemType>(itembuff, itemsCanBeNull, storeLenInBytes, assertIfNotEndOfBuff);
        }

        /// <summary>
        /// Creates a new object from the paraméterként megadott byte buffer tömbből, ahol a tömb minden egyes eleme
        /// ICompactSerializer szerializációs interfészt implementáló.
        /// </summary>
        /// <typeparam name="ItemType">Type of the object to create and deserialize.</typeparam>
        /// <param name="buff">Buffer containing the serialized byte stream.</param>
        /// <param name="itemsCanBeNull">True if one item can be null with flagging it with an additional byte.</param>
        /// <param name="storeLenInBytes">Hány bájton tároljuk az array hosszát.</param>
        /// <param name="assertIfNotEndOfBuff">True if the number of read bytes are to be checked against the length of valid data.</param>
        /// <returns>Tömbbel tér vissza.</returns>
        public static ItemType[] CreateAndCompactLoadArray<ItemType>(ByteBuffer buff, bool itemsCanBeNull,
            StoreLenInBytes storeLenInBytes, bool assertIfNotEndOfBuff) where ItemType : ICompactSerializer, new()
        {
            return CreateAndCompactLoadArray<ItemType>(buff, itemsCanBeNull, storeLenInBytes,
                assertIfNotEndOfBuff, delegate(ByteBuffer b) { ItemType newItem = default(ItemType) != null ? default(ItemType) : new ItemType(); newItem.CompactLoad(b); return newItem; });
        }

        /// <summary>
        /// Creates a new object from the paraméterként megadott byte buffer tömbből, ahol a tömb minden egyes eleme
        /// ICompactSerializer szerializációs interfészt implementáló.
        /// </summary>
        /// <typeparam name="ItemType">Type of the object to create and deserialize.</typeparam>
        /// <param name="buff">Buffer containing the serialized byte stream.</param>
        /// <param name="itemsCanBeNull">True if one item can be null with flagging it with an additional byte.</param>
        /// <param name="storeLenInBytes">Hány bájton tároljuk az array hosszát.</param>
        /// <param name="assertIfNotEndOfBuff">True if the number of read bytes are to be checked against the length of valid data.</param>
        /// <param name="compactLoadAction">A delegate method that should load an object of the given type from the given byte
        /// buffer, e.g. delegate (ByteBuffer b) { string newItem = new string(); newItem.CompactLoad(b); return newItem; }</param>
        /// <returns>Tömbbel tér vissza.</returns>
        public static ItemType[] CreateAndCompactLoadArray<ItemType>(ByteBuffer buff, bool itemsCanBeNull,
            StoreLenInBytes storeLenInBytes, bool assertIfNotEndOfBuff, Func<ByteBuffer,ItemType> compactLoadAction)
        {
            if (buff == null)
            {
                throw new ArgumentNullException("buff");
            }

            ItemType[] retValue;
            if (buff.IsNullBuffer)
            {
                retValue = null;
            }
            else
            {
                int len;
                if (storeLenInBytes == StoreLenInBytes.B1)
                {
                    len = buff.ReadByte();
                }
                else if (storeLenInBytes == StoreLenInBytes.B2)
                {
                    len = buff.Read2ByteUint();
                }
                else if (storeLenInBytes == StoreLenInBytes.B4)
                {
                    // A B4 count of 2^31 or more wraps to a negative int and is rejected just
                    // below.
                    len = (int)buff.ReadUint();
                }
                else
                {
                    throw new Exception("Invalid number of bytes");
                }

                if (len < 0)
                {
                    throw new Exception("Invalid number of items");
                }

                // Items are read one at a time rather than preallocating len entries, so a corrupt
                // large count fails on the reads instead of on a single huge allocation.
                List<ItemType> loadedItems = new List<ItemType>();

                for (int i = 0; i < len; i++)
                {
                    bool isNow0 = false;
                    if (itemsCanBeNull)
                    {
                        isNow0 = buff.ReadByte() == 0;
                    }

                    if (!isNow0)
                    {
                        loadedItems.Add(compactLoadAction(buff));
                    }
                    else
                    {
                        // Null slots become default(ItemType); for value types this is
                        // indistinguishable from a real default value.
                        loadedItems.Add(default(ItemType));
                    }
                }

                retValue = loadedItems.ToArray();
            }

            if (assertIfNotEndOfBuff)
            {
                buff.AssertIfNotEndOfBuff("Loading items from invalid data!");
            }

            return retValue;
        }

        public enum StoreLenInBytes
        {
            /// <summary>
            /// 1 byte representation
            /// </summary>
            B1,

            /// <summary>
            /// 2 bytes represntation
            /// </summary>
            B2,

            /// <summary>
            /// 4 bytes representation
            /// </summary>
            B4
        }

        #endregion
    }
}
