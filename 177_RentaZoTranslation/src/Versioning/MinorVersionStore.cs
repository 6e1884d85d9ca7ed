using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Bridarix.Utils.Serialization;

namespace RentaZo.Translation.Versioning
{
    /// <summary>
    /// File of serialized information
    /// necessary for 'undo/redo/versioning' functionality.
    /// To keep Doc load time short the most simple implementation used now ..
    /// Open MinorVersionStore when load doc, and close and dispose it when close doc.
    /// </summary>
    public class MinorVersionStore : IDisposable
    {
        //size limit of the version store (500 Mbytes)
        private const int versionStorageLimit = 500000000;

        //initial size of the byte buffer (test record: doc with 20000 seg.)
        private const int byteBufferSize = 84975;
        
        //file stream in which store minor versions and versions indices
        private FileStream fs = null;

        //three byte buffers used to save / read / buffer file parts:
        private ByteBuffer myBuffer = new ByteBuffer(byteBufferSize); // temp buffer to read

        //holds buffer of source and meta (separated from trg for speed)
        private readonly ByteBuffer sourceAndMetaBuffer = new ByteBuffer(byteBufferSize);
        
        //holds buffer of target and decoration (separated from source for speed)
        private readonly ByteBuffer targetAndDecorBuffer = new ByteBuffer(byteBufferSize);       

        /// <summary>
        /// Creates a MinorVersion store with f file name. If the file with the same name exists
        /// it is opened, otherwise it is created.
        /// </summary>
        /// <param name="fullPath">the file's name where store all data.</param>
        public MinorVersionStore(string fullPath)
        {
          // For a bare file name with no folder part this yields an empty string, which
          // Directory.CreateDirectory rejects.
          string folderName = Path.GetDirectoryName(fullPath);  //throws exception if problem
          if (!Directory.Exists(folderName))
          {
            Directory.CreateDirectory(folderName);
          }
          // OpenOrCreate keeps an existing store, so file positions saved in rows by an earlier
          // session stay valid; new data is only ever appended.
          fs = File.Open(fullPath, FileMode.OpenOrCreate);
        }

        public void Dispose() //This will executing at, for example, when the doc is closed. 
        {
            if (fs != null)
            {
              fs.Close();
            }
        }

        //variable length int serialisation:
        //every number CompactNumber:  bits(bytes): 0,1234567 8,1234567 16,1234567  24,12345678
        //it is little-endian: LSB is written out first
        //The first three bytes hold 7 bits of the value each, their most significant bit is the
        //continue sign (1 if more bytes follow). The fourth byte holds the remaining 8 bits,
        //so the value has to be non-negative and less than 536870912.
        private List<byte> TurnCompactNumberInBytes(int i, bool writeOutBytes = true)
        {
            // The limit is 2^29 = 536870912: three 7-bit groups plus one full 8-bit group. The
            // 500000000 storage limit stays below it, so every file offset fits.
            if (i < 0 || i >= (1 << (7 + 7 + 7 + 8)))
            {
              throw new Exception("Out of the range of 4 byte variable lenght serialisation.");
            }
            List<byte> rv = new List<byte>();
            
            while (true)
            {
                // The rv.Count check stops after three continued bytes, so the fourth byte carries
                // 8 value bits and no continue flag. Example: 300 gives 0xAC (44 | 128) and then
                // 0x02.
                if (i > 127 && rv.Count < 3) //127 is carry flag bit's number (128) minus 1 (2^7-1)
                {
                    byte b = (byte)((i & 127) | 128);
                    rv.Add(b);
                    if (writeOutBytes)
                    {
                        fs.WriteByte(b);
                    }
                }
                else // last section of this number-bytes in this case no carry flag bit (128)
                {
                    rv.Add((byte)i);
                    if (writeOutBytes)
                    {
                        fs.WriteByte((byte)i);
                    }
                    return rv;
                }
                // The shift runs only after a continued byte, so the remaining value is the higher
                // bits not yet written.
                i >>= 7;  // drop the 7 bits already written
            }
        }
        private List<byte> GetCompactNumberInBytes(int i)
        {
            return TurnCompactNumberInBytes(i, false);
        }
        private List<byte> WriteCompactNumber(int i)
        {
            return TurnCompactNumberInBytes(i, true);
        }

        // CompactNumber details: see above. Reads back a CompactNumber from the current
        // position of the file stream and decodes its value.
        private int readCompactNumberFromMyStream()
        {
          int result = 0;

          // This must mirror the writer: at most three bytes with the continue flag, then a fourth
          // byte taken whole. Reading 0xAC, 0x02 gives 44 + (2 << 7) = 300.
          for (int mul = 0; ; mul++)
          {
            // At end of file ReadByte returns -1, which has bit 128 set, so it would be decoded as
            // a value byte rather than reported.
            int ib = fs.ReadByte();
            if ((ib & 128) != 0 && mul < 3)
            {
              result += (ib & 127) << (mul * 7); // continue sign set: add the lower 7 bits
            }
            else
            {
              result += ib << (mul * 7);         // last byte of the number
              return result;
            }
          }
        }

        #region private functions for store and then read from buffer format

        /// <summary>
        /// Save a ByteBuffer to file with size prefixed for special read later. 
        /// (e.g.: source and meta OR target and decoration of a trans unit can be separately stored.)
        /// length of the ByteBuffer is serialized as a CompactNumber.
        /// Returns with the position of the beginning of the stored buffer.
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        private int appendByteBufferToFile(ByteBuffer buf)
        {
          // The position is taken before the length prefix is written, so the returned offset
          // points at the prefix. readByteBuffer and readIntoMyBuffer expect exactly that.
          int oldPosition = (int)fs.Seek(0, SeekOrigin.End);
          // Only the filled part of the buffer, up to Position, is stored, not its whole capacity.
          int length = buf.Position;
          this.WriteCompactNumber(length);
          fs.Write(buf.GetRawBuffer(), 0, length);
          return oldPosition;
        }

        /// <summary>
        /// Reads ByteBuffer from file pos and gives it back
        /// </summary>
        /// <param name="filePos"></param>
        /// <returns></returns>
        private ByteBuffer readByteBuffer(int filePos)
        {
          fs.Seek(filePos, SeekOrigin.Begin);
          int length = readCompactNumberFromMyStream();
          ByteBuffer rv = new ByteBuffer(length);
          // A single Read call is trusted to fill all length bytes; a short read would leave the
          // tail of the buffer unfilled.
          fs.Read(rv.GetRawBuffer(), 0, length);
          return rv;
        }

        /// <summary>
        /// Reads bytebuffer into internal reused _buffer
        /// </summary>
        /// <param name="filePos"></param>
        private void readIntoMyBuffer(int filePos)
        {
          fs.Seek(filePos, SeekOrigin.Begin);
          int length = readCompactNumberFromMyStream();

          // The buffer only grows, never shrinks, so after one large record later reads reuse the
          // larger array.
          if (myBuffer.GetRawBuffer().Length < length)
          {
            // dynamic but bounded increase of _buffer:
            myBuffer = new ByteBuffer(length);
          }
          else
          {
            myBuffer.Reset();
          }
          // The raw array can be longer than length, so bytes past length may still hold data from
          // an earlier record. The parsers must stop at the record's own content.
          fs.Read(myBuffer.GetRawBuffer(), 0, length);
        }

        #endregion

        #region serialisation to/in fs

        // *** Writing rows into file:  

        /// <summary>
        /// Appends row at the end of the file. Doesn't check if the resp. minor version
        /// has been stored before.
        /// </summary>
        /// <param name="row"></param>
        public void AppendRow(CoreStructures.TranslationRowImpl row, bool saveSourceAndMeta)
        {
          // The offset is computed before anything is written, so both records' positions can be
          // set on the decoration ahead of time. This relies on appendByteBufferToFile appending
          // in the same order.
          uint storageOffset = (uint)fs.Seek(0, SeekOrigin.End);
          if (storageOffset > versionStorageLimit)
          {
            throw new VersionStorageFullException();
          }
			
          List<byte> bytesCompactNumber = new List<byte>();

          RentaZo.CoreStructures.RowDecorationImpl dec = row.Decoration as RentaZo.CoreStructures.RowDecorationImpl;
          CoreStructures.IRowDecorationVersionEdit decEdit = (CoreStructures.IRowDecorationVersionEdit)dec;

          // If the size check fails, these values restore the decoration so it never points at
          // records that were not written.
          int oldSrcMetaFilePos = decEdit.SrcMetaMinorVersionStoreFilePos; // to have oldies to rewrite in case of fail
          int oldTrgDecorFilePos = decEdit.TrgDecorMinorVersionStoreFilePos; // same

          if (saveSourceAndMeta) // save source and meta only if source or meta have been changed
          {
            decEdit.SrcMetaMinorVersionStoreFilePos = (int)storageOffset;
            sourceAndMetaBuffer.Reset();
            row.Source.CompactSave(sourceAndMetaBuffer);
            row.Meta.CompactSave(sourceAndMetaBuffer);
            // The size of the length prefix is counted here without writing, because the target
            // record starts right after the prefix and the source data.
            bytesCompactNumber = GetCompactNumberInBytes(sourceAndMetaBuffer.Position);
            // Example: an offset of 1000 with 200 bytes of data and a 2-byte prefix puts the
            // target and decoration record at 1202.
            storageOffset += (uint)sourceAndMetaBuffer.Position + (uint)bytesCompactNumber.Count;
          }

          // When source and meta are not saved, the previous source position is kept, so the row
          // keeps pointing at its older, unchanged source record.
          decEdit.TrgDecorMinorVersionStoreFilePos = (int)storageOffset;
          targetAndDecorBuffer.Reset();
          row.Target.CompactSave(targetAndDecorBuffer);
					dec.CompactSave(targetAndDecorBuffer);
          bytesCompactNumber = GetCompactNumberInBytes(targetAndDecorBuffer.Position);

          // This check covers the whole write before any byte reaches the file, so a full store
          // never ends up holding half a row.
          if (storageOffset + (uint)targetAndDecorBuffer.Position + (uint)bytesCompactNumber.Count > versionStorageLimit)
          {
            // file would grow too large! rewrite decoration to the version before
            decEdit.SrcMetaMinorVersionStoreFilePos = oldSrcMetaFilePos;
            decEdit.TrgDecorMinorVersionStoreFilePos = oldTrgDecorFilePos;
            throw new VersionStorageFullException();
          }

          // The write order must match the offsets computed above: source and meta first, then
          // target and decoration.
          if (saveSourceAndMeta)
          {
            this.appendByteBufferToFile(sourceAndMetaBuffer);
          }

          this.appendByteBufferToFile(targetAndDecorBuffer);
        }

        /// <summary>
        /// Reads a row back from the given file positions. Makes its decoration unchanged
        /// (so not wasting space and time to store this unchanged)
        /// </summary>
        /// <param name="srcFilePos">File position of the source and meta.</param>
        /// <param name="trgFilePos">File position of the target and decoration.</param>
        /// <returns></returns>
        public CoreStructures.TranslationRowImpl GetOneRow(int srcFilePos, int trgFilePos)
        {
          // The same reused buffer serves both records. Source and meta are parsed fully before
          // the target record overwrites the buffer.
          this.readIntoMyBuffer(srcFilePos);
          CoreStructures.Segment source = new CoreStructures.Segment(myBuffer);
          string wsMetaChar;
          // The meta parse returns a value that the decoration constructor needs, which links the
          // two separately stored records.
          CoreStructures.RowMeta meta = new CoreStructures.RowMeta(myBuffer, out wsMetaChar);
          this.readIntoMyBuffer(trgFilePos);
          CoreStructures.Segment target = new CoreStructures.Segment(myBuffer);
          CoreStructures.RowDecorationImpl decoration = new CoreStructures.RowDecorationImpl(myBuffer, wsMetaChar);
          ((CoreStructures.IRowDecorationStorage)decoration).ClearDirty();

          CoreStructures.TranslationRowImpl row = new CoreStructures.TranslationRowImpl(source, target, meta, decoration);
          return row;
        }

        /// <summary>
        /// Reads the list of indexed rows back from the given file position.
        /// </summary>
        public List<RentaZo.CoreStructures.TranslationRowImpl> ReadRows(int filepoz)
        {
          ByteBuffer lengthAndIdxesBuffer = this.readByteBuffer(filepoz);
          int  length = lengthAndIdxesBuffer.ReadCompactNumber();
          List<RentaZo.CoreStructures.TranslationRowImpl> readRows = new List<RentaZo.CoreStructures.TranslationRowImpl>();
          for (int i = 0; i < length; i++)
          {
            readRows.Add(
              GetOneRow((lengthAndIdxesBuffer.ReadCompactNumber()), (lengthAndIdxesBuffer.ReadCompactNumber())));
          }
          return readRows;
        }

        public void SaveModifiedRows(DocumentRowDiffRange[] differences, int currentMinorVersion)
        {
            for (int r = 0; r < differences.Length; r++)
            {
              for (int n = 0; n < differences[r].NewRows.Length; n++)
              {
                RentaZo.CoreStructures.TranslationRow tru = differences[r].NewRows[n];
                (tru.Decoration as CoreStructures.IRowDecorationVersionEdit).LastSavedMinorVersionNumber = currentMinorVersion;
                this.AppendRow(tru as CoreStructures.TranslationRowImpl, (tru.Decoration as CoreStructures.IRowDecorationVersionEdit).IsSrcMetaChanged);
              }
            }
        }

        /// <summary>
        /// Returns the file position of the index record, which ReadRows accepts to rebuild the
        /// document.
        /// </summary>
        public int SaveAllRowsAndCreateIdxToInitialiseStore(IEnumerable<RentaZo.CoreStructures.TranslationRowImpl> rows)
        {
          foreach (RentaZo.CoreStructures.TranslationRowImpl row in rows)
          {
            (row.Decoration as CoreStructures.IRowDecorationVersionEdit).LastSavedMinorVersionNumber = 0;
            // All rows are written before the index, because the index records the file positions
            // AppendRow just assigned.
            this.AppendRow(row, true); // save always source and meta if it is called from initialisation
          }
          return this.SaveRowIndices(rows);
        }

        /// <summary>
        /// Store all row indices (and their total number at the beginning of buffer)
        /// </summary>
        /// <param name="rows">Rows to store indices.</param>
        public int SaveRowIndices(IEnumerable<RentaZo.CoreStructures.TranslationRowImpl> rows)
        {
          //every index written out with CompactNumber wich could occupy maximum 4 bytes
          int rowsLength = rows.Count(x => x != null);
          // Each compact number takes at most 4 bytes, so the count plus two positions per row
          // fits this size. Example: 10 rows need 4 + 80 = 84 bytes.
          ByteBuffer element = new ByteBuffer(sizeof(uint) + 2 * rowsLength * sizeof(uint));
          element.WriteCompactNumber(rowsLength);
          foreach (RentaZo.CoreStructures.TranslationRowImpl tr in rows)
          {
            if (tr != null)
            {
              element.WriteCompactNumber(((tr.Decoration as CoreStructures.IRowDecorationVersionEdit).SrcMetaMinorVersionStoreFilePos));
              element.WriteCompactNumber(((tr.Decoration as CoreStructures.IRowDecorationVersionEdit).TrgDecorMinorVersionStoreFilePos));
            }
          }
          return this.appendByteBufferToFile(element);
        }

          #endregion
        }
}
