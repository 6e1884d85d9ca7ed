/*
 * Converts metadata between legacy TBMetaInfo values and MetaValue records, in both directions.
 * Definitions are first grouped by scope into name-keyed indexes, either one scope at a time with
 * BuildScopeIndex or all three at once in a MetaSchema. The conversions look up a value's
 * definition by name, mainly to turn value-set labels into indexes and back. Values that cannot be
 * converted are dropped from the output rather than reported.
 */
using System;
using System.Collections.Generic;
using RentaZo.Termbase.Common;
using System.Collections.Immutable;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB.LegacyApi.Internal;

internal static class MetaConversion
{
    public sealed class MetaSchema
    {
        public IReadOnlyDictionary<string, MetaDefinition>? Entry { get; }
        public IReadOnlyDictionary<string, MetaDefinition>? Language { get; }
        public IReadOnlyDictionary<string, MetaDefinition>? Term { get; }

        private MetaSchema(
            IReadOnlyDictionary<string, MetaDefinition>? entry,
            IReadOnlyDictionary<string, MetaDefinition>? language,
            IReadOnlyDictionary<string, MetaDefinition>? term)
        {
            Entry = entry;
            Language = language;
            Term = term;
        }

        /// <summary>
        /// Returns null rather than an empty schema for null or empty input. Any of the three
        /// indexes can itself be null when no definition has that scope.
        /// </summary>
        public static MetaSchema? From(IReadOnlyList<MetaDefinition>? definitions)
        {
            if (definitions is null || definitions.Count == 0) return null;
            return new MetaSchema(
                BuildScopeIndex(definitions, MetaScope.Entry),
                BuildScopeIndex(definitions, MetaScope.Language),
                BuildScopeIndex(definitions, MetaScope.Term));
        }
    }

    /// <summary>
    /// Keys compare ordinally, so names are case-sensitive, and a later definition with the same
    /// name replaces an earlier one. The dictionary is created only once a match is found, so a
    /// scope with no definitions yields null rather than an empty map.
    /// </summary>
    public static IReadOnlyDictionary<string, MetaDefinition>? BuildScopeIndex(
        IReadOnlyList<MetaDefinition>? definitions, MetaScope scope)
    {
        if (definitions is null || definitions.Count == 0) return null;
        Dictionary<string, MetaDefinition>? result = null;
        foreach (var d in definitions)
        {
            if (d.Scope != scope) continue;
            result ??= new Dictionary<string, MetaDefinition>(StringComparer.Ordinal);
            result[d.Name] = d;
        }
        return result;
    }

    public static ImmutableArray<MetaValue> ToV2(
        IEnumerable<TBMetaInfo>? metas,
        IReadOnlyDictionary<string, MetaDefinition>? defsByName)
    {
        if (metas is null) return ImmutableArray<MetaValue>.Empty;
        var builder = ImmutableArray.CreateBuilder<MetaValue>();
        foreach (var mi in metas)
        {
            var v = ToV2Value(mi, defsByName);
            if (v is not null) builder.Add(v);
        }
        return builder.ToImmutable();
    }

    /// <summary>
    /// Checks for a default array before casting, because enumerating a default ImmutableArray
    /// through IEnumerable throws InvalidOperationException.
    /// </summary>
    public static List<TBMetaInfo> ToLegacy(
        ImmutableArray<MetaValue> metas,
        TBMetaScope scope,
        IReadOnlyDictionary<string, MetaDefinition>? defsByName)
        => metas.IsDefaultOrEmpty
            ? new List<TBMetaInfo>()
            : ToLegacy((IEnumerable<MetaValue>)metas, scope, defsByName);

    public static List<TBMetaInfo> ToLegacy(
        IEnumerable<MetaValue>? metas,
        TBMetaScope scope,
        IReadOnlyDictionary<string, MetaDefinition>? defsByName)
    {
        var list = new List<TBMetaInfo>();
        if (metas is null) return list;
        foreach (var m in metas)
        {
            var pv = ToLegacyValue(m, defsByName);
            if (pv is null) continue;
            list.Add(new TBMetaInfo(m.Name, scope, pv));
        }
        return list;
    }

    /// <summary>
    /// A definition of kind ValueSet takes priority over the runtime value type: the value is
    /// turned into a string, and its position in AllowedValues becomes the index. For example, with
    /// allowed values ["low", "high"], "high" gives 1, while "medium" or an empty list gives 0.
    /// </summary>
    private static MetaValue? ToV2Value(TBMetaInfo mi,
        IReadOnlyDictionary<string, MetaDefinition>? defs)
    {
        if (mi?.Value is null || mi.Value.ValueAsObject is null) return null;
        var name = mi.Name ?? string.Empty;

        MetaDefinition? def = null;
        defs?.TryGetValue(name, out def);

        if (def is not null && def.Kind == MetaKind.ValueSet)
        {
            var s = mi.Value.ValueAsObject as string ?? mi.Value.ValueAsObject!.ToString() ?? string.Empty;
            int idx = !def.AllowedValues.IsDefaultOrEmpty
                ? def.AllowedValues.IndexOf(s)
                : -1;
            return new MetaValue.ValueSet(name, idx < 0 ? 0 : idx);
        }

        // Nullable legacy values without a value, and legacy value types not listed here, give
        // null and are left out by ToV2.
        switch (mi.Value)
        {
            case TBStringValue sv:
                return new MetaValue.Text(name, sv.Value ?? string.Empty);
            case TBIntegerValue iv when iv.Value.HasValue:
                return new MetaValue.Integer(name, iv.Value.Value);
            case TBFloatingPointValue fv when fv.Value.HasValue:
                return new MetaValue.Real(name, fv.Value.Value);
            case TBBooleanValue bv when bv.Value.HasValue:
                return new MetaValue.Bool(name, bv.Value.Value);
            case TBDateTimeValue dv when dv.Value.HasValue:
                return new MetaValue.DateTimeUtc(name, ToUtc(dv.Value.Value));
            case TBIntegerVectorValue vv when vv.Value is not null:
                return new MetaValue.IntVector(name, ImmutableArray.Create<int>(vv.Value!));
            case TBImageValue imgv when imgv.Value is not null:
                return new MetaValue.Image(name, new SatelliteRef(imgv.Value!.ID));
        }

        return null;
    }

    /// <summary>
    /// Integers are clamped to the int range, so 5000000000 becomes int.MaxValue. Value sets become
    /// their label string, which is empty when the index or definition is missing. An image without
    /// a reference gives null, which ToLegacy skips.
    /// </summary>
    private static TBPolymorphicValue? ToLegacyValue(MetaValue m,
        IReadOnlyDictionary<string, MetaDefinition>? defs)
    {
        switch (m)
        {
            case MetaValue.Text t:     return new TBStringValue(t.Value);
            case MetaValue.Integer i:  return new TBIntegerValue(ClampToInt(i.Value));
            case MetaValue.Real r:     return new TBFloatingPointValue(r.Value);
            case MetaValue.Bool b:     return new TBBooleanValue(b.Value);
            case MetaValue.DateTimeUtc d: return new TBDateTimeValue(ToUtc(d.Value));
            case MetaValue.IntVector iv:
                return new TBIntegerVectorValue(iv.Values.IsDefaultOrEmpty ? Array.Empty<int>() : ImmutableArrayToArray(iv.Values));
            case MetaValue.ValueSet vs:
                return new TBStringValue(ResolveValueSetText(m.Name, vs.SelectedIndex, defs));
            case MetaValue.Image img:
                return img.Ref.IsNone ? null : new TBImageValue(new TBSatelliteProxy<TBImage>(img.Ref.Id));
        }
        return null;
    }

    private static int ClampToInt(long value)
        => value > int.MaxValue ? int.MaxValue
         : value < int.MinValue ? int.MinValue
         : (int)value;

    private static string ResolveValueSetText(string name, int index,
        IReadOnlyDictionary<string, MetaDefinition>? defs)
    {
        if (defs != null &&
            defs.TryGetValue(name, out var def) &&
            !def.AllowedValues.IsDefaultOrEmpty &&
            index >= 0 && index < def.AllowedValues.Length)
        {
            return def.AllowedValues[index];
        }
        return string.Empty;
    }

    /// <summary>
    /// Copies element by element into a new array, so the legacy value gets its own int[].
    /// </summary>
    private static int[] ImmutableArrayToArray(ImmutableArray<int> values)
    {
        var a = new int[values.Length];
        for (int i = 0; i < values.Length; i++) a[i] = values[i];
        return a;
    }

    /// <summary>
    /// DateTime.MinValue is returned unchanged, so the local offset never shifts it. Any other
    /// non-UTC value, including an Unspecified one, is treated as local time by ToUniversalTime.
    /// </summary>
    private static DateTime ToUtc(DateTime dt)
    {
        if (dt == DateTime.MinValue) return DateTime.MinValue;
        return dt.Kind == DateTimeKind.Utc ? dt : dt.ToUniversalTime();
    }
}
