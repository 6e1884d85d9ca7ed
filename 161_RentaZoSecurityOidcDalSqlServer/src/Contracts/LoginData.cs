using System;
using System.Collections.Generic;
using Microsoft.Extensions.Primitives;

namespace RentaZo.Security.Oidc.Dal.Contracts
{
    /// <summary>
    /// One sign-in through an identity provider (table Logins), keyed by the hash of its id.
    /// </summary>
    public class LoginData
    {
        public string IdHash { get; set; }

        /// <summary>The identity provider's name (IDProviderSettings.Name).</summary>
        public string IdProvider { get; set; }

        public string Subject { get; set; }

        public string IdToken { get; set; }

        /// <summary>The user's claims, stored as JSON.</summary>
        public Dictionary<string, StringValues> UserClaims { get; set; }

        /// <summary>Stored as a plain int.</summary>
        public int LoginStatus { get; set; }

        public long ExpireOn { get; set; }

        /// <summary>Stamped by the database on insert (UTC).</summary>
        public DateTime Timestamp { get; set; }
    }
}
