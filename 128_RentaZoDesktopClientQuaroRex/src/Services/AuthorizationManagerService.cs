/*
 * Proxies the desktop authorization contract over HTTP. Every permission query packs its arguments
 * into a request DTO and posts it to a route under authorization-manager, blocking until the
 * awaiter in CompatibilityServiceBase yields the server's answer. No base services are passed, so
 * init actions set on this object affect only its own API client. Nothing is cached or computed
 * locally: each call is a round trip.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using MCancellationTokenSource = System.Threading.CancellationTokenSource;
using MCancellationToken = System.Threading.CancellationToken;
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common;
using RentaZo.Security;
using Microsoft.Extensions.Logging;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Common.WCFCommunication.Compatibility;
using System.Net.Http;
using RentaZo.Server.Api.Desktop.Model.Security;

namespace RentaZo.Desktop.Client.QuaroRex.Services {
    public class AuthorizationManagerService : CompatibilityServiceBase, IAuthorizationManager, ICompatibilityService<IAuthorizationManager> {
        const string apiUrl = "authorization-manager";

        public AuthorizationManagerService(ILogger<AuthorizationManagerService> logger, IApiClient client, ICompatibilityServiceAwaiter awaiter)
            : base(logger, client, awaiter) {
        }

        /// <summary>
        /// Always null, because requests are routed by the apiUrl strings below.
        /// </summary>
        public override ContractWithAddress ContractWithAddress => null;

        /// <summary>
        /// Returns this instance as the contract implementation.
        /// </summary>
        public IAuthorizationManager Service => this;

        /// <summary>
        /// Stamped on each request by the base class as the caller service type.
        /// </summary>
        public override Type GetServiceContractType() {
            return typeof(IAuthorizationManager);
        }

        /// <summary>
        /// A POST carries a single body, so multi-argument methods wrap their arguments in a
        /// *_REQUEST DTO. The Enum permission is placed in it as given.
        /// </summary>
        public bool HasGlobalPermission(Guid objectGuid, Enum requestedPermission) {
            return PostSyncWith<HasGlobalPermission_REQUEST, bool>($"{apiUrl}/has-global-permission", new HasGlobalPermission_REQUEST(objectGuid, requestedPermission), nameof(HasGlobalPermission));
        }

        public bool HasGlobalPermissionOrAdmin(Guid objectGuid, Enum requestedPermission) {
            return PostSyncWith<HasGlobalPermissionOrAdmin_REQUEST, bool>($"{apiUrl}/has-global-permission-or-admin", new HasGlobalPermissionOrAdmin_REQUEST(objectGuid, requestedPermission), nameof(HasGlobalPermissionOrAdmin));
        }

        /// <summary>
        /// The roles array goes into the request unchanged; any null or empty handling is left to
        /// the server.
        /// </summary>
        public bool HasGlobalPermissionOrInRole(Guid objectGuid, Enum requestedPermission, Role[] roles) {
            return PostSyncWith<HasGlobalPermissionOrInRole_REQUEST, bool>($"{apiUrl}/has-global-permission-or-in-role", new HasGlobalPermissionOrInRole_REQUEST(objectGuid, requestedPermission, roles), nameof(HasGlobalPermissionOrInRole));
        }

        public bool HasRight(Guid objectGuid, Enum requestedPermission) {
            return PostSyncWith<HasRight_REQUEST, bool>($"{apiUrl}/has-right", new HasRight_REQUEST(objectGuid, requestedPermission), nameof(HasRight));
        }

        /// <summary>
        /// Sends all guids in one request, the batch counterpart of GetPermissionOfObject, and
        /// returns the server's int array as is.
        /// </summary>
        public int[] ListPermissionOfObjects(Guid[] objectGuids, PCREnum pcrEnum) {
            return PostSyncWith<ListPermissionOfObjects_REQUEST, int[]>($"{apiUrl}/list-permission-of-objects", new ListPermissionOfObjects_REQUEST(objectGuids, pcrEnum), nameof(ListPermissionOfObjects));
        }

        public int GetPermissionOfObject(Guid objectGuid, PCREnum pcrEnum) {
            return PostSyncWith<GetPermissionOfObject_REQUEST, int>($"{apiUrl}/get-permission-of-object", new GetPermissionOfObject_REQUEST(objectGuid, pcrEnum), nameof(GetPermissionOfObject));
        }

        /// <summary>
        /// Body-less void post; no reply is read, and only an exception from the base helper
        /// signals failure.
        /// </summary>
        public void ClearPermissionCacheForCurrentUser() {
            PostSync($"{apiUrl}/clear-permission-cache-for-current-user", nameof(ClearPermissionCacheForCurrentUser));
        }

    }
}
