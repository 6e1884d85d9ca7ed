/*
 * Maps integer legacy metadata data-type codes to factories that create a matching definition
 * object and an empty value object. The codes sit in one static table that is indexed by code when
 * the class initialises. ForDataType reads that index and falls back to the code-0 string entry
 * for any code not in the table.
 */
using System;
using System.Collections.Generic;
using RentaZo.Termbase.Common;

namespace RentaZo.NGTB.LegacyApi.Internal;

internal static class LegacyMetaTypeRegistry
{
    /// <summary>
    /// Each factory builds a new object per call, so callers may change what they get without
    /// affecting later calls.
    /// </summary>
    public sealed class Entry
    {
        public int DataType { get; }
        public Func<TBMetaDefinition> CreateDefinition { get; }
        public Func<TBPolymorphicValue> CreateEmptyValue { get; }

        public Entry(int dataType,
                     Func<TBMetaDefinition> createDefinition,
                     Func<TBPolymorphicValue> createEmptyValue)
        {
            DataType = dataType;
            CreateDefinition = createDefinition;
            CreateEmptyValue = createEmptyValue;
        }
    }

    /// <summary>
    /// The value-set code 4 pairs its definition with a string empty value, since value sets are
    /// exchanged as label strings.
    /// </summary>
    private static readonly IReadOnlyList<Entry> All = new[]
    {
        new Entry(0,
            () => new TBStringMetaDefinition(),
            () => new TBStringValue()),

        new Entry(1,
            () => new TBIntegerMetaDefinition(),
            () => new TBIntegerValue()),

        new Entry(2,
            () => new TBFloatingPointMetaDefinition(),
            () => new TBFloatingPointValue()),

        new Entry(3,
            () => new TBDateTimeMetaDefinition(),
            () => new TBDateTimeValue()),

        new Entry(4,
            () => new TBValueSetMetaDefinition(),
            () => new TBStringValue()),

        new Entry(5,
            () => new TBBooleanMetaDefinition(),
            () => new TBBooleanValue()),

        new Entry(6,
            () => new TBCaseSenseMetaDefinition(),
            () => new TBCaseSenseValue()),

        new Entry(7,
            () => new TBPartialMatchMetaDefinition(),
            () => new TBPartialMatchValue()),

        new Entry(8,
            () => new TBIntegerVectorMetaDefinition(),
            () => new TBIntegerVectorValue()),

        new Entry(9,
            () => new TBImageMetaDefinition(),
            () => new TBImageValue()),
    };

    /// <summary>
    /// Must stay declared after All, because static initialisers run in text order and BuildIndex
    /// enumerates All.
    /// </summary>
    private static readonly Dictionary<int, Entry> ByDataType = BuildIndex();

    public static Entry ForDataType(int dataType)
        => ByDataType.TryGetValue(dataType, out var e) ? e : All[0];

    /// <summary>
    /// Uses Add, so a duplicate code in All throws while the class initialises instead of silently
    /// replacing an entry.
    /// </summary>
    private static Dictionary<int, Entry> BuildIndex()
    {
        var d = new Dictionary<int, Entry>(All.Count);
        foreach (var e in All)
            d.Add(e.DataType, e);
        return d;
    }
}
