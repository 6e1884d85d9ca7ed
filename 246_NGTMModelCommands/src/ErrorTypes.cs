namespace NGTM.Model.Commands
{
    /// <summary>
    /// Why a part of a concordance query gave nothing.
    /// </summary>
    public enum ErrorTypes
    {
        SearchValuesUnrescueable,
        NoSearchHits,
        NoSearchableTranslationAvailable
    }
}
