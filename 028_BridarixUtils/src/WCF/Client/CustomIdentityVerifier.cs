/*
 * Checks whether a service's credentials match the host name in the endpoint identity. An identity
 * of exactly "localhost" goes to the default verifier. Any other host name is matched against DNS
 * claims, name claims and the DNS entries of an X.509 certificate's Subject Alternative Name
 * extension. The first match in any claim set grants access, and false is returned when nothing
 * matches, which includes having no claim sets.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;

namespace Bridarix.Utils.WCF.Client
{
    using System;
    using System.ServiceModel.Security;
    using System.Linq;
    using System.IdentityModel.Policy;
    using System.IdentityModel.Claims;

    class CustomIdentityVerifier : IdentityVerifier
    {
        IdentityVerifier defaultVerifier;

        public override bool CheckAccess(EndpointIdentity identity, AuthorizationContext authContext)
        {
            // An endpoint identity of exactly "localhost" (case-sensitive) is checked by the
            // default verifier against the presented claims.
            string hostName = identity.IdentityClaim.Resource.ToString();
            // string.Equals is ordinal here, so "LocalHost" does not take this path.
            if (string.Equals(hostName, "localhost"))
            {
                return IdentityVerifier.CreateDefault().CheckAccess(identity, authContext);
            }

            foreach (ClaimSet claimSet in authContext.ClaimSets)
            {
                // validating by DNS identity
                if (checkClaims(claimSet.FindClaims(ClaimTypes.Dns, Rights.PossessProperty), hostName))
                {
                    return true;
                }

                // validating by common system identity
                if (checkClaims(claimSet.FindClaims(ClaimTypes.Name, Rights.PossessProperty), hostName))
                {
                    return true;
                }

                var certificateClaimSet = claimSet as X509CertificateClaimSet;
                if (certificateClaimSet != null)
                {
                    // SingleOrDefault throws InvalidOperationException if a certificate carries
                    // more than one extension with this OID.
                    var altNameExt =
                        certificateClaimSet.X509Certificate.Extensions
                            .Cast<X509Extension>()
                            .SingleOrDefault(e => e.Oid.Value == "2.5.29.17");
                        // ^OID number SAN (Subject Alternate Name)
                    if (altNameExt != null)
                    {
                        // Format(true) writes one entry per line; splitting on both CRLF and LF
                        // covers either line ending.
                        var lines = altNameExt.Format(true).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                        // Both separator forms are tried, so "DNS Name=host" and "DNS Name:host"
                        // both give "host". The comparison is case-insensitive and has no wildcard
                        // support.
                        string[] dnsNamePrefixes = { "DNS Name=", "DNS Name:" };
                        foreach (var line in lines)
                        {
                            foreach (var dnsNamePrefix in dnsNamePrefixes)
                            {
                                if (line.StartsWith(dnsNamePrefix))
                                {
                                    var certIdentity = line.Remove(0, dnsNamePrefix.Length);
                                    if (certIdentity.Equals(hostName, StringComparison.InvariantCultureIgnoreCase))
                                        return true;
                                }
                            }

                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A claim matches either exactly (case-sensitive) or as a wildcard. For "*.example.com"
        /// the first two characters are dropped to give "example.com", and "api.example.com"
        /// matches because it ends with ".example.com", while "example.com" does not.
        /// </summary>
        static bool checkClaims(IEnumerable<Claim> claims, string hostName)
        {
            foreach (Claim claim in claims)
            {
                string name = claim.Resource.ToString();
                if (hostName == name)
                {
                    return true;
                }
                if (name.StartsWith("*") && name.Length > 2)
                {
                    string matchName = name.Substring(2);
                    if (hostName.EndsWith("." + matchName, StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Identity lookup is left entirely to a default verifier.
        /// </summary>
        public override bool TryGetIdentity(EndpointAddress reference, out EndpointIdentity identity)
        {
            defaultVerifier = IdentityVerifier.CreateDefault();
            return defaultVerifier.TryGetIdentity(reference, out identity);
        }
    }
}
