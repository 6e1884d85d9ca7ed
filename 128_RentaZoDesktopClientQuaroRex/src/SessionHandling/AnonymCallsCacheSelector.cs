using RentaZo.Common.WCFCommunication.Compatibility;

using Microsoft.Extensions.DependencyInjection;

using System;
using System.Net.Http;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling;

/// <summary>Type used to select the right cache to work with based on some rules.</summary>
public class AnonymCallsCacheSelector : IAnonymCallsCacheSelector
{
    /// <summary>The <see cref="IServiceProvider"/> instance to use for resolvin the caches.</summary>
    private readonly IServiceProvider serviceProvider;

    /// <summary>
    /// Used to decide which anonymous-call strategy applies to a server.
    /// </summary>
    private readonly IServerAnonymCapabilityCache serverAnonymCapabilityCache;

    /// <summary>Initializes a new instance of the <see cref="AnonymCallsCacheSelector"/> class.</summary>
    /// <param name="serviceProvider">The service provider used to resolve the caches.</param>
    /// <param name="serverAnonymCapabilityCache">The cache of the servers' anonymous capabilities.</param>
    public AnonymCallsCacheSelector(IServiceProvider serviceProvider, IServerAnonymCapabilityCache serverAnonymCapabilityCache)
    {
        this.serviceProvider = serviceProvider;
        this.serverAnonymCapabilityCache = serverAnonymCapabilityCache;
    }

    /// <inheritdoc />
    public IAnonymCallsCache SelectFor(string serverHost)
    {
        // An empty endpoint list for the host means the server published no anonymous endpoints.
        var anonymEndpoints = serverAnonymCapabilityCache.GetAnonymEndpoints(serverHost);

        // Hosts with no anonymous endpoints fall back to the fixed list. Hosts that have endpoints
        // use attribute-based detection when the server prefers it, and discovery-based otherwise.
        var strategy = anonymEndpoints.Count > 0
            ? serverAnonymCapabilityCache.IsAttributeBasedAnonymDetectionPreferred(
                serverHost)
                    ? AnonymCallsCacheStrategy.AttributeBased
                    : AnonymCallsCacheStrategy.DiscoveryBased
            : AnonymCallsCacheStrategy.Fixed;

        // Every strategy value must have a keyed IAnonymCallsCache registration, or this throws at
        // resolution time.
        return serviceProvider.GetRequiredKeyedService<IAnonymCallsCache>(strategy);
    }
}
