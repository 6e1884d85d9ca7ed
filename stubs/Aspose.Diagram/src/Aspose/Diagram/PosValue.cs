// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>The Pos cell of a Character row.</summary>
    public enum PosValue
    {
        Undef = int.MinValue,
        Normal = 0,
        Super = 1,
        Sub = 2,
    }
}
