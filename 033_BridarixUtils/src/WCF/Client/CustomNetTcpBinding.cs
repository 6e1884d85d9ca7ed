namespace Bridarix.Utils.WCF.Client;

using System.ServiceModel;
using System.ServiceModel.Channels;

/// <summary>
/// A custom net.tcp binding that extends the original by the ability to use
/// multiple alternative host names (for the server) in each certificate.
///
/// Besides using this, you also need to use <see cref="CustomIdentityVerifier"/>
/// but only on the client side. Since there is no need to modify server behavior.
/// </summary>
/// <remarks>
/// <para>
/// To see what they extend, see:
/// https://github.com/mono/referencesource/blob/master/System.ServiceModel/System/ServiceModel/Channels/NetTcpBinding.cs
/// </para>
/// </remarks>
internal class CustomNetTcpBinding : NetTcpBinding
{
    public CustomNetTcpBinding(SecurityMode securityMode, bool reliableSessionEnabled)
        : base(securityMode, reliableSessionEnabled)
    {
    }

    /// <summary>
    /// Both the message-security and the transport-SSL elements get the verifier, so either
    /// security mode accepts alternative host names.
    /// </summary>
    public override BindingElementCollection CreateBindingElements()
    {
        BindingElementCollection bindingElements = base.CreateBindingElements();
        SecurityBindingElement securityElement = bindingElements.Find<SecurityBindingElement>();

        if (securityElement != null)
        {
            securityElement.LocalClientSettings.IdentityVerifier = new CustomIdentityVerifier();
        }

        var sslElement = bindingElements.Find<SslStreamSecurityBindingElement>();

        if (sslElement != null)
        {
            sslElement.IdentityVerifier = new CustomIdentityVerifier();
        }

        return bindingElements;
    }
}
