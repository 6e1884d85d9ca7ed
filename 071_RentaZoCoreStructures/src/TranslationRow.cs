/*
 * A compactly serializable row with source and target segments, metadata, read-only decoration and
 * a Guid identity.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    public interface TranslationRow : ICompactSerializable
    {
        Segment Source { get; }
        Segment Target { get; }
        RowMeta Meta { get; }
        RowDecoration Decoration { get; }
        Guid RowID { get; }
    }
}
