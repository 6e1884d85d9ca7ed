// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>The Style cell of a Character row: bold 1, italic 2, underline 4, small caps 8.</summary>
    [System.Flags]
    public enum StyleValue
    {
        Undef = int.MinValue,
        Smallcaps = 8,
    }
}
