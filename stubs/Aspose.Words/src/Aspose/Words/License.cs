// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words
{
    /// <summary>
    /// Licence loader. The call is accepted and nothing is granted: this stand-in has no evaluation
    /// limits to lift and no key is read or made.
    /// </summary>
    public class License
    {
        public void SetLicense(string licenseName)
        {
        }
    }
}
