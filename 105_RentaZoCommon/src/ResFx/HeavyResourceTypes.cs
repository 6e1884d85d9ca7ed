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
        Termbase = TB,
        // 147's HeavyResourceControl and 108's command binding: the same kinds, and the document-based resources of a
        // corpus or Muse server (new).
        TermBase = TB,
        MUSE = Muse,
        DocumentResource = 5,
        // 136's NGTMConverter: the path limit of an NGTM memory (the TM reserve), and 136's TMX batch export job's type.
        NGTM = TM,
        Unknown = 6
    }
}
