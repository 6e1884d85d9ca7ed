// Stand-in for the spreadsheet program's interop (Excel9.Interop): no program runs here.
using System.Runtime.InteropServices;
using Office;

namespace Excel9.Interop
{
    /// <summary>The program's application object. Creating it starts the program through COM; there is no COM and no such program here, so creation fails as it does where the program is not installed.</summary>
    public class ApplicationClass
    {
        public ApplicationClass()
        {
            // REGDB_E_CLASSNOTREG: the class is not registered.
            throw new COMException("The spreadsheet program is not installed.", unchecked((int)0x80040154));
        }

        public string Version { get; }
        public MsoFeatureInstall FeatureInstall { get; set; }
        public bool DisplayAlerts { get; set; }
        public bool EnableEvents { get; set; }
        public bool DisplayFormulaBar { get; set; }
        public bool Visible { get; set; }
        public object Selection { get; }
        public Workbooks Workbooks { get; }

        public Range get_Range(object cell1, object cell2)
        {
            return null;
        }

        public void Quit()
        {
        }
    }
}
