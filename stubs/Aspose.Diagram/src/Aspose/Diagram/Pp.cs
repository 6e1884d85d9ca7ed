// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System.Globalization;

namespace Aspose.Diagram
{
    /// <summary>Marks where the text starts using the Paragraph row with the given IX.</summary>
    public class Pp : FormatTxt
    {
        public Pp(int index)
        {
            Value = index.ToString(CultureInfo.InvariantCulture);
        }
    }
}
