using System.Collections.Specialized;

namespace RentaZo.Networking.Common.ServerConfig
{
    /// <summary>
    /// Exposed methods that we can call remotely.
    /// </summary>
    public interface IServerConfig
    {
        /// <summary>
        /// Both collections are filled by the server and returned through out parameters.
        /// </summary>
        void GetLanguages(out StringCollection sourceLanguages, out StringCollection targetLanguages);
        /// <summary>
        /// Path settings are kept in memory until SaveConfig writes them to the configuration file.
        /// </summary>
        string ProjectDataPath { get; set; }
        string JobStoragePath { get; set; }
        string LogFileDir { get; set; }
        string LogFileName { get; set; }
        /// <summary>
        /// Must either be empty or a valid IPv4 address.
        /// </summary>
        string ClientConnectAddress { get;set; }
        /// <summary>
        /// The default IPv4 address of the server.
        /// </summary>
        string DefaultClientConnectAddress { get; }
        /// <summary>
        /// One of the log levels defined in LogLevel.
        /// </summary>
        string LogTraceLevel { get; set; }
        /// <summary>
        /// The string given in ClientConnectAddress (if valid), or the default address.
        /// </summary>
        string ClientConnectAddressApplied { get; }
        /// <summary>
        /// The .NET remoting URL as given in ServerConstants.RemotingPublicationAddress.
        /// </summary>
        string RemotingPublicationAddress { get; }
        /// <summary>
        /// The max number of TM hits that we send back to the client when the TM
        /// contains more matches.
        /// </summary>
        int MaxNumberOfTMHitsReturnedToClient { get; set; }
        /// <summary>
        /// Decides whether LSC lookup is going to be enabled.
        /// </summary>
        bool EnableLSCLookup { get; set; }

        /// <summary>
        /// Writes out all the settins into the configuration file.
        /// </summary>
        void SaveConfig();

        /// <summary>
        /// With the current server settings, the server generates a new authentication code for
        /// a given function number.
        /// </summary>
        /// <param name="funcNum">The function number for which the authentication
        /// code is needed</param>
        /// <returns>The server authentication code for the module identified by the function
        /// number</returns>
        int GetServerAuthCode(int funcNum);

        /// <summary>
        /// Sends out a test e-mail with the current email settings.
        /// </summary>
        /// <param name="message">Test e-mail message.</param>
        /// <returns>True: successful message sending, False: error occured.</returns>
        bool SendTestEmail(string recipient, ref string message);
        /// <summary>
        /// Sends the test mail with the given settings instead of the saved ones, so settings can
        /// be tried before they are stored.
        /// </summary>
        bool SendTestEmail(string recipient, ref string message, ELMAdmin.ELMSettingsInfo stgs);

        /// <summary>
        /// Web service settings are read and saved as one object, apart from SaveConfig.
        /// </summary>
        WsIfConfig GetWsIfConfig();
        void SaveWsIfConfig(WsIfConfig wsIfConfig);
        AppServerInfo GetServerInfo();
        /// <summary>
        /// Sets the terminology web address on the server.
        /// </summary>
        void SetQTermWebAddress(string qTermWebAddress);
    }
}
