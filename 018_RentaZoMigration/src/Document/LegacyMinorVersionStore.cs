/*
 * Keeps length-prefixed byte records in one file. Append writes a three-byte little-endian length
 * and then the buffer's bytes at the end of the file, and returns the offset where that record
 * starts. ReadByteBuffer and ReadSegment seek back to such an offset. ReadStatus reads at the
 * stream's current position instead, so it relies on the previous read ending where the next
 * record starts.
 */
using System;
using System.IO;

namespace RentaZo.Migration.Document
{
	class LegacyMinorVersionStore : IDisposable
	{
		private FileStream fs;
		
		private LegacyByteBuffer myBuffer = new LegacyByteBuffer (84987);

		public LegacyMinorVersionStore(string FullPath)
		{
            string dir = Path.GetDirectoryName(FullPath);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

			this.fs = File.Open (FullPath, FileMode.OpenOrCreate);
		}

		public uint Append(LegacyByteBuffer b)
		{
			uint pos = (uint) this.fs.Seek (0, SeekOrigin.End);
			int npos = b.Position;
			// A length of 70000 is written as bytes 112, 17, 1; any length above 16,777,215 loses
			// its high bits.
			this.fs.WriteByte ((byte) (npos % 256));
			npos >>= 8;
			this.fs.WriteByte ((byte) (npos % 256));
			npos >>= 8;
			this.fs.WriteByte ((byte) (npos % 256));
			this.fs.Write (b.GetRawBuffer (), 0, b.Position);

			return pos;
		}

		public LegacyByteBuffer ReadByteBuffer(uint filePos)
		{
			this.fs.Seek (filePos, SeekOrigin.Begin);
			int size = this.fs.ReadByte ();
			size += this.fs.ReadByte () * 256;
			size += this.fs.ReadByte () * 256 * 256;
			LegacyByteBuffer rv = new LegacyByteBuffer (size);
			this.fs.Read (rv.GetRawBuffer (), 0, size);

			return rv;
		}

		// A single-threaded convenience method for reading segment data.
		private void readIntoMyBuffer(uint filePos)
		{
			this.fs.Seek (filePos, SeekOrigin.Begin);
			int size = this.fs.ReadByte ();
			size += this.fs.ReadByte () * 256;
			size += this.fs.ReadByte () * 256 * 256;

			// The shared buffer is replaced only when a record is larger than it, and is otherwise
			// reset and reused.
			if (myBuffer.GetRawBuffer ().Length < size) 
				myBuffer = new LegacyByteBuffer (size);
			else
				myBuffer.Reset ();

			this.fs.Read (myBuffer.GetRawBuffer (), 0, size);
		}
		
		public LegacySegment ReadSegment(uint filePos)
		{
			// Now caching...
			LegacySegment rv = new LegacySegment();
			readIntoMyBuffer(filePos);
			rv.CompactLoad (myBuffer);

			return rv;
		}

		public LegacyTranslationSegmentStatus ReadStatus()
		{
			// Now caching...
			LegacyTranslationSegmentStatus rv = new LegacyTranslationSegmentStatus();
			readIntoMyBuffer((uint) this.fs.Position);
			rv.CompactLoad(myBuffer);
			rv.dirty = false;

			return rv;
		}

		#region IDisposable Members

		public void Dispose()
		{
			if(this.fs != null) this.fs.Close ();
		}

		#endregion
	}
}
