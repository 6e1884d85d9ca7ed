// Stand-in for Aspose.Cells (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Cells
{
    /// <summary>
    /// Accepts the licence call and grants nothing: no key is read or made, and the stand-in works
    /// the same with or without it.
    /// </summary>
    public class License
    {
        public void SetLicense(string licenseName)
        {
        }
    }
}
