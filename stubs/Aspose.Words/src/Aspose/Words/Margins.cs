// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    /// <summary>Page margin presets: Normal is 72 pt on every side, Narrow 36 pt.</summary>
    public enum Margins
    {
        Normal,
        Narrow
    }
}
