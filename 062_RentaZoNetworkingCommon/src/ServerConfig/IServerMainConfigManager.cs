/*
 * Declares the WCF service for server-wide configuration. It covers languages and e-mail settings
 * and templates, plus proxy, security and broadcast messages. It also handles web feature
 * settings, Hunspell dictionaries, auto-archiving, performance counters and telemetry. Plugins,
 * CMS gateway connections, clients and connectors, and storage statistics are served here too.
 * Many settings come as a Get/Set pair that exchanges one whole settings object. Long operations
 * are Begin... calls that mostly return a Guid, and older synchronous forms remain beside them,
 * marked obsolete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using Bridarix.Utils.Net.Proxy;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Common.WCFCommunication;
using RentaZo.Networking.Common.BroadcastMessages;
using RentaZo.Networking.Common.SpellCheck.Hunspell;
using RentaZo.Common.PerformanceCounters;
using RentaZo.Networking.Common.ServerConfig.AutoArchiveProject;
using RentaZo.Networking.Common.Plugins;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Common.Telemetry.Configuration;

namespace RentaZo.Networking.Common.ServerConfig
{
    /// <summary>
    /// Server config supervisor service interface
    /// </summary>
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface IServerMainConfigManager
    {
        /// <summary>
        /// Returns a description of the main settings about the available
        /// languages on the server. It contains the expanded native format
        /// ISO-639-2 language codes, that is, a set of language codes that
        /// the server supports at the moment. Examples: dic, fre, eng-gb
        /// </summary>
        [OperationContract]
        void GetLanguages(
            out string[] sourceLanguages,
            out string[] targetLanguages
            );

        /// <summary>
        /// Returns success as a bool and the explanation through message; the settings to use
        /// travel with the call.
        /// </summary>
        [OperationContract]
        bool SendTestEmail(string recipient, out string message, ELMSettingsInfo stgs);

        [OperationContract]
        int GetServerAuthCode(int funcNum);

        // DO NOT REMOVE the funcNum type (int)! wsLogin service calls it!! (It has an old lib version compiled in..)
        [OperationContract]
        int[] GetServerAuthCodes(params int[] funcNums);

        #region Side Changes

        [OperationContract]
        LicenseValidityInfo GetLicenseValidity();

        #endregion

        [OperationContract]
        string GetClientConnectAddressApplied();

        [OperationContract]
        MainServerConfig GetServerConfig();

        /// <summary>
        /// Takes MainServerConfigUpdateInfo, not the MainServerConfig that GetServerConfig returns,
        /// so a value read cannot be passed straight back.
        /// </summary>
        [OperationContract]
        void SetServerConfig(MainServerConfigUpdateInfo config);

        [OperationContract]
        WsIfConfig GetWsIfConfig();

        [OperationContract]
        void SetWsIfConfig(WsIfConfig config);

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Any)] // needed by old client lib version for version check which just use this function to detech server compatibility
        AppServerInfo GetServerInfo();

        [OperationContract]
        void SetQTermWebAddress(string qTermWebAddress);

        [OperationContract]
        AdminNotificationMessage[] GetAndAckAdminNotificationMessages();

        [OperationContract]
        ProxySettings GetProxySettings();

        [OperationContract]
        void SetProxySettings(ProxySettings settings);

        /// <summary>
        /// The proxy settings to try travel with the call, so they need not be stored with
        /// SetProxySettings first. The result is a bool plus a message, as with SendTestEmail.
        /// </summary>
        [OperationContract]
        bool SendTestWebRequest(ProxySettings proxySettings, out string message);

        [OperationContract]
        System.Guid BeginSendTestEMails(SendTestEMailOptions options);

        /// <summary>
        /// These obsolete template operations are keyed by NotificationMessageTypes. The
        /// editable-template operations below use EmailMessageTypeId instead.
        /// </summary>
        [Obsolete]
        [OperationContract]
        List<NotificationMessageTypes> ListEMailTemplateTypes();
        [Obsolete]
        [OperationContract]
        EMailTemplateInfo GetEMailTemplate(NotificationMessageTypes messageType);
        [Obsolete]
        [OperationContract]
        void UpdateEMailTemplates(List<EMailTemplateInfo> emailTemplates);

        [OperationContract]
        EditableEmailTemplateInfo[] ListEditableEmailTemplates();

        [OperationContract]
        EditableEmailTemplate GetEditableEmailTemplate(EmailMessageTypeId messageType);

        /// <summary>
        /// Takes an array, so several templates are saved in one call.
        /// </summary>
        [OperationContract]
        void UpdateEditableEmailTemplates(EditableEmailTemplate[] emailTemplates);

        /// <summary>
        /// The stylesheet is exchanged as one CSS string. It can be replaced with
        /// UpdateEMailTemplateStylesheet or reset with RevertEMailTemplateStylesheetToDefault.
        /// </summary>
        [OperationContract]
        string GetEMailTemplateStylesheet();

        [OperationContract]
        void RevertEMailTemplateStylesheetToDefault();

        [OperationContract]
        void UpdateEMailTemplateStylesheet(string cssContent);

        [OperationContract]
        SecurityConfig GetSecurityConfig();

        [OperationContract]
        void SetSecurityConfig(SecurityConfig config);

        [OperationContract]
        BroadcastSettings GetBroadcastMessagesSettings();

        [OperationContract]
        void SetBroadcastMessagesSettings(BroadcastSettings settings);

        /// <summary>
        /// Broadcast messages are identified by int ids: DeleteBroadcastMessage takes one id, and
        /// GetBroadcastMessages fetches several by their ids.
        /// </summary>
        [OperationContract]
        MessageDetails[] ListBroadcastMessagesForManagement();


        /// <summary>
        /// Unlike the other Begin... operations here, this one returns a NewBroadcastMessageResult
        /// rather than a Guid.
        /// </summary>
        [OperationContract]
        NewBroadcastMessageResult BeginCreateNewBroadcastMessage(NewMessage newMsg);

        [OperationContract]
        void DeleteBroadcastMessage(int messageId);

        [OperationContract]
        void DeleteBroadcastMessagesAll();

        [OperationContract]
        BroadcastMessage[] GetBroadcastMessages(int[] messageIds);


        /// <summary>
        /// Returns the MQWeb features visibility settings from the server.
        /// </summary>
        [OperationContract]
        MQWebAdminSettingsClientData MQWebGetAdminSettingsClientData(MQWebGetAdminSettingsParam param);

        [OperationContract]
        void MQWebSetAdminSettingsClientData(MQWebSetAdminSettingsParam param);

        /// <summary>
        /// Retrieves available MQ Web features from server
        /// </summary>
        [OperationContract]
        MQWebAvailableFeatures GetMQWebAvailableFeatures();

        [OperationContract]
        bool GetCustomCodeExecutionEnabled();

        /// <summary>
        /// Dictionary files are handled by calls returning a Guid. The Hunspell config itself is
        /// read through a parameter object and written back whole.
        /// </summary>
        [OperationContract]
        Guid BeginPrepareHunspellDictionary(string hunspellCode, Guid exportedFileId);

        [OperationContract]
        Guid BeginCopyUploadedHunspellDictionaryFiles(List<UploadedHunspellDictionaryFileParam> files);

        [OperationContract]
        HunspellConfig GetHunspellConfig(GetHunspellConfigParam param);

        [OperationContract]
        void SetHunspellConfig(HunspellConfig config);

        [OperationContract]
        WeightConfig GetWeightConfig();

        [OperationContract]
        void SetWeightConfig(WeightConfig config);

        [OperationContract]
        AutoArchiveSettings GetAutoArchiveConfig();

        [OperationContract]
        void SetAutoArchiveConfig(AutoArchiveSettings config);

        /// <summary>
        /// Obsolete synchronous read; BeginGetRealTimePerformanceCounterValues returns a Guid
        /// instead.
        /// </summary>
        [Obsolete]
        [OperationContract]
        RealTimePerformanceCounterDetailedInfo[] GetRealTimePerformanceCounterValues();

        [OperationContract]
        System.Guid BeginGetRealTimePerformanceCounterValues();

        /// <summary>
        /// Setter and getter for one bool, so a caller can read the current state back after
        /// changing it.
        /// </summary>
        [OperationContract]
        void SetPerformanceMeasurementEnabledState(bool state);

        [OperationContract]
        bool GetPerformanceMeasurementEnabledState();

        [OperationContract]
        TelemetryCollectionConfig GetTelemetryCollectionConfig();

        [OperationContract]
        void SetTelemetryCollectionConfig(TelemetryCollectionConfig config);

        /// <summary>
        /// GetPluginStream takes one of the Plugin values listed here.
        /// BeginPrepareMTPluginForDownload takes a plugin ID string instead.
        /// </summary>
        [OperationContract]
        Plugin[] GetServerPlugins();

        /// <summary>
        /// The caller owns the returned Stream and must close it when done reading.
        /// </summary>
        [OperationContract]
        Stream GetPluginStream(Plugin plugin);

        [OperationContract]
        Guid BeginPrepareMTPluginForDownload(string PluginID);

        /// <summary>
        /// CG connections are identified by Guid, which CreateCGConnection returns. CG clients and
        /// connectors use int ids returned by their Create calls.
        /// </summary>
        [OperationContract]
        CGConnectionInfo[] ListCGConnections();

        [OperationContract]
        CGConnectionInfo GetCGConnection(Guid connectionId);

        [OperationContract]
        Guid CreateCGConnection(CGConnectionInfo connection);

        [OperationContract]
        void UpdateCGConnection(CGConnectionInfo connection);

        [OperationContract]
        void DeleteCGConnection(Guid connectionId);

        [OperationContract]
        CGClientInfo[] ListCGClients();

        [OperationContract]
        int CreateCGClient(CGClientInfo client);

        [OperationContract]
        void UpdateCGClient(CGClientInfo client);

        [OperationContract]
        void DeleteCGClient(int clientId);

        [OperationContract]
        string GetNextCGClientId();

        [OperationContract]
        CGConnectorInfo[] ListCGConnectors();

        [OperationContract]
        int CreateCGConnector(CGConnectorInfo connector);

        [OperationContract]
        void UpdateCGConnector(CGConnectorInfo connector);

        [OperationContract]
        void DeleteCGConnector(int connectorId);

        [OperationContract]
        bool IsCMSGatewayEnabled();

        [OperationContract]
        string GetCMSGatewayAddress();

        [OperationContract]
        bool IsCGConnectionAssignedToMQProject(Guid connectionId);

        [OperationContract]
        bool DoesCGConnectionExist(Guid projectId);

        /// <summary>
        /// Lists connections together with their auto-import settings, which SaveAutoImportSettings
        /// writes back one connection at a time.
        /// </summary>
        [OperationContract]
        CGConnectionInfoWithAutoImportSettings[] ListCGConnectionsWithAutoImportSettings();

        [OperationContract]
        void SaveAutoImportSettings(Guid connectionId, AutoImportSettings autoImportSettings );

        /// <summary>
        /// Returns the stored figures at once. Live figures come through
        /// BeginGetLiveStorageSpaceStatistics, which returns a Guid.
        /// </summary>
        [OperationContract]
        ServerStorageSpaceStatistics.ServerStorageSpaceStatistics GetLatestStorageSpaceStatistics();

        [OperationContract]
        Guid BeginGetLiveStorageSpaceStatistics();
    }
}
