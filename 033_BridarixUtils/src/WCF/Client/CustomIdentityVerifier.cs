namespace Bridarix.Utils.WCF.Client;

using System.Collections.Generic;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Security;

/// <summary>
/// Custom verifier to make sure we can use multiple X509 certificate names (e.g. "host" and "localhost"
/// or a hostname and its alias, maybe even multiple wildcard hostnames), regardless of actual domain name used.
///
/// Should be used alongside a set "expected name" on the server certificate.
/// </summary>
internal class CustomIdentityVerifier : IdentityVerifier
{
    private IdentityVerifier defaultVerifier;
    /// <summary>
    /// Accepts when the expected identity name appears in any claim set as a DNS claim, a name
    /// claim or a SAN DNS entry.
    /// </summary>
    public override bool CheckAccess(EndpointIdentity identity, AuthorizationContext authContext)
    {
        // Ignore identity obtained from authContext.
        // Just check whether client certificate contains the name provided by the server.

        var hostName = identity.IdentityClaim.Resource.ToString();

        foreach (var c in authContext.ClaimSets)
        {
            var dnsClaims = c.FindClaims(ClaimTypes.Dns, Rights.PossessProperty);

            if (checkClaims(dnsClaims, hostName)) { return true; }

            var nameClaims = c.FindClaims(ClaimTypes.Name, Rights.PossessProperty);

            if (checkClaims(nameClaims, hostName)) { return true; }

            var x509Claims = c as X509CertificateClaimSet;
            
            if(x509Claims != null)
            {
                // https://learn.microsoft.com/en-us/dotnet/api/system.servicemodel.security.x509certificateclaimset?view=netframework-4.0
                var sanExtension = x509Claims.X509Certificate.Extensions.Cast<X509Extension>().SingleOrDefault(e => e.Oid.Value == "2.5.29.17");

                if(sanExtension != null)
                {
                    // Format(true) puts one entry per line; the label separator differs between
                    // platforms, so both prefixes are tried.
                    var lines = sanExtension.Format(true).Split( new[] { "\r\n", "\n" }, System.StringSplitOptions.None);
                    var prefixes = new[] { "DNS Name=", "DNS Name:" };

                    foreach( var line in lines)
                    {
                        foreach(var prefix in prefixes)
                        {
                            // Only a whole SAN entry equal to the host counts, ignoring case;
                            // wildcard SAN entries are not expanded here.
                            if(line.StartsWith(prefix) && line.Remove(0,prefix.Length).Equals(hostName, System.StringComparison.InvariantCultureIgnoreCase))
                            {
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
    /// Exact match is case-sensitive; the wildcard match ignores case.
    /// </summary>
    private static bool checkClaims(IEnumerable<Claim> claims, string hostName)
    {
        foreach (var claim in claims)
        {
            //Obtain the hostName as put in the certificate.
            var certHostName = claim.Resource.ToString();
            
            //When hostname as given by certificate matches hostname obtained from server 
            if (hostName == certHostName) { return true; }

            //If wild card hostname and does not just contain *, handle those as well
            if (certHostName.StartsWith("*.") && certHostName.Length > 2)
            {
                //Get the host name without the wild card character, keeping the leading dot.
                certHostName = certHostName.Substring(1);

                //If the hostName obtained from server is a wild card, i.e.ends with what is retrieved from cert, match found
                if (hostName.Length > certHostName.Length
                    && hostName.EndsWith(certHostName, System.StringComparison.InvariantCultureIgnoreCase)
                    && hostName.Substring(0, hostName.Length - certHostName.Length).IndexOf('.') < 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public override bool TryGetIdentity(EndpointAddress reference, out EndpointIdentity identity)
    {
        // Identity lookup uses the default behavior; only the access check is customized.
        defaultVerifier = IdentityVerifier.CreateDefault();
        return defaultVerifier.TryGetIdentity(reference, out identity);
    }
}
