using Bridarix.Utils.WCF;
using System;

namespace RentaZo.Desktop.Client.QuaroRex.SessionHandling;
/// <summary>Context for the anonym call cache queries.</summary>
public sealed class AuthRequirementContext
{
    /// <summary>Gets the type of the caller.</summary>
    /// <value>
    /// The type of the caller.
    /// </value>
    public Type ContractType
    {
        get;
    }

    /// <summary>Gets the name of the caller action.</summary>
    /// <value>
    /// The name of the caller action.
    /// </value>
    public string ContractOperation
    {
        get;
    }

    /// <summary>Gets the type of the client that has generated the call.</summary>
    /// <value>
    /// The type of the client that has generated the call.
    /// </value>
    public AuthorizationClientType AuthorizationClientType
    {
        get;
    }
    /// <summary>Gets the server host address.</summary>
    /// <value>The name of the server.</value>
    public string ServerHost
    {
        get;
    }

    /// <summary>
    /// Gets the controller and action name.
    /// </summary>
    public string ControllerAction { get; }

    /// <summary>Initializes a new instance of the <see cref="AuthRequirementContext"/> class.</summary>
    /// <param name="callerType">Type of the caller.</param>
    /// <param name="authorizationClientType">Type of the authorization client.</param>
    /// <param name="serverHost">The server host.</param>
    /// <param name="callerAction">The caller action.</param>
    /// <param name="controllerAction">The controller and action name.</param>
    /// <exception cref="ArgumentNullException">
    /// callerType
    /// or
    /// callerAction
    /// or
    /// serverHost
    /// or
    /// controllerAction
    /// </exception>
    public AuthRequirementContext(
        Type callerType,
        string callerAction,
        AuthorizationClientType authorizationClientType,
        string serverHost,
        string controllerAction)
    {
        // Every reference argument is required; a null throws before any property is set.
        ContractType = callerType ?? throw new ArgumentNullException(nameof(callerType));
        ContractOperation = callerAction ?? throw new ArgumentNullException(nameof(callerAction));
        AuthorizationClientType = authorizationClientType;
        ServerHost = serverHost ?? throw new ArgumentNullException(nameof(serverHost));
        ControllerAction = controllerAction ?? throw new ArgumentNullException(nameof(controllerAction));
    }
}
