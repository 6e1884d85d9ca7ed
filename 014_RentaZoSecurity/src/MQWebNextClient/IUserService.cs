using System.Security.Claims;

namespace RentaZo.Security.MQWebNextClient
{
    /// <summary>
    /// I store and handle the current user in the dependency-injection
    /// </summary>
    public interface IUserService
    {
        /// <summary>
        /// Sets the current user if not set otherwise does nothing
        /// </summary>
        /// <param name="user"></param>
        void SetCurrentUser(ClaimsPrincipal user);


        /// <summary>
        /// Forces the current user even if its set<br/>
        /// This is used for single-page applications exclusively
        /// </summary>
        /// <param name="user"></param>
        void OverwriteCurrentUser(ClaimsPrincipal user);

        /// <summary>
        /// Returns the principal set by SetCurrentUser or OverwriteCurrentUser.
        /// </summary>
        ClaimsPrincipal GetCurrentUser();

        bool HasUser { get; }
    }
}
