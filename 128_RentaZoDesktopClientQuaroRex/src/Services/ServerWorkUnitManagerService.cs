/*
 * Maps the work-unit manager interface onto routes under server-work-unit-manager, sending each
 * argument as the request body and returning the typed result from the base class helpers. The two
 * ListWorkUnits overloads go to separate routes whose suffixes name their parameter types. No
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using RentaZo.Common;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Common.Model;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.BackroundTask;
using RentaZo.Security.Model;

using Bridarix.Utils.WCF.Server;
using RentaZo.CoreStructures;
using RentaZo.Common.Telemetry;
using RentaZo.Security;


#nullable enable

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    /// <summary>
    /// WCF proxy for IServerWorkUnitManager
    /// </summary>
    public class ServerWorkUnitManagerService : CompatibilityServiceBase, IServerWorkUnitManager, ICompatibilityService<IServerWorkUnitManager>
    {
        private const string apiUrl = "server-work-unit-manager";

        // Create one with the awaiter
        public ServerWorkUnitManagerService(ILogger<ServerWorkUnitManagerService> logger, IApiClient client,
            ICompatibilityServiceAwaiter awaiter)
            : base(logger, client, awaiter)
        { }

        public override ContractWithAddress ContractWithAddress => null;

        public IServerWorkUnitManager Service => this;

        public override Type GetServiceContractType()
        {
            return typeof(IServerWorkUnitManager);
        }

        public List<PersistentWorkUnitInfo> ListWorkUnits(IListWorkUnitsFilter filter)
        {
            // The interface-typed filter goes to the route suffixed for this overload; the
            // ListWorkUnitsRequest overload returns a different result type from a different
            // route.
            return PostSyncWith<IListWorkUnitsFilter, List<PersistentWorkUnitInfo>>($"{apiUrl}/list-work-units-_listworkunitssimplefilter", filter);
        }

        public BackgroundTaskInfo[] ListWorkUnits(ListWorkUnitsRequest listRequest)
        {
            return PostSyncWith<ListWorkUnitsRequest, BackgroundTaskInfo[]>($"{apiUrl}/list-work-units-_listworkunitsrequest", listRequest);
        }

        public WorkUnitServiceConfig GetConfiguration()
        {
            return PostSync<WorkUnitServiceConfig>($"{apiUrl}/get-configuration");
        }

        public void SetConfiguration(WorkUnitServiceConfig config)
        {
            // Posts the whole configuration object and gets nothing back, so call GetConfiguration
            // to see what the server now holds.
            PostSyncWith<WorkUnitServiceConfig>($"{apiUrl}/set-configuration", config);
        }

        public void DeleteWorkUnits(List<Guid> ids)
        {
            // All ids go in one list body; an empty or null list is forwarded without any check
            // here.
            PostSyncWith<List<Guid>>($"{apiUrl}/delete-work-units", ids);
        }
    }
}
