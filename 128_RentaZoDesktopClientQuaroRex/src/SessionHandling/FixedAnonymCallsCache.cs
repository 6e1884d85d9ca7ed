/*
 * Used when a server reports no anonymous endpoints. Exactly two operations of the
 * server-to-server login provider count as anonymous, and every other call needs a session.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling;

/// <summary>Simple fixed list based anonym calls cache.</summary>
/// <seealso cref="RentaZo.Desktop.Client.QuaroRex.SessionHandling.IAnonymCallsCache" />
internal class FixedAnonymCallsCache : IAnonymCallsCache
{
    /// <summary>The anonymous actions fixed list.</summary>
    private static readonly HashSet<string> anonymActions = new(StringComparer.OrdinalIgnoreCase)
    {
        $"{nameof(Security.IServerToServerConnectionLoginProvider)}/{nameof(Security.IServerToServerConnectionLoginProvider.Login)}",
        $"{nameof(Security.IServerToServerConnectionLoginProvider)}/{nameof(Security.IServerToServerConnectionLoginProvider.GetServerLoginInfo)}"
    };

    /// <inheritdoc />
    public bool IsAnonymousAction(AuthRequirementContext context)
    {
        // The key uses the type's short Name without namespace, e.g.
        // "IServerToServerConnectionLoginProvider/Login", matched ignoring case through the set's
        // comparer.
        var action = context.ContractType.Name + "/" + context.ContractOperation;
        return anonymActions.Contains(action);
    }
}
