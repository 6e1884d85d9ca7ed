// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>A run of a shape's text.</summary>
    public class Txt : FormatTxt
    {
        public Txt(string text)
        {
            Value = text;
        }

        public string Text { get => Value; set => Value = value; }
    }
}
