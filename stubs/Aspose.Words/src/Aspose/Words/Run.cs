// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.Linq;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public class Run : Node
    {
        internal Run(OpenXmlElement element, Document doc) : base(element, doc)
        {
        }

        /// <summary>The run's own character formatting (what is set on the run itself, not what it inherits from styles).</summary>
        public Font Font => new Font(Ox.Get<W.RunProperties>((W.Run)Element), Doc);

        /// <summary>True for a run that carries phonetic guide (ruby) text.</summary>
        public bool IsPhoneticGuide => Element.Elements<W.Ruby>().Any();
    }
}
