/*
 * Starts impersonating the given Windows identity through its token and returns the context whose
 * Undo ends it.
 */
using System.Security.Principal;

namespace Bridarix.Utils.Security
{
    public static class LogonUtilExtensions
    {
        public static WindowsImpersonationContext ImpersonateWindowsIdentity(this LogonUtil logonUtil, WindowsIdentity identity)
        {
            return WindowsIdentity.Impersonate(identity.Token);
        }
    }
}
