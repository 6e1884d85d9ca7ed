// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Cells
{
    public class WorkbookSettings
    {
        /// <summary>The form the workbook is saved in; Transitional unless set.</summary>
        public OoxmlCompliance Compliance { get; set; }
    }
}
