/*
 * Supplies the shared plumbing for the HTTP compatibility proxies. Derived services call one of
 * four PostSync helpers. Each helper logs the route, builds a message-init action tagging the
 * request with the contract type and calling member name, starts IApiClient.PostAsync and blocks
 * on the task through the injected ICompatibilityServiceAwaiter. Errors are logged and rethrown.
 * Init actions for the HttpClient and request messages are set on the client, then pushed to each
 * base service so that delegated calls are configured the same way.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using RentaZo.Common.WCFCommunication;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient;
using RentaZo.HttpApiClient.Abstractions;
using Microsoft.Extensions.Logging;
using Bridarix.Utils.WCF.Server;
using RentaZo.Security;
using RentaZo.Security.Client.DesktopApi;

namespace RentaZo.Desktop.Client.QuaroRex.Services {
    public abstract class CompatibilityServiceBase : ICompatibilityService {
        private readonly ILogger logger;
        private readonly IApiClient client;
        private readonly ICompatibilityServiceAwaiter awaiter;
        /// <summary>
        /// Null by default, meaning there is nothing to cascade init actions to.
        /// </summary>
        private readonly IReadOnlyList<ICompatibilityService> baseServices;

        public abstract ContractWithAddress ContractWithAddress { get; }

        public abstract Type GetServiceContractType();

        protected CompatibilityServiceBase(ILogger logger, IApiClient client, ICompatibilityServiceAwaiter awaiter, IReadOnlyList<ICompatibilityService> baseServices = null) {
            this.logger = logger;
            this.client = client;
            this.awaiter = awaiter;
            this.baseServices = baseServices;
        }

        /// <summary>
        /// The client is cast to IHttpClientInitActionProvider, so an IApiClient lacking that
        /// interface throws InvalidCastException here. Setting replaces any earlier action before
        /// it is passed on to each base service.
        /// </summary>
        public void SetHttpClientInitAction(Action<HttpClient> initHttpClientAction) {
            ((IHttpClientInitActionProvider)client).HttpClientInitAction = initHttpClientAction;
            // Null baseServices is allowed and just ends the cascade.
            if (baseServices == null) {
                return;
            }

            foreach (var item in baseServices) {
                item.SetHttpClientInitAction(initHttpClientAction);
            }
        }

        /// <summary>
        /// Mirrors SetHttpClientInitAction for per-request initialization, with the same cast
        /// requirement and cascade.
        /// </summary>
        public void SetHttpRequestMessageInitAction(Action<HttpRequestMessage> initHttpRequestMessageAction) {
            ((IHttpRequestMessageInitActionProvider)client).HttpRequestMessageInitAction = initHttpRequestMessageAction;
            if (baseServices == null) {
                return;
            }

            foreach (var item in baseServices) {
                item.SetHttpRequestMessageInitAction(initHttpRequestMessageAction);
            }
        }

        /// <summary>
        /// Builds a new closure per call. GetServiceContractType dispatches to the derived class,
        /// so Login on AuthenticationProviderService tags the message with
        /// typeof(IAuthenticationProvider) and the name "Login".
        /// </summary>
        private Action<HttpRequestMessage> BuildCallerAction(string caller) {
            return message => {
                message.Properties[ClientCustomMessagePropertyNames.CallerServiceType] = GetServiceContractType();
                message.Properties[ClientCustomMessagePropertyNames.CallerServiceActionName] = caller;
            };
        }

        /// <summary>
        /// CallerMemberName fills methodName when it is omitted; the derived classes pass nameof
        /// explicitly, which gives the same string. No request body is sent.
        /// </summary>
        protected TResponse PostSync<TResponse>(string apiUrl, [CallerMemberName] string methodName = null) {
            try {
                logger?.LogInformation($"Proxying '{apiUrl}' for caller operation '{methodName}'.");

                // PostAsync runs inside the lambda, so it starts only when the awaiter invokes the
                // delegate, and the awaiter decides how the calling thread blocks.
                return WaitForTaskAndGetResult(() => {
                    var t = client.PostAsync<TResponse>(apiUrl, null, null, null, BuildCallerAction(methodName));
                    return t;
                });
            }
            catch (Exception ex) {
                logger.LogError(ex, $"Failed to proxy '{apiUrl}'.");

                // Bare throw rethrows whatever the awaiter raised with its stack trace intact,
                // after it has been logged.
                throw;
            }
        }

        /// <summary>
        /// The same as PostSync&lt;TResponse&gt;, but request is serialized as the POST body.
        /// </summary>
        protected TResponse PostSyncWith<TRequest, TResponse>(string apiUrl, TRequest request, [CallerMemberName] string methodName = null) {
            try {
                logger?.LogInformation($"Proxying '{apiUrl}' for caller operation '{methodName}'.");

                return WaitForTaskAndGetResult(() => {
                    var t = client.PostAsync<TResponse>(apiUrl, request, null, null, BuildCallerAction(methodName));
                    return t;
                });
            }
            catch (Exception ex) {
                logger.LogError(ex, $"Failed to proxy '{apiUrl}'.");

                throw;
            }
        }

        /// <summary>
        /// The void overload with a body. TRequest is inferred at call sites such as LogOut and
        /// SetConfig, and no response is deserialized.
        /// </summary>
        protected void PostSyncWith<TRequest>(string apiUrl, TRequest request, [CallerMemberName] string methodName = null) {
            try {
                logger?.LogInformation($"Proxying '{apiUrl}' for caller operation '{methodName}'.");

                WaitForTask(() => {
                    var t = client.PostAsync(apiUrl, request, null, null, BuildCallerAction(methodName));
                    return t;
                });
            }
            catch (Exception ex) {
                logger.LogError(ex, $"Failed to proxy '{apiUrl}'.");

                throw;
            }
        }

        /// <summary>
        /// Neither body nor result; used for fire-and-check calls like ValidateSession.
        /// </summary>
        protected void PostSync(string apiUrl, [CallerMemberName] string methodName = null) {
            try {
                logger?.LogInformation($"Proxying '{apiUrl}' for caller operation '{methodName}'.");

                WaitForTask(() => {
                    var t = client.PostAsync(apiUrl, null, null, null, BuildCallerAction(methodName));
                    return t;
                });
            }
            catch (Exception ex) {
                logger.LogError(ex, $"Failed to proxy '{apiUrl}'.");

                throw;
            }
        }

        /// <summary>
        /// Blocks through the awaiter, so every public proxy method is synchronous for its caller.
        /// </summary>
        private void WaitForTask(Func<Task> asyncOperation) {
            awaiter.WaitEx(asyncOperation);
        }

        /// <summary>
        /// The same as WaitForTask, but it hands back the task's result.
        /// </summary>
        private TResult WaitForTaskAndGetResult<TResult>(Func<Task<TResult>> asyncOperation) {
            return awaiter.ResultEx(asyncOperation);
        }
    }
}
