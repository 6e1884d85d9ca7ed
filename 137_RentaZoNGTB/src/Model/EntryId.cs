using System.Globalization;

namespace RentaZo.NGTB.Model;

/// <summary>
/// Strongly-typed identifier for a LangItem within a Satellite SQLite file.
/// </summary>
public readonly record struct EntryId(long Value)
{
    /// <summary>
    /// Gets the none.
    /// </summary>
    public static EntryId None => new(-1);

    /// <summary>
    /// Gets whether it is none.
    /// </summary>
    public bool IsNone => Value < 0;

    /// <inheritdoc/>
    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}
