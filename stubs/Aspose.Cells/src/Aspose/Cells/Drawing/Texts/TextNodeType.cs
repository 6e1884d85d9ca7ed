// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Cells.Drawing.Texts
{
    /// <summary>Kind of a rich-text node; the callers name a text run both ways.</summary>
    public enum TextNodeType
    {
        TextRun = 0,
        Run = TextRun,
    }
}
