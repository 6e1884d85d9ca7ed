// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Cells
{
    public class TxtLoadOptions : LoadOptions
    {
        public TxtLoadOptions(LoadFormat loadFormat) : base(loadFormat)
        {
        }

        public string SeparatorString { get; set; } = ",";
    }
}
