using System.Globalization;

namespace RentaZo.NGTB.Model;

/// <summary>
/// Strongly-typed identifier for a Term row.
/// </summary>
public readonly record struct TermId(long Value)
{
    /// <summary>
    /// Gets the none.
    /// </summary>
    public static TermId None => new(-1);

    /// <summary>
    /// Gets whether it is none.
    /// </summary>
    public bool IsNone => Value < 0;

    /// <inheritdoc/>
    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}
