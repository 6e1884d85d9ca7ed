/*
 * Implements the server-configuration contract on the desktop client by turning each interface
 * call into a synchronous HTTP POST through the helpers inherited from CompatibilityServiceBase.
 * Every request URL is the controller path, a slash and the matching per-method path constant from
 * ServerMainConfigManagerController, and every call also passes its own method name obtained by
 * reflection. Single arguments are posted as the request body as they are; methods with several
 * inputs first pack them into a _REQUEST object, and methods with out parameters read them back
 * from a _RESPONSE object. The class holds no state of its own beyond what the base constructor
 * receives, so its calls can be made in any order. A few members throw NotSupportedException and
 * never reach the server.
 */
using Bridarix.Utils.Net.Proxy;
using RentaZo.Common;
using RentaZo.Common.PerformanceCounters;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.Common.Plugins;
using RentaZo.Networking.Common.ServerConfig.AutoArchiveProject;
using RentaZo.Networking.Common.SpellCheck.Hunspell;
using RentaZo.Networking.Common.ServerConfig.ServerStorageSpaceStatistics;
using RentaZo.Server.Api.Desktop.Controllers;
using RentaZo.Server.Api.Desktop.Model.Muse.Common.Server;
using RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerConfig;
using RentaZo.Common.Telemetry.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Bridarix.Utils.WCF.Server;
using Newtonsoft.Json;
using RentaZo.Networking.Common.BroadcastMessages;
using ProtoBuf;
using ProtoBuf.Meta;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient.Abstractions;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ServerMainConfigManagerService : CompatibilityServiceBase, IServerMainConfigManager, ICompatibilityService<IServerMainConfigManager>
    {
        /// <summary>
        /// Constant interpolated string built only from another constant, so it is fixed at compile
        /// time; each method appends "/" and its own method path to it, giving for example
        /// controllerPath + "/" + GetLanguagesMethodPath.
        /// </summary>
        private const string apiUrl = $"{ServerMainConfigManagerController.controllerPath}";

        /// <summary>
        /// Returns null for the contract-with-address override; this service is reached through the
        /// API client passed to the base class.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;

        /// <summary>
        /// All three dependencies go straight to the base class; this class keeps no fields of its
        /// own.
        /// </summary>
        public ServerMainConfigManagerService(ILogger<ServerMainConfigManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter) 
            : base(logger, client, awaiter)
        {
        }
        /// <summary>
        /// Reports the contract interface this object implements, the same type it hands out
        /// through Service.
        /// </summary>
        public override Type GetServiceContractType()
        {
            return typeof(IServerMainConfigManager);
        }
        /// <summary>
        /// Exposes this instance as the contract, so callers of ICompatibilityService get the
        /// HTTP-backed implementation itself and not a wrapper.
        /// </summary>
        public IServerMainConfigManager Service => this;

        /// <summary>
        /// Posts with no body and unpacks both arrays from one response object, so the two out
        /// values always come from the same server reply.
        /// </summary>
        public void GetLanguages(out string[] sourceLanguages, out string[] targetLanguages)
        {
            // MethodBase.GetCurrentMethod().Name yields "GetLanguages" here; every method in the
            // class passes its own name the same way.
            var response = PostSync<GetLanguages_RESPONSE>(apiUrl + "/" + ServerMainConfigManagerController.GetLanguagesMethodPath, MethodBase.GetCurrentMethod().Name);

            // The response is dereferenced with no null check, so both outs are assigned only once
            // PostSync has returned an object.
            sourceLanguages = response.sourceLanguages;
            targetLanguages = response.targetLanguages;
        }

        /// <summary>
        /// The signature order is recipient, out message, settings, but the request packs only the
        /// two inputs, recipient first and settings second.
        /// </summary>
        public bool SendTestEmail(string recipient, out string message, ELMSettingsInfo stgs)
        {
            var response = PostSyncWith<SendTestEmail_REQUEST, SendTestEmail_RESPONSE>(apiUrl + "/" + ServerMainConfigManagerController.SendTestEmailMethodPath, new SendTestEmail_REQUEST(recipient, stgs), MethodBase.GetCurrentMethod().Name);

            // The out message and the bool result both come from one SendTestEmail_RESPONSE;
            // RETURN carries the method's return value.
            message = response.message;
            
            return response.RETURN;
        }

        /// <summary>
        /// The int is posted as the whole request body and the server's int is returned unchanged.
        /// </summary>
        public int GetServerAuthCode(int funcNum)
        {
            return PostSyncWith<int, int>(apiUrl + "/" + ServerMainConfigManagerController.GetServerAuthCodeMethodPath, funcNum, MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// Batch form of GetServerAuthCode: the array goes out as is and the returned array is
        /// passed back without checking that its length matches funcNums.
        /// </summary>
        public int[] GetServerAuthCodes(int[] funcNums)
        {
            return PostSyncWith<int[], int[]>(apiUrl + "/" + ServerMainConfigManagerController.GetServerAuthCodesMethodPath, funcNums, MethodBase.GetCurrentMethod().Name);
        }

        public LicenseValidityInfo GetLicenseValidity()
        {
            return PostSync<LicenseValidityInfo>(apiUrl + "/" + ServerMainConfigManagerController.GetLicenseValidityMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public string GetClientConnectAddressApplied()
        {
            return PostSync<string>(apiUrl + "/" + ServerMainConfigManagerController.GetClientConnectAddressAppliedMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public MainServerConfig GetServerConfig()
        {
            return PostSync<MainServerConfig>(apiUrl + "/" + ServerMainConfigManagerController.GetServerConfigMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Posts the update object and expects no result; the generic argument names only the
        /// request type.
        /// </summary>
        public void SetServerConfig(MainServerConfigUpdateInfo config)
        {
            PostSyncWith<MainServerConfigUpdateInfo>(apiUrl + "/" + ServerMainConfigManagerController.SetServerConfigMethodPath, config, MethodBase.GetCurrentMethod().Name);
        }

        public WsIfConfig GetWsIfConfig()
        {
            return PostSync<WsIfConfig>(apiUrl + "/" + ServerMainConfigManagerController.GetWsIfConfigMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public void SetWsIfConfig(WsIfConfig config)
        {
            PostSyncWith<WsIfConfig>(apiUrl + "/" + ServerMainConfigManagerController.SetWsIfConfigMethodPath, config, MethodBase.GetCurrentMethod().Name);
        }

        public AppServerInfo GetServerInfo()
        {
            return PostSync<AppServerInfo>(apiUrl + "/" + ServerMainConfigManagerController.GetServerInfoMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The raw string is the entire body; it is not trimmed or validated here.
        /// </summary>
        public void SetQTermWebAddress(string qTermWebAddress)
        {
            PostSyncWith<string>(apiUrl + "/" + ServerMainConfigManagerController.SetQTermWebAddressMethodPath, qTermWebAddress, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Posts with no body; the returned array is handed back exactly as PostSync produced it.
        /// </summary>
        public AdminNotificationMessage[] GetAndAckAdminNotificationMessages()
        {
            return PostSync<AdminNotificationMessage[]>(apiUrl + "/" + ServerMainConfigManagerController.GetAndAckAdminNotificationMessagesMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public ProxySettings GetProxySettings()
        {
            return PostSync<ProxySettings>(apiUrl + "/" + ServerMainConfigManagerController.GetProxySettingsMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public void SetProxySettings(ProxySettings settings)
        {
            PostSyncWith<ProxySettings>(apiUrl + "/" + ServerMainConfigManagerController.SetProxySettingsMethodPath, settings, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Unlike SendTestEmail, the single input is posted directly rather than wrapped, while the
        /// reply still arrives as a response object carrying message and RETURN.
        /// </summary>
        public bool SendTestWebRequest(ProxySettings proxySettings, out string message)
        {
            var response = PostSyncWith<ProxySettings, SendTestWebRequest_RESPONSE>(apiUrl + "/" + ServerMainConfigManagerController.SendTestWebRequestMethodPath, proxySettings, MethodBase.GetCurrentMethod().Name);

            message = response.message;

            return response.RETURN;
        }

        /// <summary>
        /// Always throws without contacting the server; BeginGetRealTimePerformanceCounterValues is
        /// the member in this class that reaches the server for counter values.
        /// </summary>
        public RealTimePerformanceCounterDetailedInfo[] GetRealTimePerformanceCounterValues()
        {
            throw new NotSupportedException(@"Obsolete API.");
        }

        /// <summary>
        /// Returns the Guid sent back by the server; nothing in this class waits for or polls the
        /// work that Guid identifies.
        /// </summary>
        public Guid BeginGetRealTimePerformanceCounterValues()
        {
            return PostSync<Guid>(apiUrl + "/" + ServerMainConfigManagerController.BeginGetRealTimePerformanceCounterValuesMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Posts the bool as the body; GetPerformanceMeasurementEnabledState reads the value back
        /// through a separate call.
        /// </summary>
        public void SetPerformanceMeasurementEnabledState(bool state)
        {
            PostSyncWith<bool>(apiUrl + "/" + ServerMainConfigManagerController.SetPerformanceMeasurementEnabledStateMethodPath, state, MethodBase.GetCurrentMethod().Name);
        }

        public bool GetPerformanceMeasurementEnabledState()
        {
            return PostSync<bool>(apiUrl + "/" + ServerMainConfigManagerController.GetPerformanceMeasurementEnabledStateMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Starts the send and returns the server's Guid at once, so a caller learns the outcome
        /// only through whatever later uses that Guid.
        /// </summary>
        public Guid BeginSendTestEMails(SendTestEMailOptions options)
        {
            return PostSyncWith<SendTestEMailOptions, Guid>(apiUrl + "/" + ServerMainConfigManagerController.BeginSendTestEMailsMethodPath, options, MethodBase.GetCurrentMethod().Name);
        }


        /// <summary>
        /// This and the next two template members always throw NotSupportedException; the
        /// editable-template methods below are the ones that post to the server.
        /// </summary>
        public List<NotificationMessageTypes> ListEMailTemplateTypes()
        {
            throw new NotSupportedException("Obsolete API.");
        }

        public EMailTemplateInfo GetEMailTemplate(NotificationMessageTypes messageType)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        public void UpdateEMailTemplates(List<EMailTemplateInfo> emailTemplates)
        {
            throw new NotSupportedException("Obsolete API.");
        }

        public EditableEmailTemplateInfo[] ListEditableEmailTemplates()
        {
            return PostSync<EditableEmailTemplateInfo[]>(apiUrl + "/" + ServerMainConfigManagerController.ListEditableEmailTemplatesMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The message type id is the whole body and selects which template the server returns.
        /// </summary>
        public EditableEmailTemplate GetEditableEmailTemplate(EmailMessageTypeId messageType)
        {
            return PostSyncWith<EmailMessageTypeId, EditableEmailTemplate>(apiUrl + "/" + ServerMainConfigManagerController.GetEditableEmailTemplateMethodPath, messageType, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Sends the full array in one POST; an empty array is posted the same way.
        /// </summary>
        public void UpdateEditableEmailTemplates(EditableEmailTemplate[] emailTemplates)
        {
            PostSyncWith<EditableEmailTemplate[]>(apiUrl + "/" + ServerMainConfigManagerController.UpdateEditableEmailTemplatesMethodPath, emailTemplates, MethodBase.GetCurrentMethod().Name);
        }

        public string GetEMailTemplateStylesheet()
        {
            return PostSync<string>(apiUrl + "/" + ServerMainConfigManagerController.GetEMailTemplateStylesheetMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Uses the PostSync overload with no type argument, so nothing is sent as a body and
        /// nothing is read back.
        /// </summary>
        public void RevertEMailTemplateStylesheetToDefault()
        {
            PostSync(apiUrl + "/" + ServerMainConfigManagerController.RevertEMailTemplateStylesheetToDefaultMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public void UpdateEMailTemplateStylesheet(string cssContent)
        {
            // The CSS text is posted as a plain string body; GetEMailTemplateStylesheet fetches it
            // back.
            PostSyncWith<string>(apiUrl + "/" + ServerMainConfigManagerController.UpdateEMailTemplateStylesheetMethodPath, cssContent, MethodBase.GetCurrentMethod().Name);
        }

        public SecurityConfig GetSecurityConfig()
        {
            return PostSync<SecurityConfig>(apiUrl + "/" + ServerMainConfigManagerController.GetSecurityConfigMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public void SetSecurityConfig(SecurityConfig config)
        {
            PostSyncWith<SecurityConfig>(apiUrl + "/" + ServerMainConfigManagerController.SetSecurityConfigMethodPath, config, MethodBase.GetCurrentMethod().Name);
        }

        public BroadcastSettings GetBroadcastMessagesSettings()
        {
            return PostSync<BroadcastSettings>(apiUrl + "/" + ServerMainConfigManagerController.GetBroadcastMessagesSettingsMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public void SetBroadcastMessagesSettings(BroadcastSettings settings)
        {
            PostSyncWith<BroadcastSettings>(apiUrl + "/" + ServerMainConfigManagerController.SetBroadcastMessagesSettingsMethodPath, settings, MethodBase.GetCurrentMethod().Name);
        }

        public MessageDetails[] ListBroadcastMessagesForManagement()
        {
            return PostSync<MessageDetails[]>(apiUrl + "/" + ServerMainConfigManagerController.ListBroadcastMessagesForManagementMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns a result object instead of a Guid even though the name starts with Begin; its
        /// content is whatever the server sends.
        /// </summary>
        public NewBroadcastMessageResult BeginCreateNewBroadcastMessage(NewMessage newMsg)
        {
            return PostSyncWith<NewMessage, NewBroadcastMessageResult>(apiUrl + "/" + ServerMainConfigManagerController.BeginCreateNewBroadcastMessageMethodPath, newMsg, MethodBase.GetCurrentMethod().Name);
        }

        public void DeleteBroadcastMessage(int messageId)
        {
            PostSyncWith<int>(apiUrl + "/" + ServerMainConfigManagerController.DeleteBroadcastMessageMethodPath, messageId, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Like the stylesheet revert, this posts only the URL and method name, with no body and no
        /// result.
        /// </summary>
        public void DeleteBroadcastMessagesAll()
        {
            PostSync(apiUrl + "/" + ServerMainConfigManagerController.DeleteBroadcastMessagesAllMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Ids are posted as one array and the returned array is passed back unchanged.
        /// </summary>
        public BroadcastMessage[] GetBroadcastMessages(int[] messageIds)
        {
            return PostSyncWith<int[], BroadcastMessage[]>(apiUrl + "/" + ServerMainConfigManagerController.GetBroadcastMessagesMethodPath, messageIds, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Both the request parameter and the reply are dedicated types, posted and returned as
        /// they are.
        /// </summary>
        public MQWebAdminSettingsClientData MQWebGetAdminSettingsClientData(MQWebGetAdminSettingsParam param)
        {
            return PostSyncWith<MQWebGetAdminSettingsParam, MQWebAdminSettingsClientData>(apiUrl + "/" + ServerMainConfigManagerController.MQWebGetAdminSettingsClientDataMethodPath, param, MethodBase.GetCurrentMethod().Name);
        }

        public void MQWebSetAdminSettingsClientData(MQWebSetAdminSettingsParam param)
        {
            PostSyncWith<MQWebSetAdminSettingsParam>(apiUrl + "/" + ServerMainConfigManagerController.MQWebSetAdminSettingsClientDataMethodPath, param, MethodBase.GetCurrentMethod().Name);
        }

        public MQWebAvailableFeatures GetMQWebAvailableFeatures()
        {
            return PostSync<MQWebAvailableFeatures>(apiUrl + "/" + ServerMainConfigManagerController.GetMQWebAvailableFeaturesMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public bool GetCustomCodeExecutionEnabled()
        {
            return PostSync<bool>(apiUrl + "/" + ServerMainConfigManagerController.GetCustomCodeExecutionEnabledMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Two inputs are packed into a request object because every POST here carries a single
        /// body.
        /// </summary>
        public Guid BeginPrepareHunspellDictionary(string hunspellCode, Guid exportedFileId)
        {
            return PostSyncWith<BeginPrepareHunspellDictionary_REQUEST, Guid>(apiUrl + "/" + ServerMainConfigManagerController.BeginPrepareHunspellDictionaryMethodPath, new BeginPrepareHunspellDictionary_REQUEST(hunspellCode, exportedFileId), MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The list is posted whole as the body; the returned Guid is passed straight back.
        /// </summary>
        public Guid BeginCopyUploadedHunspellDictionaryFiles(List<UploadedHunspellDictionaryFileParam> files)
        {
            return PostSyncWith<List<UploadedHunspellDictionaryFileParam>, Guid>(apiUrl + "/" + ServerMainConfigManagerController.BeginCopyUploadedHunspellDictionaryFilesMethodPath, files, MethodBase.GetCurrentMethod().Name);
        }

        public HunspellConfig GetHunspellConfig(GetHunspellConfigParam param)
        {
            return PostSyncWith<GetHunspellConfigParam, HunspellConfig>(apiUrl + "/" + ServerMainConfigManagerController.GetHunspellConfigMethodPath, param, MethodBase.GetCurrentMethod().Name);
        }

        public void SetHunspellConfig(HunspellConfig config)
        {
            PostSyncWith<HunspellConfig>(apiUrl + "/" + ServerMainConfigManagerController.SetHunspellConfigMethodPath, config, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Fully qualified WeightConfig type, used in both this getter and its setter.
        /// </summary>
        public RentaZo.Common.WeightConfig GetWeightConfig()
        {
            return PostSync<RentaZo.Common.WeightConfig>(apiUrl + "/" + ServerMainConfigManagerController.GetWeightConfigMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public void SetWeightConfig(RentaZo.Common.WeightConfig config)
        {
            PostSyncWith<RentaZo.Common.WeightConfig>(apiUrl + "/" + ServerMainConfigManagerController.SetWeightConfigMethodPath, config, MethodBase.GetCurrentMethod().Name);
        }

        public AutoArchiveSettings GetAutoArchiveConfig()
        {
            return PostSync<AutoArchiveSettings>(apiUrl + "/" + ServerMainConfigManagerController.GetAutoArchiveConfigMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public void SetAutoArchiveConfig(AutoArchiveSettings config)
        {
            // Type arguments are inferred from config here; the call is the same as the explicit
            // PostSyncWith<AutoArchiveSettings> form.
            PostSyncWith(apiUrl + "/" + ServerMainConfigManagerController.SetAutoArchiveConfigMethodPath, config, MethodBase.GetCurrentMethod().Name);
        }

        public TelemetryCollectionConfig GetTelemetryCollectionConfig()
        {
            return PostSync<TelemetryCollectionConfig>(apiUrl + "/" + ServerMainConfigManagerController.GetTelemetryCollectionConfigMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public void SetTelemetryCollectionConfig(TelemetryCollectionConfig config)
        {
            PostSyncWith(apiUrl + "/" + ServerMainConfigManagerController.SetTelemetryCollectionConfigMethodPath, config, MethodBase.GetCurrentMethod().Name);
        }

        public Plugin[] GetServerPlugins()
        {
            return PostSync<Plugin[]>(apiUrl + "/" + ServerMainConfigManagerController.GetServerPluginsMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns the Stream produced by PostSyncWith for the posted plugin; this method does not
        /// read, buffer or dispose it.
        /// </summary>
        public Stream GetPluginStream(Plugin plugin)
        {
            return PostSyncWith<Plugin, Stream>(apiUrl + "/" + ServerMainConfigManagerController.GetPluginStreamMethodPath, plugin, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The plugin id string is the body and the Guid from the server is returned unchanged.
        /// </summary>
        public Guid BeginPrepareMTPluginForDownload(string PluginID)
        {
            return PostSyncWith<string, Guid>(apiUrl + "/" + ServerMainConfigManagerController.BeginPrepareMTPluginForDownloadMethodPath, PluginID, MethodBase.GetCurrentMethod().Name);
        }

        public CGConnectionInfo[] ListCGConnections()
        {
            return PostSync<CGConnectionInfo[]>(apiUrl + "/" + ServerMainConfigManagerController.ListCGConnectionsMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public CGConnectionInfo GetCGConnection(Guid connectionId)
        {
            return PostSyncWith<Guid, CGConnectionInfo>(apiUrl + "/" + ServerMainConfigManagerController.GetCGConnectionMethodPath, connectionId, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns the server-assigned Guid for the new connection, which GetCGConnection,
        /// UpdateCGConnection and DeleteCGConnection take back.
        /// </summary>
        public Guid CreateCGConnection(CGConnectionInfo connection)
        {
            return PostSyncWith<CGConnectionInfo, Guid>(apiUrl + "/" + ServerMainConfigManagerController.CreateCGConnectionMethodPath, connection, MethodBase.GetCurrentMethod().Name);
        }

        public void UpdateCGConnection(CGConnectionInfo connection)
        {
            PostSyncWith<CGConnectionInfo>(apiUrl + "/" + ServerMainConfigManagerController.UpdateCGConnectionMethodPath, connection, MethodBase.GetCurrentMethod().Name);
        }

        public void DeleteCGConnection(Guid connectionId)
        {
            PostSyncWith<Guid>(apiUrl + "/" + ServerMainConfigManagerController.DeleteCGConnectionMethodPath, connectionId, MethodBase.GetCurrentMethod().Name);
        }

        public CGClientInfo[] ListCGClients()
        {
            return PostSync<CGClientInfo[]>(apiUrl + "/" + ServerMainConfigManagerController.ListCGClientsMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns an int id, which DeleteCGClient takes, while GetNextCGClientId below yields a
        /// string.
        /// </summary>
        public int CreateCGClient(CGClientInfo client)
        {
            return PostSyncWith<CGClientInfo, int>(apiUrl + "/" + ServerMainConfigManagerController.CreateCGClientMethodPath, client, MethodBase.GetCurrentMethod().Name);
        }

        public void UpdateCGClient(CGClientInfo client)
        {
            PostSyncWith<CGClientInfo>(apiUrl + "/" + ServerMainConfigManagerController.UpdateCGClientMethodPath, client, MethodBase.GetCurrentMethod().Name);
        }

        public void DeleteCGClient(int clientId)
        {
            PostSyncWith<int>(apiUrl + "/" + ServerMainConfigManagerController.DeleteCGClientMethodPath, clientId, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Posts with no body and returns the string reply as is.
        /// </summary>
        public string GetNextCGClientId()
        {
            return PostSync<string>(apiUrl + "/" + ServerMainConfigManagerController.GetNextCGClientIdMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public CGConnectorInfo[] ListCGConnectors()
        {
            return PostSync<CGConnectorInfo[]>(apiUrl + "/" + ServerMainConfigManagerController.ListCGConnectorsMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Same create, update and delete pattern as clients: int id from create, whole object on
        /// update, id alone on delete.
        /// </summary>
        public int CreateCGConnector(CGConnectorInfo connector)
        {
            return PostSyncWith<CGConnectorInfo, int>(apiUrl + "/" + ServerMainConfigManagerController.CreateCGConnectorMethodPath, connector, MethodBase.GetCurrentMethod().Name);
        }

        public void UpdateCGConnector(CGConnectorInfo connector)
        {
            PostSyncWith<CGConnectorInfo>(apiUrl + "/" + ServerMainConfigManagerController.UpdateCGConnectorMethodPath, connector, MethodBase.GetCurrentMethod().Name);
        }

        public void DeleteCGConnector(int connectorId)
        {
            PostSyncWith<int>(apiUrl + "/" + ServerMainConfigManagerController.DeleteCGConnectorMethodPath, connectorId, MethodBase.GetCurrentMethod().Name);
        }

        public bool IsCMSGatewayEnabled()
        {
            return PostSync<bool>(apiUrl + "/" + ServerMainConfigManagerController.IsCMSGatewayEnabledMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public string GetCMSGatewayAddress()
        {
            return PostSync<string>(apiUrl + "/" + ServerMainConfigManagerController.GetCMSGatewayAddressMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The connection Guid is the only body and the bool reply is returned directly.
        /// </summary>
        public bool IsCGConnectionAssignedToMQProject(Guid connectionId)
        {
            return PostSyncWith<Guid, bool>(apiUrl + "/" + ServerMainConfigManagerController.IsCGConnectionAssignedToMQProjectMethodPath, connectionId, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Whatever Guid is passed, under the name projectId, is posted unchanged to the
        /// DoesCGConnectionExist path.
        /// </summary>
        public bool DoesCGConnectionExist(Guid projectId)
        {
            return PostSyncWith<Guid, bool>(apiUrl + "/" + ServerMainConfigManagerController.DoesCGConnectionExistMethodPath, projectId, MethodBase.GetCurrentMethod().Name);
        }

        public CGConnectionInfoWithAutoImportSettings[] ListCGConnectionsWithAutoImportSettings()
        {
            return PostSync<CGConnectionInfoWithAutoImportSettings[]>(apiUrl + "/" + ServerMainConfigManagerController.ListCGConnectionsWithAutoImportSettingsMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        public void SaveAutoImportSettings(Guid connectionId, AutoImportSettings autoImportSettings)
        {
            // Connection id and settings travel together in one request object; the type arguments
            // are inferred and no result is read.
            PostSyncWith(apiUrl + "/" + ServerMainConfigManagerController.SaveAutoImportSettingsMethodPath, new SaveAutoImportSettings_REQUEST(connectionId, autoImportSettings), MethodBase.GetCurrentMethod().Name);
        }

        public ServerStorageSpaceStatistics GetLatestStorageSpaceStatistics()
        {
            return PostSync<ServerStorageSpaceStatistics>(apiUrl + "/" + ServerMainConfigManagerController.GetLatestStorageSpaceStatisticsMethodPath, MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Returns the server's Guid right away; GetLatestStorageSpaceStatistics above returns
        /// statistics directly in one call.
        /// </summary>
        public Guid BeginGetLiveStorageSpaceStatistics()
        {
            return PostSync<Guid>(apiUrl + "/" + ServerMainConfigManagerController.BeginGetLiveStorageSpaceStatisticsMethodPath, MethodBase.GetCurrentMethod().Name);
        }
    }
}
