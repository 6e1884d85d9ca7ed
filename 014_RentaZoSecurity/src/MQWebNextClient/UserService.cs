/*
 * Keeps the current web user in a static AsyncLocal, so each async flow sees its own principal. A
 * value set in a flow passes into the calls it starts, but a value set inside such a call does not
 * flow back to the caller.
 */
using System;
using System.Security.Claims;
using System.Threading;

namespace RentaZo.Security.MQWebNextClient
{
    public class UserService : IUserService
    {
        static readonly AsyncLocal<ClaimsPrincipal> WebUser = new AsyncLocal<ClaimsPrincipal>();

        public void OverwriteCurrentUser(ClaimsPrincipal user)
        {
            WebUser.Value = user;
        }

        /// <summary>
        /// First write wins: if this flow already has a user the call does nothing, whereas
        /// OverwriteCurrentUser always replaces it.
        /// </summary>
        public void SetCurrentUser(ClaimsPrincipal user)
        {
            if (WebUser.Value != null)
            {
                return;
            }
            WebUser.Value = user;
        }

        /// <summary>
        /// Throws instead of returning null; check HasUser first when a user may be absent.
        /// </summary>
        public ClaimsPrincipal GetCurrentUser()
        {
            var value = WebUser.Value;
            if (value == null)
            {
                throw new InvalidOperationException($"The current user has not yet been set. Call {nameof(SetCurrentUser)} first.");
            }

            return value;
        }

        public bool HasUser => WebUser.Value != null;
    }
}
