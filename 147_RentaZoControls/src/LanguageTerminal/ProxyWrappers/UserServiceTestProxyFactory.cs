/*
 * Builds each test proxy over the shared FakeDataRepository.TestDataManager, giving each proxy its
 * own call wrapper factory created from FakeDataRepository.TestCallParameters.
 */
using RentaZo.Controls.LanguageTerminal.Simulation;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// Factory for language terminal test proxy objects.
    /// </summary>
    public class UserServiceTestProxyFactory : IUserServiceProxyFactory
    {
        public IUserServiceProxy FactoryMethod()
        {
            return new UserServiceTestProxy(FakeDataRepository.TestDataManager,
                new RentaZo.Common.LanguageTerminal.Simulation.FakeCallWrapperFactory(FakeDataRepository.TestCallParameters));
        }
    }
}
