/*
 * Reads SegmentPair records one after another from a file, each built from a single read buffer
 * wrapped around the opened stream, until the stream reaches its end or an optional item limit
 * runs out. Progress is taken from the stream's position against its length. HashKeySorter pairs a
 * hash key with a frequency and sorts highest frequency first.
 */
using System;
using System.Collections.Generic;
using System.IO;

using RentaZo.Muse.Common.Retrain;
using Bridarix.Utils.Serialization;

namespace RentaZo.Muse
{
  internal class FileSegmentPairIterator : IDisposable
  {
    private FileStream fs;
    private ByteBufferWithStream buffer;
    /// <summary>
    /// A negative limit means no cap; any other value is counted down once per item.
    /// </summary>
    private int maxItemsToRead;

    public FileSegmentPairIterator(string fileName, int segPairProcessingLimit)
    {
      fs = File.Open(fileName, FileMode.Open, FileAccess.Read);
      buffer = new ByteBufferWithStream(fs, ByteBufferWithStream.Mode.Read);
      maxItemsToRead = segPairProcessingLimit;
    }

    public void Dispose()
    {
      if (fs != null)
      {
        fs.Close();
      }
    }

    public int ReadProgressTenthPercent
    {
      // Reports progress in tenths of a percent, e.g. position 250 of length 1000 gives 250; an
      // empty file reports complete.
      get { return fs.Length == 0 ? 1000 : (int)(fs.Position * 1000 / fs.Length); }
    }

    public IEnumerable<SegmentPair> GetSegPairs()
    {
      while (fs.Position < fs.Length)
      {
        // Trace with a limit of 2: it drops to 1 and yields, to 0 and yields, then to -1 and
        // stops, so exactly the limit is read; a limit of 0 yields nothing.
        if (maxItemsToRead >= 0)
        {
          maxItemsToRead--;
          if (maxItemsToRead < 0)
          {
            yield break;
          }
        }

        var pair = new SegmentPair(buffer);
        yield return pair;
      }
    }
  }

  internal class HashKeySorter : IComparable<HashKeySorter>
  {
    public int hashKeyInOriginal;
    public int frequency;

    public HashKeySorter(int hashKey, int frequency)
    {
      this.frequency = frequency;
      this.hashKeyInOriginal = hashKey;
    }

    public int CompareTo(HashKeySorter other)
    {
      // Negating the comparison puts larger frequencies first when sorting.
      return -frequency.CompareTo(other.frequency);
    }
  }
}
