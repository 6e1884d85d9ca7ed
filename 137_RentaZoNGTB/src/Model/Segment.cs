namespace RentaZo.NGTB.Model;

/// <summary>
/// Input to a lookup. <c>Text</c> is the raw segment passed to the lookup provider.
/// </summary>
public sealed record Segment(string Text)
{
    /// <summary>
    /// Gets the segment.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <returns>The result.</returns>
    public static Segment Of(string text) => new(text ?? string.Empty);
}
