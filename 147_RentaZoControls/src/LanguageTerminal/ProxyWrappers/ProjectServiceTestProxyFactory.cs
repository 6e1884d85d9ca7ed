using RentaZo.Common.LanguageTerminal.Simulation;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    /// <summary>
    /// test proxy factory to return real proxy instances which communicate with fake servers
    /// </summary>
    public class ProjectServiceTestProxyFactory : IProjectServiceProxyFactory
    {
        /// <summary>
        /// Test factory which returns siulating project service
        /// </summary>
        /// <returns>a test project service</returns>
        public IProjectServiceProxy FactoryMethod()
        {
            // Each call builds a new proxy over the one shared data manager, so all proxies see
            // and save the same data.
            return new ProjectServiceTestProxy(Simulation.FakeDataRepository.TestDataManager, new FakeCallWrapperFactory(Simulation.FakeDataRepository.TestCallParameters));
        }
    }

}
