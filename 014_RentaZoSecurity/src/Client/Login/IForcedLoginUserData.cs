namespace RentaZo.Security.Client.Login
{
    /// <summary>
    /// Contains the data of the user that should log in forcefully
    /// </summary>
    public interface IForcedLoginUserData
    {
        /// <summary>
        /// Username of the user that should login
        /// </summary>
        string Username { get; }

        /// <summary>
        /// Display name of the user
        /// </summary>
        string DisplayedName { get; }

        /// <summary>
        /// Describes the origin of the user. For example: AD, SAM, LT, Oidc
        /// </summary>
        string OriginDescription { get; }

        /// <summary>
        /// User's origin
        /// </summary>
        OriginType? UserOriginType { get; }

        /// <summary>
        /// Defines whether the login app found all the requested information of the
        /// user that should be logged in
        /// </summary>
        bool HasAllInformation { get; }
    }
}
