// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    /// <summary>A style of the document; only its Character rows are read.</summary>
    public class StyleSheet
    {
        internal StyleSheet(CharCollection chars)
        {
            Chars = chars;
        }

        public CharCollection Chars { get; }
    }
}
