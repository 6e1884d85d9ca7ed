// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections.Generic;

namespace Aspose.Diagram
{
    public class ShapeCollection : List<Shape>
    {
    }
}
