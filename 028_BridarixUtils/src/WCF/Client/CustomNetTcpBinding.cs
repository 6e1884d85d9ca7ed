/*
 * A NetTcpBinding that puts CustomIdentityVerifier in place of the default service identity check.
 * It does this for message security and for TLS stream security, wherever the built elements
 * contain them.
 */
using System.ServiceModel.Configuration;
using System.ServiceModel.Channels;

namespace Bridarix.Utils.WCF.Client
{
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceModel.Security;
    using System.ServiceModel;

    class CustomNetTcpBinding : NetTcpBinding
    {
        public CustomNetTcpBinding(SecurityMode securityMode, bool reliableSessionEnabled)
            : base(securityMode, reliableSessionEnabled)
        {
        }

        public override BindingElementCollection CreateBindingElements()
        {
            // Each call builds new elements and installs new verifier instances; element kinds
            // that are absent for the chosen security mode are skipped.
            BindingElementCollection elements = base.CreateBindingElements();

            SecurityBindingElement security = elements.Find<SecurityBindingElement>();
            if (security != null)
                security.LocalClientSettings.IdentityVerifier = new CustomIdentityVerifier();

            var tls = elements.Find<SslStreamSecurityBindingElement>();
            if (tls != null)
                tls.IdentityVerifier = new CustomIdentityVerifier();

            return elements;
        }
    }
}
