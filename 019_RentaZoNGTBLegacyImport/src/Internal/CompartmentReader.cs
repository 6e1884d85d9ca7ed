using System;
using System.IO;
using System.Text;

namespace RentaZo.NGTB.LegacyImport.Internal;

/// <summary>
/// Reads the data-file side of a compartment pair: the terminator-padded GUID header and the
/// uint length-prefixed compartment bodies the index's Position fields point at. Compartments
/// are read one at a time.
/// </summary>
internal sealed class CompartmentReader : IDisposable
{
    private readonly FileStream _stream;
    private readonly BinaryReader _reader;

    public CompartmentReader(string dataFilePath)
    {
        _stream = new FileStream(dataFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        _reader = new BinaryReader(_stream);
    }

    /// <summary>
    /// Reads the file's GUID: a zero-terminated, padded ASCII record of 45 bytes.
    /// </summary>
    public string ReadGuid()
    {
        // Always consumes 45 bytes, so the stream ends up positioned after the header even when
        // the string is shorter.
        byte[] raw = _reader.ReadBytes(45);
        int end = Array.IndexOf(raw, (byte)0);
        if (end < 0)
        {
            // With no terminator all 45 bytes are used.
            end = raw.Length;
        }
        return Encoding.ASCII.GetString(raw, 0, end);
    }

    public byte[] ReadCompartmentData(uint position)
    {
        // Position is absolute from the file start; the uint prefix at that position gives the
        // body length.
        _stream.Seek(position, SeekOrigin.Begin);
        uint size = _reader.ReadUInt32();
        long remaining = _stream.Length - _stream.Position;
        // A declared size larger than the rest of the file is clamped, so a truncated body is
        // returned short rather than throwing.
        long count = Math.Min((long)size, Math.Max(remaining, 0L));
        // The int.MaxValue check runs after clamping, so only a file over 2 GiB can reach it.
        if (count > int.MaxValue)
        {
            throw new InvalidDataException(
                $"Compartment at position {position} declares a size of {size} bytes, which cannot be read.");
        }
        return _reader.ReadBytes((int)count);
    }

    public void Dispose()
    {
        _reader.Dispose();
        _stream.Dispose();
    }
}
