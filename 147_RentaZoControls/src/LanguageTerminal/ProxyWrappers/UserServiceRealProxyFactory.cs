using RentaZo.Controls.LanguageTerminal.Proxies;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// Factory method for creating a <see cref="UserServiceClientWrapper"/>
    /// </summary>
    public class UserServiceRealProxyFactory : IUserServiceProxyFactory
    {
        /// <summary>
        /// Returns a new, unshared wrapper on every call; the caller owns it and must dispose it.
        /// </summary>
        public IUserServiceProxy FactoryMethod()
        {
            return new UserServiceClientWrapper();
        }
    }
}
