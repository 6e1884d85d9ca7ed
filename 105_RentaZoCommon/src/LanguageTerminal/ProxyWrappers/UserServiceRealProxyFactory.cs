/*
 * Hands out user-service proxies backed by UserServiceClientWrapper. With UseSingleProxyInstance
 * set, the first call builds one shared proxy and later calls reuse it, ignoring their
 * sessionType. Otherwise every call builds a new proxy.
 */
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    public class UserServiceRealProxyFactory : TransactionalProxy<UserServiceClientWrapper>, IUserServiceProxyFactory
    {
        public IUserServiceProxy FactoryMethod(CasSessionType sessionType)
        {
            if (this.UseSingleProxyInstance)
            {
                if (this.proxy == null)
                {
                    this.proxy = new UserServiceClientWrapper(sessionType);
                }
                return this.proxy;
            }
            return new UserServiceClientWrapper(sessionType);
        }
    }
}
