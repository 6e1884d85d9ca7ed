// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>The Type attribute of a shape.</summary>
    public enum TypeValue
    {
        Shape,
        Group,
        Foreign,
    }
}
