/*
 * Server-side WCF inspector that authenticates each incoming request before the operation runs and
 * decorates the reply afterwards. AfterReceiveRequest turns the SOAP action into an
 * "Interface/Method" name and binds the session named by the session-id header through
 * SessionManager. It rejects calls without a session unless the operation is anonymous, then
 * applies endpoint, version, culture and project-header handling. State reaches BeforeSendReply
 * only through OperationContext outgoing message properties: a stopwatch, a not-authenticated flag
 * and a push-broadcast flag. BeforeSendReply reports telemetry, then adds either a
 * not-authenticated header or the active broadcast message IDs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Text.RegularExpressions;
using System.Threading;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Telemetry;
using RentaZo.Security.WCF;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Security.Server.WCF
{
    public class ServerMessageInspector : IDispatchMessageInspector
    {
        /// <summary>
        /// Outgoing property key set when a request is rejected, read back in BeforeSendReply.
        /// </summary>
        private const string notAuthMessagePropKey = "NotAuth";
        /// <summary>
        /// Outgoing property key that asks BeforeSendReply to attach active broadcast message IDs.
        /// </summary>
        private const string addActiveBroadcastMessagesMessagePropKey = "PushBroadcast";

        /// <summary>
        /// Operation names in "Interface/Method" form that may run without a session header.
        /// </summary>
        private readonly HashSet<string> anonymMethods;
        private readonly RentaZoVersion serverVersion;

        /// <summary>
        /// Methods that don't update the session, e.g. Ping2.
        /// </summary>
        public static readonly HashSet<string> noUpdateSessionMethods = new HashSet<string>()
        {
            "IServerJobManager/Ping2",
            "IServerJobManagerNonDuplex/Ping2",
            "IServerJobManagerDuplex/Ping2"
        };

        /// <summary>
        /// Api calls excluded from telemetry
        /// </summary>
        private const string excluededApisPattern =
            "(IServerCALManager/RenewCALLicense\r\n" +
            "                                                        |ISecurityService/GetUser\r\n" +
            "                                                        |IServerTermbaseManager/Lookup\r\n" +
            "                                                        |IServerTranslationMemoryManager/Lookup\r\n" +
            "                                                        |IServerTermbaseManager/BatchLookup\r\n" +
            "                                                        |IServerProjectService/ListTranslationDocumentAssignments\r\n" +
            "                                                        |IServerJobManager/Ping2\r\n" +
            "                                                        |IServerProjectMTManager/GetEveryMTPluginData\r\n" +
            "                                                        |IServerTranslationMemoryManager/AddEntry\r\n" +
            "                                                        |IServerMainConfigManager/GetServerInfo\r\n" +
            "                                                        |IServerJobManager/GetBytes2\r\n" +
            "                                                        |IWebTransManager/GetHits\r\n" +
            "                                                        |IServerDocumentManager/QuickSynchronize\r\n" +
            "                                                        |IServerTranslationMemoryManager/BatchLookupBest\r\n" +
            "                                                        |IServerJobManager/GetJob\r\n" +
            "                                                        |IServerJobManager/EndJob\r\n" +
            "                                                        |IServerTermbaseManager/BeginBatchLookup\r\n" +
            "                                                        |IServerTermbaseManager/EndBatchLookup\r\n" +
            "                                                        |IFileManagerService/GetNextFileChunk\r\n" +
            "                                                        |IServerTranslationMemoryManager/BatchAddEntry\r\n" +
            "                                                        |IFileManagerService/BeginChunkedFileDownload\r\n" +
            "                                                        |IFileManagerService/EndChunkedFileDownload\r\n" +
            "                                                        |IFileManagerService/DeleteFile\r\n" +
            "                                                        |IWebTransManager/RenewDynamicLicensesForSessions\r\n" +
            "                                                        |IServerProjectService/GetProject\r\n" +
            "                                                        |IResourceService/ExportResource)$";

        /// <summary>
        /// Removing line breaks and spaces turns the pattern into one alternation ending in ")$",
        /// so an action matches when it ends with a listed name. For example,
        /// ".../IServerJobManager/Ping2" is skipped by telemetry.
        /// </summary>
        private static readonly Regex apiTelemetryFilter = new Regex(excluededApisPattern.Replace("\r\n", "").Replace(" ", ""), RegexOptions.Compiled);

        public ServerMessageInspector(HashSet<string> anonymMethods, RentaZoVersion serverVersion)
        {
            this.anonymMethods = anonymMethods;
            this.serverVersion = serverVersion;
        }

        /// <summary>
        /// Resolved from the container on every access; GetService yields null when no logger is
        /// registered, which SendTelemetryData tolerates.
        /// </summary>
        public static RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger TelemetryLogger =>
            MSDependencyContainer.Instance.ServiceProvider.GetService<RentaZo.Common.Telemetry.AppInsights.IRentazoTelemetryLogger>();

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            Session.ResetForCurrentThread();

            var properties = request.Properties;

            // Start a stopwatch so we can measure the method exec. time
            OperationContext.Current.OutgoingMessageProperties.Add("Stopwatch", Stopwatch.StartNew());

            // The cast assumes the transport supplied a remote endpoint property; its address and
            // port feed only the verbose log line.
            var prop = (RemoteEndpointMessageProperty)properties[RemoteEndpointMessageProperty.Name];
            var fromAddress = prop.Address;
            var action = request.Headers.Action;
            // Get rid of http://tempuri.org/IServerDocumentManager/GetCloudUpdateFilename part of the string
            int laststIndx = action.LastIndexOf('/');
            int lstIndx = action.LastIndexOf('/', laststIndx - 1);
            // For ".../IServerDocumentManager/GetCloudUpdateFilename" the last two slashes bracket
            // the interface, giving "IServerDocumentManager/GetCloudUpdateFilename", the form used
            // by anonymMethods and noUpdateSessionMethods.
            string operationName = action.Substring(lstIndx + 1);

            // Get rid of http://localhost:8080/rentaZoServerService/ServerDocumentManager part of the string
            var localaddress = channel.LocalAddress.Uri.AbsoluteUri;
            // The last path segment of the listening URI: ".../ServerDocumentManager" gives
            // "ServerDocumentManager".
            var endPointName = channel.LocalAddress.Uri.AbsoluteUri.Substring(localaddress.LastIndexOf('/') + 1);
            Session session = null;
            int index = request.Headers.FindHeader(SecuritySessionCustomHeader.SessionIdHeaderName, SecuritySessionCustomHeader.HeaderNamespace);
            if (index != -1)
            {
                var sessionGuid = request.Headers.GetHeader<Guid>(index);
                // Operations in noUpdateSessionMethods pass false as the last argument of
                // SetSessionContext; all others pass true.
                var isNoUpdateMethod = noUpdateSessionMethods.Contains(operationName);
                // WARNING: SetSessionContext called in the message inspector! Cannot happen in an operation!
                session = (Session)SessionManager.Instance.SetSessionContext(SessionKey.FromGuid(sessionGuid), false, !isNoUpdateMethod);
            }
            else if (!anonymMethods.Contains(operationName))
            {
                // A request without a session header is refused here unless its operation is
                // anonymous; unlike the later check, this throw sets no NotAuth property.
                throw new NotAuthenticatedSecurityException("Operation can not be called without authentication.");
            }

            // A child-server-connection session may only reach the endpoint whose last URI segment
            // equals the value of
            // RemotingObjectFactory.ChildServerConnectionManagerServerObjectName.
            if (session?.IsChildServerConnectionSession == true && endPointName != "ChildServerConnectionManager")
            {
                throw new NotAuthenticatedSecurityException("Server to server connection is only allowed to use the specific WCF endpoint.");
            }

            // Because of the null-conditional, anonymous calls without a session are never treated
            // as this client.
            var isCrossPlatformClient = session?.ClientAppName == "miroNex";

            if (isCrossPlatformClient)
            {
                var cmpVersion = session.ClientVersion;
                // Only Major and Minor are compared, so a 9.2 server accepts a 9.2 client but
                // rejects 9.3 or 8.2.
                if (cmpVersion.Major != serverVersion.Major || cmpVersion.Minor != serverVersion.Minor)
                {
                    throw new Exception($"rentaZo server and miroNex are not of the same version.");
                }
            }

            if (session != null)
            {
                index = request.Headers.FindHeader(SecuritySessionCustomHeader.UICultureNameHeaderName, SecuritySessionCustomHeader.HeaderNamespace);
                if (index != -1)
                {
                    var uiCultureName = request.Headers.GetHeader<string>(index);
                    // The culture is updated only for a non-empty name that differs from the
                    // current one, so a repeated header causes no update.
                    if (!string.IsNullOrEmpty(uiCultureName) && session.CurrentUICulture.Name != uiCultureName)
                        session.UpdateUICulture(uiCultureName);
                }

                index = request.Headers.FindHeader(SecuritySessionCustomHeader.ServerProjectGuidOnMasterName, SecuritySessionCustomHeader.HeaderNamespace);
                if (index != -1)
                {
                    var serverProjectGuidOnMaser = request.Headers.GetHeader<Guid>(index);
                    // The project GUID header is honored only when a session exists, and the GUID
                    // is assigned to Session.ConnectedServerProjectInfo.
                    Session.ConnectedServerProjectInfo = new ServerProjectSessionInfo(serverProjectGuidOnMaser);
                }
            }

            var userName = SessionManager.Instance.CurrentUserName;
            if (Log.TraceLevel >= Log.LevelVerbose)
            {
                var threadId = Thread.CurrentThread.ManagedThreadId;
                // This produces a line such as "[<address>:<port>] ServerDocumentManager {12}";
                // the tripled braces emit literal braces around the thread ID.
                Log.WriteVerbose(operationName, $@"[{prop.Address}:{prop.Port}] {endPointName} {{{threadId}}}", userName);
            }

            if (session?.IsUserSession == true)
            {
                // Only user sessions whose client app name matches this literal and whose version
                // meets ServerBroadcastWithPing get the broadcast flag.
                if (session.ClientAppName == "rentaZo" && session.ClientVersion.IsVersionMinimum(ServerMinVersions.ServerBroadcastWithPing))
                {
                    OperationContext.Current.OutgoingMessageProperties.Add(addActiveBroadcastMessagesMessagePropKey, true);
                }
            }
            // This catches a session header that resolved to no session, a case the first check
            // lets through.
            if (session == null && !anonymMethods.Contains(operationName))
            {
                // Set before throwing so that BeforeSendReply adds the not-authenticated header to
                // the reply.
                OperationContext.Current.OutgoingMessageProperties.Add(notAuthMessagePropKey, true);
                throw new NotAuthenticatedSecurityException();
            }

            // No correlation state is used, because BeforeSendReply reads everything from
            // OperationContext.
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            // Telemetry runs first, for every reply, whatever the branches below do.
            SendTelemetryData(OperationContext.Current.IncomingMessageHeaders.Action);

            // The not-authenticated header takes precedence: when both flags are set, no broadcast
            // IDs are added.
            if (OperationContext.Current.OutgoingMessageProperties.ContainsKey(notAuthMessagePropKey))
            {
                reply.Headers.Add(MessageHeader.CreateHeader(
                    SecuritySessionCustomHeader.NotAuthHeaderName,
                    SecuritySessionCustomHeader.HeaderNamespace,
                    SecuritySessionCustomHeader.NotAuthHeaderName));
            }
            else if (OperationContext.Current.OutgoingMessageProperties.ContainsKey(addActiveBroadcastMessagesMessagePropKey))
            {
                // The flag is removed before the lookup, so it is cleared even if the lookup
                // throws.
                OperationContext.Current.OutgoingMessageProperties.Remove(addActiveBroadcastMessagesMessagePropKey);
                var broadcastMessagesManager = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IBroadcastMessagesServerHelper>();
                var activeMessageIds = broadcastMessagesManager.ListActivePushMessageIds();
                // A null or empty list adds no header; IDs 3 and 7 would be sent as "3;7".
                if (activeMessageIds != null && activeMessageIds.Length > 0)
                {
                    var value = string.Join(";", activeMessageIds);
                    reply.Headers.Add(MessageHeader.CreateHeader(
                        SecuritySessionCustomHeader.ActiveBroadcastMessagesHeaderName,
                        SecuritySessionCustomHeader.HeaderNamespace,
                        value));
                }
            }
            
        }

        /// <summary>
        /// Builds one ApiCallEvent per reply from the action, the stopwatch and any stored
        /// "Exception" property. Every failure is logged as a warning and never reaches the reply.
        /// </summary>
        private void SendTelemetryData(string action)
        {
            try
            {
                if (apiTelemetryFilter.IsMatch(action))
                {
                    return;
                }
                // ".../IServerDocumentManager/GetCloudUpdateFilename" splits into Endpoint
                // "IServerDocumentManager" and Action "GetCloudUpdateFilename"; fewer than two
                // parts means no event is sent.
                var split = action.Split('/');
                if (split.Length < 2)
                    return;

                var apiEvent = new ApiCallEvent();
                apiEvent.API = ApiCallEvent.ApiNames.LegacyDesktop;
                apiEvent.Endpoint = split[split.Length - 2];
                apiEvent.Action = split[split.Length - 1];

                Stopwatch timer;
                if (OperationContext.Current.OutgoingMessageProperties.TryGetValue("Stopwatch", out var obj))
                {
                    timer = (Stopwatch)obj;
                    timer.Stop();
                    // Elapsed milliseconds are truncated to int, so 12.9 ms becomes 12.
                    apiEvent.Elapsed = (int)timer.Elapsed.TotalMilliseconds;
                    OperationContext.Current.OutgoingMessageProperties.Remove("Stopwatch");
                }
                // An exception object stored by other code under "Exception" is attached to the
                // event and then removed.
                if (OperationContext.Current.OutgoingMessageProperties.TryGetValue("Exception", out obj))
                {
                    var exc = (Exception)obj;
                    apiEvent.Exception = exc;
                    OperationContext.Current.OutgoingMessageProperties.Remove("Exception");
                }

                // With no logger registered, the event is dropped without a warning.
                TelemetryLogger?.TrackEvent(apiEvent);
            }
            catch (Exception exc)
            {
                Log.WriteWarning("Failed to collect " + ApiCallEvent.ApiNames.LegacyDesktop + " telemetry data", exc);
            }
        }
    }
}
