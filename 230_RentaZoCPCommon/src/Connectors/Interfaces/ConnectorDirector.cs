using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.CP.Connectors.Interfaces.Gui;

namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// Base of a connector plugin: the server lists, reads and writes content through it, and the
    /// client shows its settings panel.
    /// </summary>
    public abstract class ConnectorDirector
    {
        /// <summary>
        /// Services of the hosting server, set by the host when it loads the connector.
        /// </summary>
        public IServerApp ServerApp { get; set; }

        public abstract ConnectorInfo GetConnectorInfo();
        public abstract string GetDefaultExportPathRule();
        public abstract IPathOperations PathOperations { get; }
        public abstract IConnectionPropertiesControl CreateConnectionPropertiesControl();
        public abstract void ShowOptionsDialog(Form parentForm);
        public abstract IEnumerable<UpdateMethod> AvailableUpdateMethods { get; }
        public abstract ContentObjectInfo[] GetContentObjectInfoList(ContentAccessInfo request);
        public abstract ConnectorExportRuleToken[] GetExportRuleTokens();
        public abstract byte[] GetContent(ConnectionParam[] connectionParams, string contentId, string contentVersion, bool throwIfVersionChanged, out string newContentVersion);
        public abstract bool IsContentIncluded(ContentAccessInfo request, string contentId);
        public abstract void SetContent(ConnectionParam[] connectionParams, string exportContentId, byte[] data);
        public abstract string GetFilterConfig(ConnectionParam[] connectionParams, string filterConfigId);
        public abstract string[] GetChildContainers(string fullPath, ConnectionParam[] connectionParams);
        public abstract string[] GetChildObjects(string fullPath, ConnectionParam[] connectionParams);
        public abstract Edition GetActivatedEdition();
        public abstract bool SupportsImportSettings();
    }
}
