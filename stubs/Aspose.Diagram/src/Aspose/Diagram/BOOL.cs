// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>A ShapeSheet boolean that may be left unset (Undef, also called Undefined).</summary>
    public enum BOOL
    {
        Undef = int.MinValue,
        Undefined = Undef,
        False = 0,
        True = 1,
    }
}
