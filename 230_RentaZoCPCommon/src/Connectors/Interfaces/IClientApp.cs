using System.Windows.Forms;

namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// What the management client offers a connector's settings panel: browsing the connector's
    /// content through the service, which hosts the connector.
    /// Written from its implementer (the client's ConnectorInterface); no part holds it.
    /// </summary>
    public interface IClientApp
    {
        string[] GetChildContainers(string fullPath, ConnectionParam[] connectionParams, ConnectorDirector connectorDirector);
        string[] GetChildObjects(string fullPath, ConnectionParam[] connectionParams, ConnectorDirector connectorDirector);
        DialogResult ShowSelectContainerDialog(ConnectorDirector connectorDirector, ConnectionParam[] connectionParams, ref string selectedPath);
        DialogResult ShowSelectObjectDialog(ConnectorDirector connectorDirector, ConnectionParam[] connectionParams, ref string selectedFile);
    }
}
