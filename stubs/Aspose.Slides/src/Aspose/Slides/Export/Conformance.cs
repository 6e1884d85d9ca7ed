// Stand-in for Aspose.Slides (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Slides.Export
{
    public enum Conformance
    {
        Ecma376_2006,
        Iso29500_2008_Strict,
    }
}
