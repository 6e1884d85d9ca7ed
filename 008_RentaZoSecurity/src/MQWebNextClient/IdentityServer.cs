/*
 * Declares the contracts for getting a user service that stores and returns the current
 * ClaimsPrincipal.
 */
using System.Security.Claims;

namespace RentaZo.Security.MQWebNextClient
{
    public interface IUserServiceAccessor
    {
        IUserService GetUserService();
    }

    public interface IUserService
    {
        void OverwriteCurrentUser(ClaimsPrincipal user);
        void SetCurrentUser(ClaimsPrincipal user);
        ClaimsPrincipal GetCurrentUser();
        bool HasUser { get; }
    }
}
