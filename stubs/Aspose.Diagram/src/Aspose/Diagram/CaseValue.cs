// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>The Case cell of a Character row.</summary>
    public enum CaseValue
    {
        Undef = int.MinValue,
        Normal = 0,
        AllCaps = 1,
        InitCap = 2,
    }
}
