// The desktop API's route names for the server main config manager (the server's controller is not in any part):
// the controller path and each method's path, kebab-case of the contract's method names as the client's other services use them.
namespace RentaZo.Server.Api.Desktop.Controllers
{
    public static class ServerMainConfigManagerController
    {
        public const string controllerPath = "server-main-config-manager";
        public const string BeginCopyUploadedHunspellDictionaryFilesMethodPath = "begin-copy-uploaded-hunspell-dictionary-files";
        public const string BeginCreateNewBroadcastMessageMethodPath = "begin-create-new-broadcast-message";
        public const string BeginGetLiveStorageSpaceStatisticsMethodPath = "begin-get-live-storage-space-statistics";
        public const string BeginGetRealTimePerformanceCounterValuesMethodPath = "begin-get-real-time-performance-counter-values";
        public const string BeginPrepareHunspellDictionaryMethodPath = "begin-prepare-hunspell-dictionary";
        public const string BeginPrepareMTPluginForDownloadMethodPath = "begin-prepare-mt-plugin-for-download";
        public const string BeginSendTestEMailsMethodPath = "begin-send-test-e-mails";
        public const string CreateCGClientMethodPath = "create-cg-client";
        public const string CreateCGConnectionMethodPath = "create-cg-connection";
        public const string CreateCGConnectorMethodPath = "create-cg-connector";
        public const string DeleteBroadcastMessageMethodPath = "delete-broadcast-message";
        public const string DeleteBroadcastMessagesAllMethodPath = "delete-broadcast-messages-all";
        public const string DeleteCGClientMethodPath = "delete-cg-client";
        public const string DeleteCGConnectionMethodPath = "delete-cg-connection";
        public const string DeleteCGConnectorMethodPath = "delete-cg-connector";
        public const string DoesCGConnectionExistMethodPath = "does-cg-connection-exist";
        public const string GetAndAckAdminNotificationMessagesMethodPath = "get-and-ack-admin-notification-messages";
        public const string GetAutoArchiveConfigMethodPath = "get-auto-archive-config";
        public const string GetBroadcastMessagesMethodPath = "get-broadcast-messages";
        public const string GetBroadcastMessagesSettingsMethodPath = "get-broadcast-messages-settings";
        public const string GetCGConnectionMethodPath = "get-cg-connection";
        public const string GetCMSGatewayAddressMethodPath = "get-cms-gateway-address";
        public const string GetClientConnectAddressAppliedMethodPath = "get-client-connect-address-applied";
        public const string GetCustomCodeExecutionEnabledMethodPath = "get-custom-code-execution-enabled";
        public const string GetEMailTemplateStylesheetMethodPath = "get-e-mail-template-stylesheet";
        public const string GetEditableEmailTemplateMethodPath = "get-editable-email-template";
        public const string GetHunspellConfigMethodPath = "get-hunspell-config";
        public const string GetLanguagesMethodPath = "get-languages";
        public const string GetLatestStorageSpaceStatisticsMethodPath = "get-latest-storage-space-statistics";
        public const string GetLicenseValidityMethodPath = "get-license-validity";
        public const string GetMQWebAvailableFeaturesMethodPath = "get-mq-web-available-features";
        public const string GetNextCGClientIdMethodPath = "get-next-cg-client-id";
        public const string GetPerformanceMeasurementEnabledStateMethodPath = "get-performance-measurement-enabled-state";
        public const string GetPluginStreamMethodPath = "get-plugin-stream";
        public const string GetProxySettingsMethodPath = "get-proxy-settings";
        public const string GetSecurityConfigMethodPath = "get-security-config";
        public const string GetServerAuthCodeMethodPath = "get-server-auth-code";
        public const string GetServerAuthCodesMethodPath = "get-server-auth-codes";
        public const string GetServerConfigMethodPath = "get-server-config";
        public const string GetServerInfoMethodPath = "get-server-info";
        public const string GetServerPluginsMethodPath = "get-server-plugins";
        public const string GetTelemetryCollectionConfigMethodPath = "get-telemetry-collection-config";
        public const string GetWeightConfigMethodPath = "get-weight-config";
        public const string GetWsIfConfigMethodPath = "get-ws-if-config";
        public const string IsCGConnectionAssignedToMQProjectMethodPath = "is-cg-connection-assigned-to-mq-project";
        public const string IsCMSGatewayEnabledMethodPath = "is-cms-gateway-enabled";
        public const string ListBroadcastMessagesForManagementMethodPath = "list-broadcast-messages-for-management";
        public const string ListCGClientsMethodPath = "list-cg-clients";
        public const string ListCGConnectionsMethodPath = "list-cg-connections";
        public const string ListCGConnectionsWithAutoImportSettingsMethodPath = "list-cg-connections-with-auto-import-settings";
        public const string ListCGConnectorsMethodPath = "list-cg-connectors";
        public const string ListEditableEmailTemplatesMethodPath = "list-editable-email-templates";
        public const string MQWebGetAdminSettingsClientDataMethodPath = "mq-web-get-admin-settings-client-data";
        public const string MQWebSetAdminSettingsClientDataMethodPath = "mq-web-set-admin-settings-client-data";
        public const string RevertEMailTemplateStylesheetToDefaultMethodPath = "revert-e-mail-template-stylesheet-to-default";
        public const string SaveAutoImportSettingsMethodPath = "save-auto-import-settings";
        public const string SendTestEmailMethodPath = "send-test-email";
        public const string SendTestWebRequestMethodPath = "send-test-web-request";
        public const string SetAutoArchiveConfigMethodPath = "set-auto-archive-config";
        public const string SetBroadcastMessagesSettingsMethodPath = "set-broadcast-messages-settings";
        public const string SetHunspellConfigMethodPath = "set-hunspell-config";
        public const string SetPerformanceMeasurementEnabledStateMethodPath = "set-performance-measurement-enabled-state";
        public const string SetProxySettingsMethodPath = "set-proxy-settings";
        public const string SetQTermWebAddressMethodPath = "set-q-term-web-address";
        public const string SetSecurityConfigMethodPath = "set-security-config";
        public const string SetServerConfigMethodPath = "set-server-config";
        public const string SetTelemetryCollectionConfigMethodPath = "set-telemetry-collection-config";
        public const string SetWeightConfigMethodPath = "set-weight-config";
        public const string SetWsIfConfigMethodPath = "set-ws-if-config";
        public const string UpdateCGClientMethodPath = "update-cg-client";
        public const string UpdateCGConnectionMethodPath = "update-cg-connection";
        public const string UpdateCGConnectorMethodPath = "update-cg-connector";
        public const string UpdateEMailTemplateStylesheetMethodPath = "update-e-mail-template-stylesheet";
        public const string UpdateEditableEmailTemplatesMethodPath = "update-editable-email-templates";
    }
}
