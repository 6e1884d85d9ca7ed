/*
 * Treats an action as anonymous when its controller/action string appears in the endpoint list the
 * capability cache holds for the request's server host.
 */
using RentaZo.Common.WCFCommunication.Compatibility;

using System;
using System.Linq;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling;

internal class DiscoveryBasedAnonymCallsCache : IAnonymCallsCache
{
    private readonly IServerAnonymCapabilityCache serverAnonymCapabilityCache;

    public DiscoveryBasedAnonymCallsCache(IServerAnonymCapabilityCache serverAnonymCapabilityCache) => this.serverAnonymCapabilityCache = serverAnonymCapabilityCache ?? throw new ArgumentNullException(nameof(serverAnonymCapabilityCache));

    /// <inheritdoc />
    public bool IsAnonymousAction(AuthRequirementContext context)
    {
        var anonymActions = serverAnonymCapabilityCache.GetAnonymEndpoints(context.ServerHost);
        // Case-insensitive, so "Discovery/Index" matches "discovery/index"; the contract type and
        // operation are not consulted.
        return anonymActions.Contains(context.ControllerAction, StringComparer.OrdinalIgnoreCase);
    }
}
