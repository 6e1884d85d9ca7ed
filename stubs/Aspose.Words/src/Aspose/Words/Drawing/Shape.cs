// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using DocumentFormat.OpenXml;

namespace Aspose.Words.Drawing
{
    /// <summary>A drawing object. The program only names this type (in a using alias); no member of it is called.</summary>
    public class Shape : Node
    {
        internal Shape(OpenXmlElement element, Document doc) : base(element, doc)
        {
        }
    }
}
