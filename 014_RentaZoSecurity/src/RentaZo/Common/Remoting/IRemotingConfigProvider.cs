/*
 * Supplies the remoting port, client port and IP address, each as a string.
 */
namespace RentaZo.Common.Remoting
{
    public interface IRemotingConfigProvider
    {
        string Port { get; }

        string ClientPort { get; }

        string IPAddress { get; }
    }
}
