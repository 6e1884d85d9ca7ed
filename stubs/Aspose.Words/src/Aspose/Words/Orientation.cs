// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    /// <summary>Page orientation.</summary>
    public enum Orientation
    {
        Portrait,
        Landscape
    }
}
