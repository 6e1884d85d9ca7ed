using System.Drawing;

namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// Describes a connector to the server and the client.
    /// </summary>
    public class ConnectorInfo
    {
        public ConnectorInfo(string friendlyName, Image displayIcon, bool contentListingsOnlyInRoot, string copyRightText, string configStorageRoot)
        {
            FriendlyName = friendlyName;
            DisplayIcon = displayIcon;
            ContentListingsOnlyInRoot = contentListingsOnlyInRoot;
            CopyRightText = copyRightText;
            ConfigStorageRoot = configStorageRoot;
        }

        public string FriendlyName { get; private set; }
        public Image DisplayIcon { get; private set; }
        public bool ContentListingsOnlyInRoot { get; private set; }
        public string CopyRightText { get; private set; }
        public string ConfigStorageRoot { get; private set; }

        /// <summary>
        /// True when the connector has an options dialog (ShowOptionsDialog).
        /// </summary>
        public bool HasOptions { get; set; }
    }
}
