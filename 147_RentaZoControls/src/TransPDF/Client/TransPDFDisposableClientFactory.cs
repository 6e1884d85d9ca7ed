namespace RentaZo.Controls.TransPDF.Client
{
    #region - Using -
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using RentaZo.Controls.TransPDF.Preferences;
    #endregion

    /// <summary>
    /// Written from its callers (no part holds it): the TransPDF work unit executors and persistent work unit infos.
    /// Keeps one logged-in client per work unit, so the steps of a job share one session; Create hands it out in a
    /// disposable wrapper for a using block, Destroy/DestroyAsync log it out and forget it when the job ends or is cleaned up.
    /// </summary>
    public static class TransPDFDisposableClientFactory
    {
        #region - Fields -
        private static readonly Dictionary<Guid, TransPDFClient> clients = new Dictionary<Guid, TransPDFClient>();
        private static readonly object syncRoot = new object();
        #endregion

        #region - Other Methods -
        /// <summary>
        /// Returns the work unit's client, logging in with the stored credentials the first time.
        /// </summary>
        public static DisposableClient Create(Guid workUnitId)
        {
            lock (syncRoot)
            {
                TransPDFClient client;
                if (!clients.TryGetValue(workUnitId, out client))
                {
                    var userData = UserDataStore.Load();
                    client = TransPDFClientFactory.Create();
                    client.Login(userData.Username, userData.Password, userData.ApiKey);
                    clients.Add(workUnitId, client);
                }
                return new DisposableClient(client);
            }
        }

        public static void Destroy(Guid workUnitId)
        {
            TransPDFClient client = remove(workUnitId);
            if (client != null)
            {
                client.Logout();
            }
        }

        public static Task DestroyAsync(Guid workUnitId)
        {
            TransPDFClient client = remove(workUnitId);
            if (client == null)
            {
                return Task.FromResult(0);
            }
            return client.LogoutAsync();
        }

        private static TransPDFClient remove(Guid workUnitId)
        {
            lock (syncRoot)
            {
                TransPDFClient client;
                if (clients.TryGetValue(workUnitId, out client))
                {
                    clients.Remove(workUnitId);
                }
                return client;
            }
        }
        #endregion

        /// <summary>
        /// The work unit's client for one step; disposing it leaves the session open for the next step.
        /// </summary>
        public sealed class DisposableClient : IDisposable
        {
            public DisposableClient(TransPDFClient client)
            {
                this.Client = client;
            }

            public TransPDFClient Client { get; private set; }

            public void Dispose()
            {
                this.Client = null;
            }
        }
    }
}
