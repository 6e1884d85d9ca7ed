/*
 * NetTcp binding that swaps in CustomIdentityVerifier for server identity checks. It uses the
 * symmetric message-security element when one exists and otherwise the SSL stream element.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Security;
namespace RentaZo.Security.Client.WCF
{
    internal class CustomNetTcpBinding : NetTcpBinding
    {
        public CustomNetTcpBinding(SecurityMode securityMode, bool reliableSessionEnabled) : base(securityMode, reliableSessionEnabled) { }

        public override BindingElementCollection CreateBindingElements()
        {
            BindingElementCollection bindingElements = base.CreateBindingElements();

            // The as-cast yields null for other kinds of message-security element, which sends
            // them to the SSL branch; with neither element present, the collection is returned
            // unchanged.
            var sec = bindingElements.Find<SecurityBindingElement>() as SymmetricSecurityBindingElement;
            if (sec != null)
            {
                sec.LocalClientSettings.IdentityVerifier = new CustomIdentityVerifier();
            }
            else
            {
                var ssl = bindingElements.Find<SslStreamSecurityBindingElement>();
                if (ssl!=null)
                {
                    ssl.IdentityVerifier = new CustomIdentityVerifier();
                }
            }
            return bindingElements;
        }
    }
}
