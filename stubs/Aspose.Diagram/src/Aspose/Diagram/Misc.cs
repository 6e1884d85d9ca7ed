// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>The Miscellaneous cells of a shape that the callers read.</summary>
    public class Misc
    {
        /// <summary>The shape's screen tip; "" when unset.</summary>
        public CellValue<string> Comment { get; } = new CellValue<string>("");
    }
}
