// Stand-in for the Win32 security wrapper library's Sid (not served by any registry): only the members the program's files call.
using System.Security.Principal;

namespace Microsoft.Win32.Security
{
    /// <summary>A Windows security identifier.</summary>
    public class Sid
    {
        private readonly SecurityIdentifier sid;

        internal Sid(string sddl)
        {
            sid = new SecurityIdentifier(sddl);
        }

        public override string ToString() => sid.Value;
    }
}
