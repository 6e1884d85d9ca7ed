/*
 * Login contract for fetching a login ticket, logging in with user-name info, and logging out by
 * session id.
 */
namespace RentaZo.Security
{
    using System;
    using System.ServiceModel;
    using RentaZo.Security.Client.Login;

    public interface ILoginProvider
    {
        LoginTicket GetLoginTicket();

        UserNameLoginResult Login(UserNameClientLoginInfo clientLoginInfo);
        void LogOut(Guid sessionId);
    }
}
