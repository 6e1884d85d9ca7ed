/*
 * Client login contract: the provider and server address, plus calls to check whether login is
 * needed, log in, and read login modes.
 */
namespace RentaZo.Security.Client.Login
{
    public interface ILoginClient
    {
        IAuthenticationProvider AuthenticationProvider { get; }
        bool LoginRequired();
        LoginResult Login(ClientLoginParam loginParam, ServerLoginInfo serverLoginInfo = null);
        string ServerUrl { get; }
        LoginMode GetAuthenticationOptions();
    }
}
