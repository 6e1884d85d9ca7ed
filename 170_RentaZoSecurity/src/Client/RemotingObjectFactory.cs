/*
 * Creates client-side WCF proxies for named server objects through WcfClientHelper. A web-server
 * flag, fixed at construction, picks between two channel kinds. Every Get method goes through
 * GetRemoteObject except GetRemoteObjectWeb, which insists on web mode.
 * ChildServerConnectionManagerServerObjectName is also used for the server-to-server login
 * channel.
 */
using System;
using RentaZo.Common.Remoting;
using RentaZo.Security.Client.WCF;

namespace RentaZo.Security.Client
{
  public class RemotingObjectFactory : IRemotingObjectFactory
  {
    public const string AuthenticationProviderServerObjectName = "AuthenticationProvider";
    public const string ChildServerConnectionManagerServerObjectName = "ChildServerConnectionManager";
    public const string ServerConfigManagerServerObjectName = "ServerConfigManager";

    /// <summary>
    /// False unless set through the second constructor, and never changed afterwards.
    /// </summary>
    private bool webServer;

    public RemotingObjectFactory()
    {
    }

    /// <summary>
    /// With webServer flag.
    /// </summary>
    public RemotingObjectFactory(bool webServer)
    {
      this.webServer = webServer;
    }

    public bool IsWebServer => webServer;

    public TContract GetRemoteObject<TContract>(string serverAddress, string serverObjectName, RemotingGuiBehavior guibehavior)
    {
      // In web mode guibehavior is ignored, since the web channel takes only an address and an
      // object name.
      if (webServer)
      {
        return WcfClientHelper.CreateChannelForWeb<TContract>(serverAddress, serverObjectName);
      }

      return WcfClientHelper.CreateChannel<TContract>(serverAddress, serverObjectName, guibehavior);
    }

    public TContract GetRemoteObjectWeb<TContract>(string serverAddress, string serverObjectName)
    {
      // Outside web mode this always throws rather than falling back to CreateChannel.
      if (!webServer)
        throw new Exception("Use GetRemoteObject instead");
      return WcfClientHelper.CreateChannelForWeb<TContract>(serverAddress, serverObjectName);
    }

    public IAuthorizationManager GetAuthorizationManager(string serverAddress, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default)
    {
      // The object name here is a literal, not one of the constants above.
      return GetRemoteObject<IAuthorizationManager>(serverAddress, "SecurityManager", guiBehavior);
    }

    public IAuthenticationProvider GetAuthenticationProvider(string serverAddress, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Default)
    {
      return GetRemoteObject<IAuthenticationProvider>(serverAddress, AuthenticationProviderServerObjectName, guiBehavior);
    }
  }

}
