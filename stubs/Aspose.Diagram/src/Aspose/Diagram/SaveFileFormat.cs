// Stand-in for Aspose.Diagram (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Diagram
{
    public enum SaveFileFormat
    {
        VSDX,
        VSDM,
        VSSX,
        VSSM,
        VSTX,
        VSTM,
        VDX,
        VSX,
        VTX,
    }
}
