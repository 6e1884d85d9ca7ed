/*
 * Extends NetTcpBinding so that the generated binding elements check the server identity with
 * CustomIdentityVerifier. The verifier goes on the symmetric message security element, or, if
 * there is none, on the SSL stream transport element.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace RentaZo.Security.Client.WCF
{
    internal class CustomNetTcpBinding : NetTcpBinding
    {
        public CustomNetTcpBinding(SecurityMode securityMode, bool reliableSessionEnabled) : base(
            securityMode, reliableSessionEnabled)
        {
        }

        public override BindingElementCollection CreateBindingElements()
        {
            BindingElementCollection bindingElements = base.CreateBindingElements();
            // The as-cast gives null for other security element kinds, and the code then tries
            // SSL. If neither element exists, the collection is returned unchanged.
            var symSecurity = bindingElements.Find<SecurityBindingElement>() as SymmetricSecurityBindingElement;
            if (symSecurity != null)
                symSecurity.LocalClientSettings.IdentityVerifier = new CustomIdentityVerifier();
            else
            {
                var sslSecurity = bindingElements.Find<SslStreamSecurityBindingElement>();
                if (sslSecurity != null)
                    sslSecurity.IdentityVerifier = new CustomIdentityVerifier();
            }

            return bindingElements;
        }
    }
}
