/*
 * Runs the client's dialogs for saved server logins: showing the manage-logins form, forgetting a
 * login, forgetting a server entirely and changing a login. The entry points check with the
 * reserved-login registry before removing anything. Most of them also test whether the server is
 * the permanent, non-standalone CAL server, which gets special handling. The owner control passed
 * to the registry is resolved from an explicit control, the open project document or the
 * dashboard, in that order. Forgetting a whole server needs user confirmation and then clears that
 * server from several client-side stores.
 */
using RentaZo.Common;
using RentaZo.Security;
using RentaZo.Project.Dialogs;
using System;
using System.Linq;
using RentaZo.Security.Client;
using System.Windows.Forms;
using RentaZo.Project.ProjectTemplate;
using RentaZo.ActivatorGUI;
using RentaZo.Controls;
using RentaZo.Controls.ServerSelector;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Application;
using RentaZo.Security.Client.WCF;
using RentaZo.Controls.ResFx;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ApplicationFramework;

namespace RentaZo.Project.LogicAndData
{
    public static class ManageLoginsHelper
    {
        /// <summary>
        /// Both shorter overloads pass null, so the dialog has no server reference control, and
        /// here no owner window either.
        /// </summary>
        public static void ManageLogins()
        {
            ManageLogins(null, null);
        }

        public static void ManageLogins(IWin32Window parentForm)
        {
            ManageLogins(parentForm, null);
        }

        public static void ManageLogins(IWin32Window parentForm, Control serverReferenceControl)
        {
            using (ManageLoginsForm manageLogins = new ManageLoginsForm(serverReferenceControl))
                manageLogins.ShowDialog(parentForm);
        }

        /// <summary>
        /// Returns true only when the user confirms and the registry deletes the login, or when the
        /// CAL change-login dialog is accepted. It throws for the local-computer key.
        /// </summary>
        public static bool ForgetLogin(string urlOfServer, Control serverReferenceControl)
        {
            Control currentServerOwner = getCurrentServerControl(serverReferenceControl);
            // The URL is converted to a server key before any check or registry call uses it.
            string serverKey = WcfClientHelper.WCFPolicy.GetServerKey(urlOfServer);
            if (Defines.IsMyComputerUrl(serverKey))
                throw new InvalidOperationException("Can't forget login for My Computer.");
            if (!ReservedLoginRegistry.Instance.CanDeleteServer(serverKey, currentServerOwner, true))
                return false;

            // For the configured CAL server the login is changed through a dialog instead of
            // deleted, and that dialog's outcome is returned.
            if (isCalServerConfigured(serverKey))
                return changeCALLogin(serverKey, currentServerOwner);

            string caption = RentaZoResourceManager.Instance.GetString("ManageLogins.ConfirmDelete.Caption");
            string message = RentaZoResourceManager.Instance.GetString("ManageLogins.ConfirmDelete.Message");
            // The && short-circuits, so TryDeleteServer runs only after the user answers Yes,
            // which is also the default button.
            return MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                   == DialogResult.Yes
                && ReservedLoginRegistry.Instance.TryDeleteServer(serverKey, currentServerOwner);
        }

        public static bool ForgetServerCompeletly(string url, Control serverReferenceControl)
        {
            string serverKey = WcfClientHelper.WCFPolicy.GetServerKey(url);

            string message = String.Empty;
            string caption = String.Empty;

            // The configured CAL server cannot be forgotten here: the method shows a warning,
            // returns false and removes nothing.
            if (isCalServerConfigured(serverKey))
            {
                message = RentaZoResourceManager.Instance.GetString("ManageLogins.ForgetCALServer.Message");
                caption = RentaZoResourceManager.Instance.GetString("ManageLogins.ForgetCALServer.Caption");
                MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            caption = RentaZoResourceManager.Instance.GetString("ManageLogins.ConfirmForgetServer.Caption");

            // ELM logins get a different confirmation text. The match against persisted URLs is
            // ordinal and ignores case.
            if (ClientSessionStoreInstance.TheInstance.GetPersistedServerInfos().Any(s => s.IsELMLogin && string.Equals(s.Url, serverKey, StringComparison.OrdinalIgnoreCase)))
                message = RentaZoResourceManager.Instance.GetString("ManageLogins.ConfirmForgetServer.ELM.Message");
            else
                message = RentaZoResourceManager.Instance.GetString("ManageLogins.ConfirmForgetServer.Message");

            if (MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return false;

            return forgetServer(serverKey, serverReferenceControl);
        }

        /// <summary>
        /// Unlike ForgetLogin, this uses the URL as given, without converting it to a server key,
        /// and passes no owner control to the registry.
        /// </summary>
        public static bool ChangeLogin(string urlOfServer)
        {
            if (!ReservedLoginRegistry.Instance.CanDeleteServer(urlOfServer, null, true))
                return false;

            if (isCalServerConfigured(urlOfServer))
                return changeCALLogin(urlOfServer, null);

            // Success depends only on whether the returned login info reports itself valid.
            var loginInfo = ClientSessionManager.Instance.TryChangeAndSaveUserSession(urlOfServer);
            if (!loginInfo.IsValid())
                return false;

            return true;
        }

        static bool changeCALLogin(string serverUrl, Control serverReferenceControl)
        {
            // An empty username is used when no ServerInfo is known for the URL.
            ServerInfo serverInfo = ClientSessionManager.Instance.GetServerInfo(serverUrl);
            string username = serverInfo != null ? serverInfo.Username : string.Empty;
            using (ChangeLoginForm form = new ChangeLoginForm(serverUrl, username, serverReferenceControl))
            {
                // Only OK notifies the main window that licences changed. Any other dialog result
                // returns false, and the form is disposed either way.
                if (form.ShowDialog(ThreadParentFormHelper.CurrentThreadsParentForm) == DialogResult.OK)
                {
                    MainWindowManager.Instance.OnLicensesUpdated();
                    return true;
                }
            }

            return false;
        }

        static bool forgetServer(string serverUrl, Control serverSelectorOwner)
        {
            Control currentServerOwner = getCurrentServerControl(serverSelectorOwner);
            // Registry deletion comes first, and if it fails nothing else is touched. After that
            // the order is: ELM session entry, cached resource data, registered resources, pinned
            // templates, recent lists, then a refresh of the open document's resource list.
            bool result = ReservedLoginRegistry.Instance.TryDeleteServer(serverUrl, currentServerOwner);
            if (!result)
                return false;

            ClientSessionStoreInstance.TheInstance.RemoveElmServerAndSave(serverUrl);
            ClientResourceManager.Instance.CleanupCachedResourcePropsAndDataForServer(serverUrl);
            unpinResources(serverUrl);
            PinnedTemplateManager.Instance.UnPinAllFromServer(serverUrl);
            removeFromRecentLists(serverUrl);
            refreshOpenedResourceControl();

            return true;
        }

        /// <summary>
        /// Comparison uses the invariant culture and ignores case. The first argument must be
        /// non-null, because Equals is called on it.
        /// </summary>
        static bool isServerUrlEqual(string serverUrl1, string serverUrl2)
        {
            return serverUrl1.Equals(serverUrl2, StringComparison.InvariantCultureIgnoreCase);
        }

        static void removeFromRecentLists(string serverUrl)
        {
            RecentServerManager.Instance.RemoveServer(serverUrl);
            UserApplicationData.Instance.RecentServers.Remove(serverUrl);
            UserApplicationData.Instance.RecentTemplates.Items.RemoveAll(t => 
            !string.IsNullOrEmpty(t.ServerAddress) && isServerUrlEqual(t.ServerAddress, serverUrl));
            // Saving makes the removals from the user data lists persist.
            UserApplicationData.Instance.saveUserAppData();
        }

        static void unpinResources(string serverUrl)
        {
            // Unregisters the server's translation memories, termbases, corpora and remaining
            // client resources.
            RentaZo.TranslationMemory.TMFunctions.Registry.UnregisterAllResourceFromServer(serverUrl);
            RentaZo.Termbase.TBFunctions.Registry.UnregisterAllResourceFromServer(serverUrl);
            CorpusFunctions.UnregisterAllFromServer(serverUrl);
            ClientResourceManager.Instance.UnregisterAllFromServer(serverUrl);
        }

        static bool isCalServerConfigured(string serverUrl)
        {
            // The ?? gives GetServerKey an empty string when no CAL server URL is set.
            string calServerUrl = ClientCALManager.Instance.ServerUrl ?? string.Empty;
            calServerUrl = WcfClientHelper.WCFPolicy.GetServerKey(calServerUrl);

            // All three conditions must hold. For example, a standalone CAL server with a matching
            // URL still yields false.
            return ClientCALManager.Instance.PermanentCALConfigured
                   && !ClientCALManager.Instance.StandaloneCALServer
                   && isServerUrlEqual(calServerUrl, serverUrl);
        }

        static void refreshOpenedResourceControl()
        {
            // Does nothing when no project document is open.
            if (ClientApplication.Instance.CurrentProjectDocument == null)
                return;
            ClientApplication.Instance.CurrentProjectDocument.DocumentControl.RefreshCurrentResourceList();
        }

        /// <summary>
        /// Returns the explicit control if one is given. Otherwise it falls back to the current
        /// project document's control, then the dashboard's control, and returns null if neither
        /// exists.
        /// </summary>
        static Control getCurrentServerControl(Control serverSelectorOwner)
        {
            if (serverSelectorOwner != null)
                return serverSelectorOwner;

            if (ClientApplication.Instance.CurrentProjectDocument != null && ClientApplication.Instance.CurrentProjectDocument.DocumentControl != null)
                return ClientApplication.Instance.CurrentProjectDocument.DocumentControl;

            var dashboard = ClientApplication.Instance.WindowManager.DashboardDocument;
            if (dashboard != null && dashboard.DocumentControl != null)
                return dashboard.DocumentControl;

            return null;
        }
    }
}
