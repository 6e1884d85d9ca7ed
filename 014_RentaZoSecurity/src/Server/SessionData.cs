namespace RentaZo.Security.Server;

using System;
using System.Collections.Concurrent;
using RentaZo.Common;
using RentaZo.Licensing.Common;
using RentaZo.Security.Login;
using RentaZo.Activator.Common;
using RentaZo.Common.Resources;
using RentaZo.Common.Framework;


/// <summary>
/// ImpersonationScope provides a native way to start and stop impersonation during the scope's lifetime:
/// The following code snippet illustrates impersonating "impersonatedUser" inside MyMethod.
/// <example>
/// <code>
/// void MyMethod()
/// {
/// 	using(var _ = new ImpersonationScope(impersonatedUser))
/// 	{
/// 		//the following will actually be executed under the credentials of impersonatedUser
/// 	}
/// }
/// </code>
/// </example>
/// </summary>
public class ImpersonationScope : IDisposable
{
	/// <summary>
	/// Nesting is refused because Dispose simply stops impersonation and could not restore an outer
	/// one.
	/// </summary>
	public ImpersonationScope(SessionUser userToImpersonate)
	{
		if (Session.Current.IsImpersonating())
		{
			throw new System.InvalidOperationException("ImpersonationScopes cannot be nested.");	
		}

		Session.Current.Impersonate(userToImpersonate);
	}

	public void Dispose()
	{
		// Ends impersonation on whatever session is current at dispose time, so the scope must be
		// disposed on the same session it started on.
		Session.Current.StopImpersonate();
	}
}

/// <summary>
/// Starting a session is done by calling OpenSession with valid creation parameters.
/// Use the <see cref="CreateSessionParams"/> structure to create these parameters.
/// </summary>
/// <param name="user">The user this session is created for. As a situation can occur that an administrator logs in with the
/// username supplied for a client process, <see cref="User"/> may not equal with the user credentials of the client process.</param>
/// <param name="clientAppName">The client application's name.</param>
/// <param name="clientVersion">The version of the client application.</param>
/// <param name="clientUILangCultureCode">The selected UI language's culture code.</param>
public record CreateSessionParams
{
    /// <summary>
    /// sessionExpirationTimeSpanOverride is optional; null leaves session expiry to the caller's
    /// default.
    /// </summary>
    public CreateSessionParams(
        SessionUser user,
        string clientAppName,
        RentaZoVersion clientVersion,
        string clientUILangCultureCode,
        int maxConcurrentConnectionsPerUser,
        bool isCloudServer,
        TimeSpan? sessionExpirationTimeSpanOverride = default)
    {
        User = user;
        ClientAppName = clientAppName;
        ClientVersion = clientVersion;
        ClientUILangCultureCode = clientUILangCultureCode;
        MaxConcurrentConnectionsPerUser = maxConcurrentConnectionsPerUser;
        IsCloudServer = isCloudServer;
        SessionExpirationTimeSpanOverride = sessionExpirationTimeSpanOverride;
    }

    public SessionUser User { get; }

    public string ClientAppName { get; }

    public RentaZoVersion ClientVersion { get; }

    public string ClientUILangCultureCode { get; }

    public int MaxConcurrentConnectionsPerUser { get; }

    public bool IsCloudServer { get; }

    public TimeSpan? SessionExpirationTimeSpanOverride { get; }
}

internal class NonUserSessionBatchExpirationTimeProvider
{
    private readonly TimeSpan defaultNonUserSessionBatchExpirationTimeSpan = TimeSpan.FromMinutes(2);
    private TimeSpan nonUserSessionBatchExpirationTimeSpan = TimeSpan.Zero;


    public TimeSpan NonUserSessionBatchExpirationTimeSpan
    {
        get
        {
            // Zero marks "not read yet", so the setting is read once and then cached.
            if(nonUserSessionBatchExpirationTimeSpan == TimeSpan.Zero)
            {
                var appSetting = System.Configuration.ConfigurationManager.AppSettings["Session.NonUserBatchSessionExpiration"];
                // The setting is in whole seconds; a non-numeric value throws FormatException on
                // every read, since nothing is cached. A value of 0 is never cached and is read
                // again on each access.
                nonUserSessionBatchExpirationTimeSpan = !string.IsNullOrEmpty(appSetting)
                    ? TimeSpan.FromSeconds(int.Parse(appSetting))
                    : defaultNonUserSessionBatchExpirationTimeSpan;
            }

            return nonUserSessionBatchExpirationTimeSpan;
        }
    }
}
