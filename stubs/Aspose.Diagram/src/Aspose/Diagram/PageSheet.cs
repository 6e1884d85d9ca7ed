// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Aspose.Diagram
{
    public class PageSheet
    {
        internal PageSheet(XElement sheet, IEnumerable<Annotation> annotations)
        {
            Layers = Vsdx.Section(sheet, "Layer").Select(row => new Layer(row)).ToList();
            Annotations = annotations.ToList();
        }

        public List<Layer> Layers { get; }

        public List<Annotation> Annotations { get; }
    }
}
