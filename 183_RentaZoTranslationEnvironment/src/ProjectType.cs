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
        Remote,
        // Read from a registry entry whose type name this version does not know.
        Unknown,
        // A project listed from the server (not a local one).
        ServerProject
    }
}
