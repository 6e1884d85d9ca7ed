/*
 * Metadata values share a Name through the abstract MetaValue base, with each nested sealed record
 * carrying one kind of payload; Relationship links a source entry to a target entry by type.
 */
using System;
using System.Collections.Immutable;

namespace RentaZo.NGTB.Model
{
    public abstract record MetaValue(string Name)
    {
        public sealed record Text(string Name, string Value) : MetaValue(Name);

        public sealed record Integer(string Name, long Value) : MetaValue(Name);

        public sealed record Real(string Name, double Value) : MetaValue(Name);

        public sealed record DateTimeUtc(string Name, DateTime Value) : MetaValue(Name);

        public sealed record Bool(string Name, bool Value) : MetaValue(Name);

        /// <summary>
        /// Record equality compares ImmutableArray by its underlying array reference, so two
        /// IntVectors holding equal elements in separate arrays are unequal.
        /// </summary>
        public sealed record IntVector(string Name, ImmutableArray<int> Values) : MetaValue(Name);

        public sealed record Image(string Name, SatelliteRef Ref) : MetaValue(Name);

        public sealed record ValueSet(string Name, int SelectedIndex) : MetaValue(Name);
    }

    public sealed record Relationship(EntryId Source, EntryId Target, RelationshipType Type);
}
