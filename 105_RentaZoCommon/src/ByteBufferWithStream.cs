using System.IO;
using System;
using RentaZo.Common;
namespace Bridarix.Utils.Serialization
{
    /// <summary>
    /// You can use this class to store and load structures on any network stream. CompactSave() must be called with buf=null,
    /// no external buffer is available. Note that the serializer is optimized to memory and NOT TO SPEED. This is
    /// absolutely ok for WAN connections.
    /// </summary>
    public partial class ByteBufferWithStream : ByteBuffer
	{
		/// <summary>
		/// A stream-backed variant: reads and writes go straight to the stream, and the in-memory
		/// array and fields of the base class are unused.
		/// </summary>
		private Stream stream;

        private Mode mode;
        public enum Mode
        {
            Read,
            Write,
            ReadWrite,
        }

		public ByteBufferWithStream(Stream stream)
		{            
            SetStream(stream, Mode.ReadWrite);
		}

        public ByteBufferWithStream(Stream stream, Mode operatingMode)
        {
            SetStream(stream, operatingMode);
        }

        public void SetStream(Stream stream, Mode operatingMode)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            if (operatingMode == Mode.Read || operatingMode == Mode.ReadWrite)
            {
                if (!stream.CanRead)
                    throw new ArgumentException("The stream must support read.");
            }

            if (operatingMode == Mode.Write || operatingMode == Mode.ReadWrite)
            {
                // Seek is required because EndSkipBytesRegion goes back to patch the skip length.
                if (!stream.CanWrite || !stream.CanSeek)
                    throw new ArgumentException("The stream must support write and seek.");
            }

            this.stream = stream;
            this.mode = operatingMode;
        }
		
		#region overrides extension byteBuffer's Protected Virtual Member funcs
		protected override byte read()
		{
			int read = stream.ReadByte();
			if (read < 0)
				throw new EndOfStreamException();
			return (byte)read;
		}
		protected override byte[] read(int length)
		{
			byte[] b = new byte[length];
			
			int offset = 0;
			while (offset < length)
			{
				int n = stream.Read(b, offset, length - offset);
				// Stream.Read may return fewer bytes than requested, so the loop continues until
				// length bytes have arrived; 0 means the stream ended early.
				if (n <= 0)
					throw new EndOfStreamException();
				offset += n;
			}
			
			return b;
		}
		protected override void write(params byte[] bytes)
		{
			stream.Write(bytes, 0, bytes.Length);
		}
		#endregion
		
		#region overrides byteBuffer's Virtual Member funcs
		/// <summary>
		/// At end of stream ReadByte returns -1, which is cast to 255, and the seek back by one
		/// still moves the position.
		/// </summary>
		public override byte PeekByte()
		{
			//1. read, 2.move back
			int retValue = stream.ReadByte();

			// go back 1 char
			stream.Seek(-1, SeekOrigin.Current);
			
			return (byte)retValue;
		}
		public override byte PeekByte(int offset)
		{
			//1. save position, 2. move forward( 2. alternative, moves back), 3. read, 4. go back - where you was
			long oldPos = stream.Position;

			stream.Seek(offset,SeekOrigin.Current);
			
			int retValue = stream.ReadByte();

			// go back where you was
			stream.Seek(oldPos, SeekOrigin.Begin);
			return (byte)retValue;
		}
		public override void Write(byte[] data)
		{
			write(data);
		}
		public override bool EndReached
		{
			get
			{
                // The base class tests against validDataLen; here the end of the stream itself is
                // the data boundary.
                return stream.Position == stream.Length;
			}
		}
        public override bool IsNullBuffer
        {
            get
            {
                // An empty stream is the representation of a null item written by CompactSave.
                return stream.Length == 0;
            }
        }
        public override int Position
        {
            get
            {
                return (int)stream.Position;
            }
            set
            {
                stream.Seek(value, SeekOrigin.Begin);
            }
        }
        public override int StartSkipBytesRegion()
        {
            int skipBytesPoz = (int)stream.Position;
            Write3ByteUint(0);

            return skipBytesPoz;
        }
        public override void EndSkipBytesRegion(int skipBytesPoz)
        {
            int skipbytes = (int)stream.Position - skipBytesPoz - 3;
            long tempStartPoz = stream.Position;
            stream.Seek(skipBytesPoz, SeekOrigin.Begin);
            Write3ByteUint(skipbytes);

            stream.Seek(tempStartPoz, SeekOrigin.Begin);
        }
        public override int GetSkipRegionEndPosition()
        {
            int skipBytesLenStoredForNextVersion = Read3ByteUint();

            return (int)stream.Position + skipBytesLenStoredForNextVersion;
        }
        public override void SkipToEndOfSkipRegion(int skipRegionEndPosition)
        {
            // Unlike the base class, this only checks against the stream length; seeking backwards
            // inside the stream is allowed.
            if (skipRegionEndPosition > stream.Length)
            {
                throw new System.IndexOutOfRangeException("CompactLoad error: trying to skip to a previous position.");
            }

            stream.Seek(skipRegionEndPosition, SeekOrigin.Begin);
        }
		
		/// <summary>
		/// Throws if the stream position is not at the end of the stream.
		/// </summary>
        public override void AssertIfNotEndOfBuff(string errorMessage)
        {
            if (stream.Position != stream.Length)
            {
                throw new Exception(errorMessage);
            }
        }
		
		#endregion
		
		#region overrides ByteBuffers onlyPublic Virtual Member funcs
		/// <summary>
        /// Returns a pointer to the internal byte buffer. This is SLOW WITH STREAM. Throws exception.
		/// </summary>
		/// <returns>raw bytes puf accessable,  l a y o u t  IS LOST</returns>
		public override byte[] GetRawBuffer()
		{
			// The methods that depend on the in-memory array are disabled because no array exists
			// behind a stream.
			throw new InvalidProgramException();
		}
		public override byte[] GetRawBufferCopy()
		{
			throw new InvalidProgramException();
		}
		
		public override void Reset()
		{
			throw new InvalidProgramException();
		}
        public override void SetBuffer(byte[] externalBuffer)
        {
            throw new InvalidProgramException();
        }
		#endregion
		
		#region Compact save/load method to stream
		/// <summary>
		/// Hívja a paraméterként megadott item CompactSave metódusát a bufferhez hozzáfűzve történő szerializációval.
		/// Ha az item null, a stream hosszát 0-ra állítja.
		/// </summary>
		/// <param name="buff">Szerializációhoz használt buffer.</param>
		/// <param name="item">Szerializálni kívánt item.</param>
		/// <param name="seekToStreamStart">Ha true, akkor a metódus a stream eleje elé áll vissza, hogy onnan indulva el tudjuk olvasni az olvasni kezdjük.</param>
		public static void CompactSave<ItemType>(ByteBufferWithStream buff, ItemType item, bool seekToStreamStart) 
            where ItemType : ICompactSerializer
		{
			if (item != null)
			{
				item.CompactSave(buff);
			}
            else
            {
                // A null item is stored as an empty stream, which IsNullBuffer then reports when
                // loading.
                buff.stream.SetLength(0);
            }

			if (seekToStreamStart)
			{
				buff.stream.Seek(0, SeekOrigin.Begin);
			}
		}
		#endregion
	}
}
