namespace RentaZo.Common.ResFx
{
    /// <summary>
    /// Members have implicit values starting at zero, so inserting one shifts the values of those
    /// after it.
    /// </summary>
    public enum HeavyResourceTypes
    {
        TM,
        TB,
        Corpus,
        Muse,
        RegExpDictionary,
        TranslationMemory = TM,
        Termbase = TB
    }
}
