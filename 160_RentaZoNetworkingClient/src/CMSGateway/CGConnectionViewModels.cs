using System;
using Bridarix.Utils;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.CMSGateway
{
    /// <summary>
    /// The rows and list items of the CMS gateway connections page and its connection settings
    /// form: a connection, a CMS client and a possible connection manager as the grids and combo
    /// boxes show them. Written from those two screens, their only callers (in no part).
    /// </summary>
    public class CGConnectionViewModel
    {
        public CGConnectionViewModel(CGConnectionInfo model)
        {
            Model = model;
        }

        public CGConnectionInfo Model { get; private set; }

        public Guid Id => Model.Id;
        public string Name => Model.Name;
        public string Description => Model.Description;
        public int ClientId => Model.ClientId;
        public string ClientClientId => Model.ClientClientId;
        public string ClientName => Model.ClientName;
        public LangCodePair[] LanguagePairs => Model.LanguagePairs;
        public string RootUrl => Model.RootUrl;
        public string Secret => Model.Secret;
        public Guid? ConnectionManagerGuid => Model.ConnectionManagerGuid;
        public bool ShouldSignCallback => Model.ShouldSignCallback;
        public string CallbackSecret => Model.CallbackSecret;
    }

    /// <summary>A CMS client of the client combo box, shown as "name (client id)".</summary>
    public class CGClientViewModel
    {
        public CGClientViewModel(CGClientInfo model)
        {
            Model = model;
        }

        public CGClientInfo Model { get; private set; }

        public int Id => Model.Id;
        public string ClientId => Model.ClientId;
        public string Name => Model.Name;
        public string Email => Model.Email;
        public string NameId => string.Format("{0} ({1})", Model.Name, Model.ClientId);
    }

    /// <summary>
    /// A user of the connection manager combo box, shown as "full name (e-mail)"; built from null
    /// it is the empty choice (no manager), whose Sid is Guid.Empty.
    /// </summary>
    public class CGConnectionManagerViewModel
    {
        private readonly UserInfo user;

        public CGConnectionManagerViewModel(UserInfo user)
        {
            this.user = user;
        }

        public Guid Sid => user == null ? Guid.Empty : user.Sid.Guid;

        public string FullNameEmail
        {
            get
            {
                if (user == null)
                    return "";
                return string.IsNullOrEmpty(user.EmailAddress) ? user.FullName : string.Format("{0} ({1})", user.FullName, user.EmailAddress);
            }
        }
    }

    /// <summary>
    /// What the connected server supports of the CMS gateway: signed callbacks came with
    /// <see cref="RentaZo.Common.ServerMinVersions.SignedCallbackForCMSConnection"/>, and were
    /// backported to 11.2 from <see cref="RentaZo.Common.ServerMinVersions.BackPortedSignedCallbackForCMSConnection"/>.
    /// Written from the two CMS screens (in no part).
    /// </summary>
    internal static class CompatibilityChecker
    {
        public static bool CallbackSigningSupported(string serverUrl)
        {
            RentaZo.Activator.Common.RentaZoVersion backported = RentaZo.Common.ServerMinVersions.BackPortedSignedCallbackForCMSConnection;
            RentaZo.Activator.Common.RentaZoVersion version = RentaZo.Security.ClientSessionManager.Instance.GetServerVersion(serverUrl);
            if (version == null)
                return false;
            if (version.Major == backported.Major && version.Minor == backported.Minor)
                return version.IsVersionMinimum(backported);
            return version.IsVersionMinimum(RentaZo.Common.ServerMinVersions.SignedCallbackForCMSConnection);
        }
    }
}
