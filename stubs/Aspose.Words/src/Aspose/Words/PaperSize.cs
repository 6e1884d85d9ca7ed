// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    /// <summary>Paper sizes the program sets.</summary>
    public enum PaperSize
    {
        A4
    }
}
