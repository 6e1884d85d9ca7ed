using System.Globalization;

namespace RentaZo.NGTB.Model;

/// <summary>
/// LangItem row identifier.
/// </summary>
public readonly record struct LangItemId(long Value)
{
    /// <summary>
    /// Gets the none.
    /// </summary>
    public static LangItemId None => new(-1);

    /// <summary>
    /// Gets whether it is none.
    /// </summary>
    public bool IsNone => Value < 0;

    /// <inheritdoc/>
    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
}
