using System;
using System.Security.Principal;

namespace RentaZo.Security.WebClient {

    /// <summary>
    /// Represents a principal with it's roles for the web client. This is a CLR IPrincipal (GenericPrincipal) - but with some
    /// functionality cut off, like: before adding this principal to the current thread, the thread must be authenticated.
    /// </summary>
    public class WebClientPrincipal : System.Security.Principal.IPrincipal {

        System.Security.Principal.IIdentity identity;
        string[] roles;

        /// <summary>
        /// Only null is rejected; empty identities and empty role arrays are accepted.
        /// </summary>
        public WebClientPrincipal(System.Security.Principal.IIdentity identity, string[] roles) {
            // Mono allows empty roles, so only check null
            if (identity == null)
                throw new ArgumentNullException("identity");
            if (roles == null)
                throw new ArgumentNullException("roles");

            this.identity = identity;
            this.roles = roles;
        }

        public string[] Roles {
            get { return roles; }
        }

        public System.Security.Principal.IIdentity Identity {
            get { return identity; }
        }

        public bool IsInRole(string role) {
            // Ordinal, case-insensitive role match. Null role entries are skipped, and a null role
            // never matches.
            if ((null != role) && (roles != null)) {
                for (int i = 0; i < roles.Length; i++)
                    if ((null != roles[i]) &&
                        String.Compare(roles[i], role, StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
            }

            return false;
        }
    }
} // ns RentaZo.Security.WebClient
