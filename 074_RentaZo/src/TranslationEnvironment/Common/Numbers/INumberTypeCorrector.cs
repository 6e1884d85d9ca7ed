namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    /// <summary>
    /// May change the detected type based on the matched text, the source settings, and whether the
    /// match ends at the end of its tag-free range.
    /// </summary>
    public interface INumberTypeCorrector
    {
        NumberHit.NumberType CorrectType(NumberHit.NumberType type, string matchedString, ImmersiveNumberSettings sourceNumberSettings, bool matchEndAlignsWithSegment);
    }
}
