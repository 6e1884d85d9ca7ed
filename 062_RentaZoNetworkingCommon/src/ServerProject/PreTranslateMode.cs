namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Incremental and Destructive are the two ways pre-translation treats a document's existing
    /// content.
    /// </summary>
    public enum PreTranslateMode
    {
        Incremental = 0,
        Destructive = 1,
    }

    /// <summary>
    /// The lowest memory match level that pre-translation accepts; the numeric values travel
    /// between server and client, so keep them stable.
    /// </summary>
    public enum PreTranslateAcceptance
    {
        ExactMatch = 0,
        GoodMatch = 1,
        AnyMatch = 2,
        ExactMatchWithContext = 3,
        // 120's SPContentSourceSettingsControl names the levels by the kind of memory match.
        ExactTm100Match = ExactMatch,
        GoodTmMatch = GoodMatch,
        AnyTmMatch = AnyMatch,
        ExactInContextMatch = ExactMatchWithContext,
    }
}
