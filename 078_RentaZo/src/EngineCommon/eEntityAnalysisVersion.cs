namespace EngineCommon
{
    /// <summary>
    /// How the engine splits a segment into words: the legacy analysis of memories made by old versions, or the normal one.
    /// </summary>
    public enum eEntityAnalysisVersion
    {
        Legacy,
        Normal
    }
}
