// Stand-in for Interop.AntidoteLib's ApiOle (the Antidote grammar checker's COM server, "Antidote.ApiOle"):
// only the member 022's AntidoteHelper calls. The program gets it from the running checker through
// Marshal.GetActiveObject; with no checker installed (and no COM here) no object is ever handed out,
// and the helper reports the checker as missing.
namespace Interop.AntidoteLib
{
    public interface ApiOle
    {
        /// <summary>
        /// Starts the checker's tool on the client's text: client is the COM-visible object through which
        /// the checker reads and replaces the text (an IServeurClient), then the tool, the language and the API version.
        /// </summary>
        void LanceOutilDispatch2(object client, string tool, string language, string apiVersion);
    }
}
