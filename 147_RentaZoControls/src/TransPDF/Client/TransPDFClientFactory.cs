/*
 * Creates clients from the saved preferences. Both methods read UserDataStore.Load and pass its
 * server address and the fixed tool name. LoginAsync also logs in with the stored username,
 * password and API key before returning the client.
 */
namespace RentaZo.Controls.TransPDF.Client
{
    #region - Using -

    using System.Threading.Tasks;

    using RentaZo.Controls.TransPDF.Preferences;

    #endregion

    public static class TransPDFClientFactory
    {
        #region - Constants -

        public const string CatToolName = "RentaZo";

        #endregion

        #region - Other Methods -

        public static TransPDFClient Create()
        {
            var userData = UserDataStore.Load();
            // Returns a client that is not logged in, so its session id is still null.
            return new TransPDFClient(userData.ServerAddress, CatToolName);
        }

        public static async Task<TransPDFClient> LoginAsync()
        {
            var userData = UserDataStore.Load();

            TransPDFClient client = new TransPDFClient(userData.ServerAddress, CatToolName);
            await client.LoginAsync(userData.Username, userData.Password, userData.ApiKey);

            return client;
        }

        #endregion
    }
}
