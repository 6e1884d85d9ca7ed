/*
 * Builds UserServiceTestProxy instances over TestDataRepository's shared test data manager, each
 * with a new TestCallWrapperFactory made from TestDataRepository.TestCallParameters. With
 * UseSingleProxyInstance set, the first proxy is cached and reused. The sessionType argument is
 * never used here.
 */
using RentaZo.Controls.LanguageTerminal.Proxies.UserServiceV3;
using RentaZo.Common.LanguageTerminal.TestData;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    public class UserServiceTestProxyFactory : TransactionalProxy<UserServiceTestProxy>, IUserServiceProxyFactory
    {
        public IUserServiceProxy FactoryMethod(CasSessionType sessionType)
        {
            if (this.UseSingleProxyInstance)
            {
                if (proxy == null)
                {
                    proxy = new UserServiceTestProxy(TestDataRepository.TestDataManager, new TestCallWrapperFactory(TestDataRepository.TestCallParameters));
                }
                return proxy;
            }
            else
            {
                return new UserServiceTestProxy(TestDataRepository.TestDataManager, new TestCallWrapperFactory(TestDataRepository.TestCallParameters));
            }
        }
    }
}
