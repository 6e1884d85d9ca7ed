/*
 * Contract for obtaining proxies to server objects by address and object name, including a web
 * variant that takes no GUI behavior. It also offers shortcuts for the authorization and
 * authentication services, whose GUI behavior defaults to Normal.
 */
namespace RentaZo.Security.Client
{
    using RentaZo.Activator.Common;
    using RentaZo.Common.Remoting;
    using System.Runtime.Remoting;

    public interface IRemotingObjectFactory
    {
        bool IsWebServer { get; }

        TContract GetRemoteObject<TContract>(string serverAddress, string serverObjectName, RemotingGuiBehavior guibehavior);

        TContract GetRemoteObjectWeb<TContract>(string serverAddress, string serverObjectName);

        IAuthorizationManager GetAuthorizationManager(string serverAddress, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Normal);

        IAuthenticationProvider GetAuthenticationProvider(string serverAddress, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Normal);
    }
}
