// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    public class LayerMem
    {
        /// <summary>The layer indexes of the shape, separated by ';'; "" when unset.</summary>
        public CellValue<string> LayerMember { get; } = new CellValue<string>("");
    }
}
