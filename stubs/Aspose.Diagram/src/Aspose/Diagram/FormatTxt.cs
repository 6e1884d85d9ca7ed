// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>One item of a shape's text: a run of text or a cp, pp or tp marker (Value holds its IX).</summary>
    public abstract class FormatTxt
    {
        public string Value { get; set; }
    }
}
