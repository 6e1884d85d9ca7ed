// Stand-in for the presentation program's interop (MsPPT9.Interop): no program runs here.
using System.Runtime.InteropServices;
using Office;

namespace MsPPT9.Interop
{
    /// <summary>The program's application object. Creating it starts the program through COM; there is no COM and no such program here, so creation fails as it does where the program is not installed.</summary>
    public class ApplicationClass
    {
        public ApplicationClass()
        {
            // REGDB_E_CLASSNOTREG: the class is not registered.
            throw new COMException("The presentation program is not installed.", unchecked((int)0x80040154));
        }

        public string Version { get; }
        public MsoFeatureInstall FeatureInstall { get; set; }
        public Presentations Presentations { get; }

        public void Quit()
        {
        }
    }
}
