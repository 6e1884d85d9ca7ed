/*
 * Collects per-username error messages in five dictionaries, each keyed by user name and created
 * empty. Four of them are marked OptionalField, so binary deserialization of data that lacks them
 * succeeds. Field initializers don't run during that deserialization, so those four fields are
 * left null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.Security;
[Serializable]
public class UsernameWithErrorResult
{
    public readonly IDictionary<string, string> ErrorsByUsername = new Dictionary<string, string>();

    [OptionalField]
    public readonly IDictionary<string, string> PasswordErrorsByUsername = new Dictionary<string, string>();

    [OptionalField]
    public readonly IDictionary<string, string> IcrErrorsByUsername = new Dictionary<string, string>();

    [OptionalField]
    public readonly IDictionary<string, string> UserCannotGainICRMembershipErrorsByUsername = new Dictionary<string, string>();

    [OptionalField]
    public readonly IDictionary<string, string> UserCannotLooseICRMembershipErrorsByUsername = new Dictionary<string, string>();
}
