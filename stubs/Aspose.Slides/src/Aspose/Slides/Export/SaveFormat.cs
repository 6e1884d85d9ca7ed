// Stand-in for Aspose.Slides (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Ppt,
        Pptx,
        Pps,
        Pot,
    }
}
