namespace RentaZo.TranslationEnvironment
{
    /// <summary>
    /// Stored per project. The default constructor sets Master, and the full-argument constructor
    /// sets Remote.
    /// </summary>
    public enum ProjectType
    {
        Master,
        Handoff,
        LocalCopy,
        Remote
    }
}
