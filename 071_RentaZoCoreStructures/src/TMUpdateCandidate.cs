/*
 * Reads a TM or corpus entry from a ByteBuffer; the entry exposes its source and target segments
 * and last-modified time.
 */
using Bridarix.Utils.Serialization;
using System;

namespace RentaZo.CoreStructures
{
    public interface ITMEntryDeserializer
    {
        ITMOrCorpusEntry DeserializeTMEntry(ByteBuffer buf);
    }

    public interface ITMOrCorpusEntry
    {
        Segment SourceSegment { get; }
        Segment TargetSegment { get; }
        DateTime LastModified { get; }
    }
}
