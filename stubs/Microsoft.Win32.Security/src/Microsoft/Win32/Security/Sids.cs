// Stand-in for the Win32 security wrapper library's well-known SIDs (not served by any registry): only the members the program's files call.
namespace Microsoft.Win32.Security
{
    public static class Sids
    {
        /// <summary>Everyone (S-1-1-0).</summary>
        public static readonly Sid World = new Sid("S-1-1-0");
    }
}
