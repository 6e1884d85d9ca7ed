namespace RentaZo.Security.Client.Login.Oidc
{
    /// <summary>
    /// Defines the authentication status of a client
    /// </summary>
    public enum OidcAuthenticationStatus
    {
        /// <summary>
        /// Client is authenticating the user through OIDC
        /// </summary>
        Authenticating,

        /// <summary>
        /// Unexpected error happened during authentication
        /// </summary>
        AuthenticationFailed,

        /// <summary>
        /// Enabled rentaZo user is available for token
        /// </summary>
        EnabledRentaZoUserAvailable,

        /// <summary>
        /// No rentaZo user is available for token
        /// </summary>
        NoRentaZoUserAvailable,

        /// <summary>
        /// A potential rentaZo user is available which should be approved by an Admin
        /// before it become viable
        /// </summary>
        PotentialRentaZoUserAvailable,

        /// <summary>
        /// A disabled rentaZo user is available which an Admin enable to login with
        /// </summary>
        DisabledRentaZoUserAvailable,

        /// <summary>
        /// A pending rentaZo user is available which an Admin should accept to login with
        /// </summary>
        PendingRentaZoUserAvailable,

        /// <summary>
        /// A rejected rentaZo user is available which an Admin should enable otherwise the user cannot login with.
        /// </summary>
        RejectedRentaZoUserAvailable
    }
}
