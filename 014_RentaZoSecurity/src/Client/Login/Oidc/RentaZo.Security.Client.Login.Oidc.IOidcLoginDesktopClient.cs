/*
 * Contract for a desktop OIDC login and for checking whether it is enabled.
 */
namespace RentaZo.Security.Client.Login.Oidc
{
    public interface IOidcLoginDesktopClient
    {
        LoginResult Login();
        bool IsOidcLoginEnabled();
    }
}
