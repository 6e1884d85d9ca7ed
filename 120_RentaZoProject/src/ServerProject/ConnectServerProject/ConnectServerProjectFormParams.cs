using System;

namespace RentaZo.Project.ServerProject.ConnectServerProject
{
    /// <summary>
    /// What the ConnectServerProjectForm opens with: the check-out mode and, optionally, the server
    /// project to preselect and which of its actions (check out, open, download) to offer.
    /// </summary>
    public class ConnectServerProjectFormParams
    {
        public bool ReadonlyCheckout { get; private set; }
        public string PreselectedServerUrl { get; private set; }
        public Guid PreselectedProjectGuid { get; private set; }
        public string Username { get; private set; }
        public bool ShowCheckoutIfPossible { get; private set; }
        public bool ShowOpenIfPossible { get; private set; }
        public bool ShowDownloadIfPossible { get; private set; }

        public bool IsPreselectConfigured
        {
            get { return !string.IsNullOrEmpty(PreselectedServerUrl); }
        }

        public ConnectServerProjectFormParams(bool readonlyCheckout)
        {
            ReadonlyCheckout = readonlyCheckout;
        }

        public ConnectServerProjectFormParams(string serverUrl, Guid projectGuid, string userName, bool readonlyCheckout)
            : this(serverUrl, projectGuid, userName, readonlyCheckout, true, true, true)
        {
        }

        public ConnectServerProjectFormParams(string serverUrl, Guid projectGuid, string userName, bool readonlyCheckout,
            bool showCheckoutIfPossible, bool showOpenIfPossible, bool showDownloadIfPossible)
            : this(readonlyCheckout)
        {
            PreselectedServerUrl = serverUrl;
            PreselectedProjectGuid = projectGuid;
            Username = userName;
            ShowCheckoutIfPossible = showCheckoutIfPossible;
            ShowOpenIfPossible = showOpenIfPossible;
            ShowDownloadIfPossible = showDownloadIfPossible;
        }
    }
}
