/*
 * Process-wide singleton that records which UI objects refer to which server and why, so a
 * server's login data is not deleted while something still uses it. Each registration stores the
 * normalized key from WCFPolicy.GetServerKey, not the raw URL. UseServer and ReleaseServer add and
 * remove one reason per object, and ReleaseAllServer drops the object entirely. CanDeleteServer
 * first looks for unfinished jobs on the server, then for registrations held by other objects.
 * TryDeleteServer runs that check, deletes the session info and clears the caller's own
 * registrations, or else shows a warning. My-computer and empty URLs are never registered and
 * never deletable.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using RentaZo.Security;
using static RentaZo.Security.Client.WCF.WcfClientHelper;
using System;
using System.Collections.Concurrent;
using System.Windows.Forms;

namespace RentaZo.Controls.ServerSelector
{
    public class ReservedLoginRegistry : IServerReferenceCounter
    {
        readonly object syncRoot = new object();

        /// <summary>
        /// Outer key is the referencing object, compared by reference. Inner key is the reason, and
        /// its value is a server key. Each object holds at most one server per reason, and
        /// registering the same reason again overwrites it.
        /// </summary>
        readonly ConcurrentDictionary<object, ConcurrentDictionary<ServerReferenceReason, string>> registeredControls;

        static readonly ReservedLoginRegistry instance;

        static ReservedLoginRegistry()
        {
            instance = new ReservedLoginRegistry();
        }

        private ReservedLoginRegistry()
        {
            registeredControls = new ConcurrentDictionary<object, ConcurrentDictionary<ServerReferenceReason, string>>();
        }

        public static ReservedLoginRegistry Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// A my-computer or empty URL means "no remote server", so the reason is released instead
        /// of being stored.
        /// </summary>
        public void UseServer(object serverReferenceControl, string serverUrl, ServerReferenceReason referenceReason = ServerReferenceReason.OpenedWindow)
        {
            if (Defines.IsMyComputerUrl(serverUrl) || string.IsNullOrEmpty(serverUrl))
            {
                this.ReleaseServer(serverReferenceControl, referenceReason);
                return;
            }

            ConcurrentDictionary<ServerReferenceReason, string> controlDictionary = null;
            var alreadyRegistered = registeredControls.TryGetValue(serverReferenceControl, out controlDictionary);
            if (!alreadyRegistered)
            {
                controlDictionary = new ConcurrentDictionary<ServerReferenceReason, string>();
                // If another thread added this object first, TryAdd returns false and the new
                // dictionary stays local.
                registeredControls.TryAdd(serverReferenceControl, controlDictionary);
            }
            var serverKey = RentaZo.Security.Client.WCF.WcfClientHelper.WCFPolicy.GetServerKey(serverUrl);
            controlDictionary[referenceReason] = serverKey;
        }

        /// <summary>
        /// An unknown object or reason does nothing. The object's inner dictionary stays registered
        /// even when it becomes empty.
        /// </summary>
        public void ReleaseServer(object serverReferenceControl, ServerReferenceReason referenceReason)
        {
            ConcurrentDictionary<ServerReferenceReason, string> controlDictionary = null;
            var alreadyRegistered = registeredControls.TryGetValue(serverReferenceControl, out controlDictionary);
            if (!alreadyRegistered)
            {
                return;
            }

            string serverUrl;
            controlDictionary.TryRemove(referenceReason, out serverUrl);
        }

        /// <summary>
        /// Drops every reason for the object in one call, for example when it closes.
        /// </summary>
        public void ReleaseAllServer(object serverReferenceControl)
        {
            ConcurrentDictionary<ServerReferenceReason, string> controlDictionary = null;
            registeredControls.TryRemove(serverReferenceControl, out controlDictionary);
        }

        /// <summary>
        /// syncRoot is held across the check and the deletion, so two TryDeleteServer calls cannot
        /// interleave them. The nested lock in CanDeleteServer is fine because Monitor locks are
        /// reentrant. The warning is shown only after the lock is released, so the modal box does
        /// not hold it.
        /// </summary>
        public bool TryDeleteServer(string serverUrl, object serverReferenceControl)
        {
            if (Defines.IsMyComputerUrl(serverUrl)||string.IsNullOrEmpty(serverUrl))
            {
                return false;
            }

            ServerReferenceReason reason = ServerReferenceReason.None;

            lock (syncRoot)
            {
                if (this.CanDeleteServer(serverUrl, serverReferenceControl, out reason))
                {
                    ClientSessionManager.Instance.DeleteServerInfo(serverUrl);
                    releaseServerUrl(serverReferenceControl, serverUrl);
                    return true;
                }
            }

            showWarningMessage(serverUrl, reason);
            return false;
        }

        /// <summary>
        /// Jobs are checked first and report BackgroundTask. After that, only other objects'
        /// registrations block deletion. For example, if window A registered a server with
        /// OpenedWindow, a request from B returns false with OpenedWindow, while the same request
        /// from A returns true when no job uses that server.
        /// </summary>
        public bool CanDeleteServer(string serverUrl, object serverReferenceControl, out ServerReferenceReason referenceReason)
        {
            referenceReason = ServerReferenceReason.None;

            if (Defines.IsMyComputerUrl(serverUrl) || string.IsNullOrEmpty(serverUrl))
            {
                return false;
            }

            var serverKey = WCFPolicy.GetServerKey(serverUrl);

            ClientJobInfoList jobs = ClientJobManager.Instance.ListAllJobs();
            foreach (var job in jobs)
            {
                // Finished and cancelled jobs are ignored. A running job blocks deletion whether
                // the server is its own URL or the URL of an attached server job.
                if (!job.JobInfo.IsExecutionFinished && !job.JobInfo.IsCancelled)
                {
                    if (isServerUrlEquals(serverUrl, job.ServerURL) || isServerUrlEquals(serverUrl, job.AttachedServerJobUrl))
                    {
                        referenceReason = ServerReferenceReason.BackgroundTask;
                        return false;
                    }
                }
            }

            lock (syncRoot)
            {
                foreach (var registration in registeredControls)
                {
                    // The requesting object's own registrations never block deletion.
                    if (serverReferenceControl != registration.Key)
                    {
                        foreach (var reason in registration.Value)
                        {
                            if (reason.Value.Equals(serverKey, StringComparison.InvariantCultureIgnoreCase))
                            {
                                referenceReason = reason.Key;
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps the out overload and shows the reason in a warning box only when asked to.
        /// </summary>
        public bool CanDeleteServer(string serverUrl, object serverReferenceControl, bool showWarning)
        {
            ServerReferenceReason reason = ServerReferenceReason.None;
            var canDelete = CanDeleteServer(serverUrl, serverReferenceControl, out reason);
            if (showWarning && !canDelete)
            {
                showWarningMessage(serverUrl, reason);
            }
            return canDelete;
        }

        /// <summary>
        /// The login may change only when no job and no other object still uses the server.
        /// Otherwise a warning is shown, naming the forced user, the URL and the current user name,
        /// and is parented to the current thread's form.
        /// </summary>
        public bool CanChangeLogin(string serverUrl, object serverReferenceControl, RentaZo.Security.Client.Login.IForcedLoginUserData forcedLoginUser)
        {
            var userName = ClientSessionManager.Instance.GetUserName(serverUrl);
            var deletable = CanDeleteServer(serverUrl, serverReferenceControl, showWarning: false);
            if (!deletable)
            {
                var msg = string.Format(RentaZoResourceManager.Instance.GetString("ManageLogins.LocalCopy.UsedInOtherWindow.Message"), forcedLoginUser.DisplayedName, serverUrl, userName);
                var caption = RentaZoResourceManager.Instance.GetString("ManageLogins.LocalCopy.UsedInOtherWindow.Caption");
                MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears only this object's reasons that point at the deleted server. Its reasons for
        /// other servers remain.
        /// </summary>
        private void releaseServerUrl(object control, string serverUrl)
        {
            if (control == null)
            {
                return;
            }

            ConcurrentDictionary<ServerReferenceReason, string> controlDictionary = null;
            var res = registeredControls.TryGetValue(control, out controlDictionary);
            if (!res)
            {
                return;
            }

            var serverKey = WCFPolicy.GetServerKey(serverUrl);
            foreach (var kvp in controlDictionary)
            {
                // Values hold server keys, so the passed URL is normalized to its key and compared
                // ignoring case.
                if (kvp.Value.Equals(serverKey, StringComparison.InvariantCultureIgnoreCase))
                {
                    ReleaseServer(control, kvp.Key);
                }
            }
        }

        /// <summary>
        /// OpenedLocalCopy has its own message, and the window and background reasons share a
        /// generic one. None and any other value throw ArgumentException. The box is shown with no
        /// owner form, unlike the one in CanChangeLogin.
        /// </summary>
        private void showWarningMessage(string url, ServerReferenceReason reason)
        {
            var msg = string.Empty;
            var userName = ClientSessionManager.Instance.GetUserName(url);
            switch (reason)
            {
                case ServerReferenceReason.OpenedLocalCopy:
                    msg = string.Format(RentaZoResourceManager.Instance.GetString("ManageLogins.UsedInOtherWindow.OpenedLocalCopy.Message"), url, userName);
                    break;
                case ServerReferenceReason.OpenedWindow:
                case ServerReferenceReason.OpenedServerWindow:
                case ServerReferenceReason.BackgroundTask:
                    //BackgroundTask because we checked it prior since it is also server dependant and there we used server urls
                    msg = string.Format(RentaZoResourceManager.Instance.GetString("ManageLogins.UsedInOtherWindow.Message"), url, userName);
                    break;
                default:
                    throw new ArgumentException("Unknown ServerReferenceReason", "reason");
            }

            var caption = RentaZoResourceManager.Instance.GetString("ManageLogins.UsedInOtherWindow.Caption");
            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// A missing server URL is a caller error and throws. A job with no URL simply does not
        /// match. Both sides are reduced to server keys before a case-insensitive comparison.
        /// </summary>
        private bool isServerUrlEquals(string serverUrl, string jobUrl)
        {
            if (string.IsNullOrEmpty(serverUrl))
            {
                throw new ArgumentNullException("serverUrl");
            }

            if (string.IsNullOrEmpty(jobUrl))
            {
                return false;
            }

            var serverKey = RentaZo.Security.Client.WCF.WcfClientHelper.WCFPolicy.GetServerKey(serverUrl);
            var jobKey = RentaZo.Security.Client.WCF.WcfClientHelper.WCFPolicy.GetServerKey(jobUrl);
            return serverKey.Equals(jobKey, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
