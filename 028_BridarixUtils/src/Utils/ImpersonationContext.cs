/*
 * Impersonates a Windows account for the lifetime of the object. The constructor logs the user on
 * with LogonUser as an interactive logon and impersonates the resulting token. Dispose undoes the
 * impersonation and closes the token. Failures in logon or impersonation are written to Log rather
 * than thrown, so the constructor can return with no impersonation active, and Dispose then does
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace Bridarix.Utils.Utils
{
    public class ImpersonationContext : IDisposable
    {
        [DllImport("advapi32.dll", SetLastError=true)]
        static extern bool LogonUser(string lpszUsername,string lpszDomain,string lpszPassword,    
            int dwLogonType,int dwLogonProvider,ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet=CharSet.Auto)]
        static extern bool CloseHandle(IntPtr handle);
        const int LOGON32_PROVIDER_DEFAULT = 0;
        const int LOGON32_LOGON_INTERACTIVE = 2;

        string domain;
        string password;
        string userName;
        IntPtr token;

        WindowsImpersonationContext context;

        public ImpersonationContext(string domain, string userName, string password)
        {
            this.domain = domain;
            this.userName = userName;
            this.password = password;            

            this.enter();
        }

        public void Dispose()
        {
            this.leave();
        }

        [PermissionSet(SecurityAction.Demand,Name="FullTrust")]
        void enter()
        {
            this.token = IntPtr.Zero;

            try
            {                
                // On success LogonUser writes a new handle into token; on failure the Win32 error
                // code comes from the last error, which SetLastError=true keeps.
                bool ret = LogonUser(this.userName, this.domain, this.password, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, ref token);

                if (!ret)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                using (WindowsIdentity ident = new WindowsIdentity(this.token))
                {
                    this.context = ident.Impersonate();
                }
            }
            catch (Exception e)
            {
                Log.WriteError("There was an error during entering into the impersonation context",e);
            }
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        void leave()
        {
            if (this.context == null)
            {
                return;
            }

            // Undo restores the thread's previous identity before the logon token is closed.
            this.context.Undo();

            if (this.token != IntPtr.Zero)
            {
                CloseHandle(this.token);
            }
            // Clearing context makes a second Dispose return early.
            this.context = null;                        
        }    
    } 
}
