// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Cells
{
    /// <summary>Text output of the first worksheet, one line a row, comma separated.</summary>
    public class TxtSaveOptions : SaveOptions
    {
        public TxtSaveOptions(SaveFormat saveFormat) : base(saveFormat)
        {
        }
    }
}
