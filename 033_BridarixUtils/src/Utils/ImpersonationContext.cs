/*
 * Impersonates a Windows account for the lifetime of an instance. The constructor logs on
 * interactively with the given domain, user and password, then makes the current thread
 * impersonate that identity. Dispose reverts the impersonation and closes the logon token. Wrap an
 * instance in a using block so the original identity returns when the block ends.
 */
using System;
using System.Security.Permissions;
using System.Security.Principal;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Bridarix.Utils.Utils
{
    /// <summary>
    /// This class is used for impersonation.
    /// </summary>
    public class ImpersonationContext : IDisposable
    {
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private string domain;
        private string password;
        private string userName;
        /// <summary>
        /// The logon token stays open while impersonating and is closed in leave, or in enter's
        /// error path.
        /// </summary>
        private IntPtr token;
        private WindowsImpersonationContext context;

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
            int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet=CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr handle);

        
        public ImpersonationContext(string domain, string userName, string password)
        {
            this.domain = domain;
            this.userName = userName;
            this.password = password;

            // A logon or impersonation failure makes the constructor throw, so the caller never
            // gets an instance to dispose.
            enter();
        }

        #region IDisposable Members

        public void Dispose()
        {
            leave();
        }

        #endregion


        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        private void enter()
        {
            token = IntPtr.Zero;
            try
            {
                if (!LogonUser(userName, domain, password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref token))
                {
                    // The error code is readable because the import sets SetLastError = true.
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                using (WindowsIdentity identity = new WindowsIdentity(token))
                {
                    // The identity is disposed right after Impersonate; the returned context is
                    // what leave uses to revert.
                    context = identity.Impersonate();
                }
            }
            catch (Exception ex)
            {
                Log.WriteError("There was an error during entering into the impersonation context", ex);
                // On failure the token is closed and the original exception rethrown with its
                // stack intact.
                if (token != IntPtr.Zero)
                {
                    CloseHandle(token);
                    token = IntPtr.Zero;
                }
                throw;
            }
        }


        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        private void leave()
        {
            // leave clears context, so a second Dispose does nothing.
            if (context != null)
            {
                context.Undo();
                if (token != IntPtr.Zero)
                    CloseHandle(token);
                context = null;
            }
        }
    }
}
