// Stand-in for Aspose.Slides (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Slides.Export
{
    public class PptxOptions : SaveOptions
    {
        /// <summary>The form the presentation is saved in; Transitional (ECMA-376) unless set.</summary>
        public Conformance Conformance { get; set; }
    }
}
