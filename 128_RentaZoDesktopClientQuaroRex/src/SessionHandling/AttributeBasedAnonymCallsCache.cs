using RentaZo.Security.Client.WCF;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling;

/// <summary>Anonym calls cache based on the attributes of the server side methods.</summary>
internal class AttributeBasedAnonymCallsCache : IAnonymCallsCache
{
    /// <summary>The <see cref="IMethodAuthProvider"/> used to retrieve the attributes of methods.</summary>
    private readonly IMethodAuthProvider methodAuthProvider;

    /// <summary>A cache of all the anonymous method names discovered pre server type and client type pair.</summary>
    private readonly ConcurrentDictionary<TypeAndClientPair, HashSet<string>> anonymActionsByTypeAndClient = new();

    /// <summary>Initializes a new instance of the <see cref="AttributeBasedAnonymCallsCache"/> class.</summary>
    /// <param name="methodAuthProvider"><see cref="IMethodAuthProvider"/> instance to use.</param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="methodAuthProvider"/> is <c>null</c>.
    /// </exception>
    public AttributeBasedAnonymCallsCache(IMethodAuthProvider methodAuthProvider) => this.methodAuthProvider = methodAuthProvider ?? throw new ArgumentNullException(nameof(methodAuthProvider));

    /// <inheritdoc />
    public bool IsAnonymousAction(AuthRequirementContext context)
    {
        // The contract type is both part of the cache key and the prefix of the action name, so it
        // cannot be null here.
        if(context.ContractType == null)
        {
            throw new ArgumentNullException(nameof(context.ContractType));
        }

        // Anonymous methods are cached per contract type and client type pair, so the same
        // contract can give different results for different clients.
        var typeAndClient = new TypeAndClientPair(context.ContractType, context.AuthorizationClientType);
        // GetOrAdd can run the factory more than once under concurrent first access, but only one
        // resulting set is kept.
        var anonymActions = anonymActionsByTypeAndClient.GetOrAdd(
            typeAndClient,
            typeAndClient => methodAuthProvider.GetAnonymMethods(typeAndClient.Type, typeAndClient.Client));

        // The lookup key has the form "TypeName/Operation", and the match is case-sensitive
        // because the returned set's comparer is used.
        var action = context.ContractType.Name + "/" + context.ContractOperation;
        return anonymActions.Contains(action);
    }
}
