namespace RentaZo.NGTB.Storage;

/// <summary>
/// Encode/decode pair for translation-meta cell values (the <c>trans_metadata.value_kind</c>
/// + 5 nullable <c>value_*</c> columns).
/// </summary>
/// <remarks>
/// <para>
/// Encoding rules:
/// </para>
/// <list type="bullet">
/// <item><description><c>Text</c> → value_kind=1, value_str=UTF-16, rest NULL.</description></item>
/// <item><description><c>Integer</c> → value_kind=2, value_int=int64, rest NULL.</description></item>
/// <item><description><c>Real</c> → value_kind=3, value_real=double, rest NULL.</description></item>
/// <item><description><c>DateTimeUtc</c> → value_kind=4, value_dt=ISO-8601, rest NULL.</description></item>
/// <item><description><c>Bool</c> → value_kind=5, value_int=0/1, rest NULL.</description></item>
/// <item><description><c>IntVector</c> → value_kind=6, value_blob=[count int32][v0:int32…], rest NULL.</description></item>
/// <item><description><c>Image</c> → value_kind=7, value_blob=16-byte satellite Guid, rest NULL.</description></item>
/// <item><description><c>ValueSet</c> → value_kind=8, value_int=SelectedIndex (int64), rest NULL.</description></item>
/// <item><description><c>null</c> → value_kind=0, all value columns NULL.</description></item>
/// </list>
/// <para>
/// Image values are stored and decoded as the raw 16-byte Guid of their satellite reference.
/// </para>
/// </remarks>
internal static class MetaValueCodec
{
    /// <summary>
    /// These tags are persisted in value_kind, so changing an existing number would misread rows
    /// already stored; 0 is reserved for "no value".
    /// </summary>
    public const int KindText = 1;
    public const int KindInteger = 2;
    public const int KindReal = 3;
    public const int KindDateTimeUtc = 4;
    public const int KindBool = 5;
    public const int KindIntVector = 6;
    public const int KindImage = 7;
    public const int KindValueSet = 8;

    /// <summary>
    /// Encoded form of a single meta value: the 6 column payloads that go into one
    /// <c>trans_metadata</c> row ( <c>value_kind</c> + 5 value slots ).
    /// </summary>
    public readonly struct ColumnValues
    {
        public int Kind { get; }
        public string? ValueString { get; }
        public long? ValueInt { get; }
        public double? ValueReal { get; }
        public string? ValueDateTime { get; }
        public byte[]? ValueBlob { get; }

        public ColumnValues(int kind, string? s, long? i, double? r, string? dt, byte[]? b)
        {
            Kind = kind;
            ValueString = s;
            ValueInt = i;
            ValueReal = r;
            ValueDateTime = dt;
            ValueBlob = b;
        }
    }

    /// <summary>
    /// Produces the encoded column payload for a translation-meta value.
    /// Returns <see cref="KindText"/>=1 etc. on success; kind <c>0</c> with all value slots empty
    /// for a <c>null</c> value. Throws for an unsupported subtype.
    /// </summary>
    public static ColumnValues Encode(Model.MetaValue? value)
    {
        switch (value)
        {
            case null:
                // default(ColumnValues) has Kind 0 and every slot null, which is exactly the
                // encoding of a null value.
                return default;

            case Model.MetaValue.Text t:
                return new ColumnValues(KindText, t.Value, null, null, null, null);

            case Model.MetaValue.Integer i:
                return new ColumnValues(KindInteger, null, i.Value, null, null, null);

            case Model.MetaValue.Real r:
                return new ColumnValues(KindReal, null, null, r.Value, null, null);

            case Model.MetaValue.DateTimeUtc dt:
                return new ColumnValues(KindDateTimeUtc, null, null, null, FormatDateTime(dt.Value), null);

            case Model.MetaValue.Bool b:
                // Bool shares the value_int column with Integer and ValueSet, so only the kind tag
                // tells them apart.
                return new ColumnValues(KindBool, null, b.Value ? 1L : 0L, null, null, null);

            case Model.MetaValue.IntVector v:
                return new ColumnValues(KindIntVector, null, null, null, null, EncodeIntVector(v.Values));

            case Model.MetaValue.Image img:
                // 16-byte Guid of the satellite reference.
                return new ColumnValues(KindImage, null, null, null, null, img.Ref.Id.ToByteArray());

            case Model.MetaValue.ValueSet vs:
                return new ColumnValues(KindValueSet, null, vs.SelectedIndex, null, null, null);

            default:
                // Any MetaValue subtype not wired through the codec surfaces as a
                // programming error rather than silently dropping the row.
                throw new System.InvalidOperationException(
                    "Unknown MetaValue subtype: " + value.GetType().FullName);
        }
    }

    /// <summary>
    /// Reverses <see cref="Encode"/>. The reader must already be positioned on the row whose columns
    /// the ordinal indices refer to; the codec does not call <c>IDataReader.Read()</c>.
    /// Returns <c>null</c> if <paramref name="kind"/> is null or not positive (no value columns populated).
    /// </summary>
    public static Model.MetaValue? Decode(
        string name, int? kind, global::System.Data.IDataReader reader,
        int strOrdinal, int intOrdinal, int realOrdinal, int dtOrdinal, int blobOrdinal)
    {
        // NULL and zero are both treated as "no value", which matches BindEncoded writing kind 0
        // as NULL.
        if (!kind.HasValue || kind.Value <= 0) return null;

        switch (kind.Value)
        {
            case KindText:
                // A NULL value_str under the Text kind becomes an empty string, so a null Text
                // value and an empty one cannot be told apart after a round trip.
                return new Model.MetaValue.Text(name, reader.GetStringOrEmpty(strOrdinal));

            case KindInteger:
                // A NULL value_int under a known kind decodes to 0 rather than failing; the Real,
                // Bool and ValueSet cases follow the same rule.
                return new Model.MetaValue.Integer(name, reader.GetInt64OrNull(intOrdinal) ?? 0);

            case KindReal:
                return new Model.MetaValue.Real(name, reader.GetDoubleOrNull(realOrdinal) ?? 0);

            case KindDateTimeUtc:
                return new Model.MetaValue.DateTimeUtc(name,
                    ParseDateTime(reader.GetStringOrNull(dtOrdinal)));

            case KindBool:
                // Any nonzero integer reads as true, not only the 1 that Encode writes.
                return new Model.MetaValue.Bool(name, (reader.GetInt64OrNull(intOrdinal) ?? 0) != 0);

            case KindIntVector:
            {
                var blob = reader.GetBlobOrNull(blobOrdinal);
                return new Model.MetaValue.IntVector(name, DecodeIntVector(blob));
            }

            case KindImage:
            {
                var blob = reader.GetBlobOrNull(blobOrdinal);
                return new Model.MetaValue.Image(name, DecodeSatelliteRef(blob));
            }

            case KindValueSet:
                // The stored int64 is narrowed unchecked to int, so a value outside the int32
                // range wraps instead of throwing.
                return new Model.MetaValue.ValueSet(name, (int)(reader.GetInt64OrNull(intOrdinal) ?? 0));

            default:
                // Unknown kind tag on disk.
                throw new System.InvalidOperationException(
                    "Unknown meta kind tag: " + kind.Value);
        }
    }

    /// <summary>
    /// Binds a single (kind + 5 value slots) tuple as parameters on <paramref name="cmd"/>.
    /// <paramref name="prefix"/> is prepended to the parameter names "kind", "value_str",
    /// "value_int", "value_real", "value_dt" and "value_blob". Caller chooses the prefix to avoid
    /// collision when several meta rows live on the same command. A kind of 0 is bound as NULL.
    /// </summary>
    public static void BindEncoded(global::System.Data.Common.DbCommand cmd,
        string prefix, ColumnValues v)
    {
        // Kind 0 is the encoding of a null value; binding it as NULL keeps the row's value_kind
        // NULL, which Decode also reads back as null.
        cmd.AddParam(prefix + "kind", v.Kind == 0 ? null : (object)v.Kind);
        cmd.AddParam(prefix + "value_str", v.ValueString);
        cmd.AddParam(prefix + "value_int", v.ValueInt);
        cmd.AddParam(prefix + "value_real", v.ValueReal);
        cmd.AddParam(prefix + "value_dt", v.ValueDateTime);
        cmd.AddParam(prefix + "value_blob", v.ValueBlob);
    }

    // ---- private codec helpers ----

    private static string? FormatDateTime(System.DateTime dt) =>
        (dt.Kind == System.DateTimeKind.Utc ? dt : dt.ToUniversalTime())
            .ToString("o", System.Globalization.CultureInfo.InvariantCulture);

    private static System.DateTime ParseDateTime(string? s)
    {
        // A missing or empty date string decodes to DateTime.MinValue instead of throwing, and an
        // unparseable string gets the same fallback.
        if (string.IsNullOrEmpty(s)) return System.DateTime.MinValue;
        // RoundtripKind keeps the offset or Z suffix written by the "o" format, so a stored UTC
        // value comes back with Kind Utc and needs no conversion.
        return System.DateTime.TryParse(s,
                   System.Globalization.CultureInfo.InvariantCulture,
                   System.Globalization.DateTimeStyles.RoundtripKind,
                   out var dt)
            ? dt.Kind == System.DateTimeKind.Utc ? dt : dt.ToUniversalTime()
            : System.DateTime.MinValue;
    }

    private static byte[] EncodeIntVector(System.Collections.Immutable.ImmutableArray<int> values)
    {
        // [count int32][v0:int32][v1:int32]…
        using var ms = new System.IO.MemoryStream();
        using var w = new System.IO.BinaryWriter(ms);
        // A default ImmutableArray writes a count of 0, so it decodes as Empty rather than
        // default; for example, [3, 7] encodes as 12 bytes: count 2, then 3 and 7, little-endian.
        w.Write(values.IsDefault ? 0 : values.Length);
        if (!values.IsDefault)
            for (var i = 0; i < values.Length; i++) w.Write(values[i]);
        return ms.ToArray();
    }

    private static System.Collections.Immutable.ImmutableArray<int> DecodeIntVector(byte[]? blob)
    {
        if (blob == null || blob.Length < 4)
            return System.Collections.Immutable.ImmutableArray<int>.Empty;
        using var ms = new System.IO.MemoryStream(blob);
        using var r = new System.IO.BinaryReader(ms);
        // The count is read as a signed int32; zero or a negative count yields an empty vector.
        var count = r.ReadInt32();
        if (count <= 0)
            return System.Collections.Immutable.ImmutableArray<int>.Empty;
        // The initial capacity comes straight from the stored count, so an oversized count
        // allocates before any element is read.
        var builder = System.Collections.Immutable.ImmutableArray.CreateBuilder<int>(count);
        // Each element is read without checking the remaining length, so a blob whose count
        // exceeds the stored elements throws EndOfStreamException instead of returning a partial
        // vector.
        for (var i = 0; i < count; i++) builder.Add(r.ReadInt32());
        return builder.ToImmutable();
    }

    private static Model.SatelliteRef DecodeSatelliteRef(byte[]? blob)
    {
        // 16-byte Guid (current encode format); anything else yields no reference.
        if (blob == null || blob.Length != 16) return Model.SatelliteRef.None;
        // The Guid(byte[]) constructor takes the same byte order that ToByteArray produced in
        // Encode, so the identifier round-trips exactly.
        return new Model.SatelliteRef(new System.Guid(blob));
    }
}
