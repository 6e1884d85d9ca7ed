// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Cells
{
    public class OoxmlSaveOptions : SaveOptions
    {
        public OoxmlSaveOptions(SaveFormat saveFormat) : base(saveFormat)
        {
        }

        /// <summary>Defined names travel with the package as they are, so this changes nothing.</summary>
        public bool ExportCellName { get; set; }
    }
}
