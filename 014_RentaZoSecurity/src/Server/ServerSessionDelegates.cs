/*
 * Delegates that check a session against a guid or handle session expiry.
 */
using System;

namespace RentaZo.Security.Server
{
    public delegate bool ConditionChecker(Session session, Guid guid);

    public delegate void UserSessionExpiredHandler(Session session);
}
