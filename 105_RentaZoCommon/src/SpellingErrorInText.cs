namespace RentaZo.Common
{
    /// <summary>
    /// A spelling error found in a segment's text (Segment keeps them, not serialized).
    /// </summary>
    public class SpellingErrorInText
    {
    }
}
