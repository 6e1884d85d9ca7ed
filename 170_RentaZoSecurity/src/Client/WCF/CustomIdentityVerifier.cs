/*
 * Identity check that accepts a server certificate when one of its DNS names matches the host the
 * client expects. CheckAccess first compares the expected domain against DNS possession claims,
 * allowing a single-label wildcard. It then compares it against DNS entries parsed from the
 * subject alternative name extension of X.509 claim sets. TryGetIdentity uses the default
 * verifier.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Security;
namespace RentaZo.Security.Client.WCF
{
    internal class CustomIdentityVerifier : IdentityVerifier
    {
        IdentityVerifier defaultVerifier;

        public override bool CheckAccess(EndpointIdentity identity, AuthorizationContext authContext)
        {
            string serverDomain = identity.IdentityClaim.Resource.ToString();

            foreach (var claimSet in authContext.ClaimSets)
            {
                var possessDnsClaims = claimSet.FindClaims("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/dns", Rights.PossessProperty);
  
                foreach (var claim in possessDnsClaims)
                {
                    string fromCertificate = claim.Resource.ToString();
                    
                    // This exact match is case-sensitive, unlike the two checks below.
                    if (serverDomain == fromCertificate)
                        return true;

                    // A wildcard covers one label only. With "*.example.com", "host.example.com"
                    // leaves the prefix "host" and matches, while "a.host.example.com" leaves
                    // "a.host", which contains a dot, and does not match. The length check
                    // excludes a bare "*.".
                    if (fromCertificate.StartsWith("*.") && fromCertificate.Length > 2)
                    {
                        string withouthAsterix = fromCertificate.Substring(1);
                        if (serverDomain.EndsWith(withouthAsterix, StringComparison.InvariantCultureIgnoreCase)
                            && serverDomain.Substring(0, serverDomain.Length - withouthAsterix.Length).IndexOf('.') < 0)
                            return true;
                    }
                }
                
                if (claimSet is X509CertificateClaimSet x509ClaimSet)
                {
                  if (x509ClaimSet.X509Certificate.Extensions.Cast<X509Extension>().SingleOrDefault(e => e.Oid.Value == "2.5.29.17") is X509Extension subjectAlternativeNameExtension)
                  {
                    var certificateSans = subjectAlternativeNameExtension.Format(true);
                    string[] lines = certificateSans.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

                    // Format(true) writes one entry per line and either separator is accepted;
                    // wildcard names from this list are compared literally.
                    string[] prefixes = new string[] { "DNS Name=", "DNS Name:" };

                    foreach (var line in lines)
                    {
                      foreach (var prefix in prefixes)
                      {
                        if (line.StartsWith(prefix))
                        {
                          var dnsName = line.Remove(0, prefix.Length);

                          if (dnsName.Equals(serverDomain, StringComparison.InvariantCultureIgnoreCase))
                            return true;
                        }
                      }
                    }
                  }
                }
            }
            
            return false;
        }

        public override bool TryGetIdentity(EndpointAddress reference, out EndpointIdentity identity)
        {
            defaultVerifier = IdentityVerifier.CreateDefault();
            var result = defaultVerifier.TryGetIdentity(reference, out identity);

            return result;
        }
    }
}
