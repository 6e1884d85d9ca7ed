/*
 * Builds project service proxies, either real clients or in-memory test proxies, and can switch
 * them between a new proxy per call and one shared cached proxy. ProxyConstructionTransaction
 * switches sharing on for its lifetime, so every proxy requested in between is one instance. Its
 * Dispose switches sharing off again, which disposes the cached proxy and, for the test proxy,
 * commits its data.
 */
using RentaZo.Common.LanguageTerminal.TestData;

namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    public class TransactionalProxy<T> : ITransactionalProxyFactory where T : class, System.IDisposable 
    {
        public bool UseSingleProxyInstance
        {
            get { return this.useSingleProxyInstance; }
            set
            {
                this.useSingleProxyInstance = value;
                // Turning sharing off releases the cached proxy at once, so the next shared
                // request builds a fresh one.
                if (!value && this.proxy != null)
                {
                    this.proxy.Dispose();
                    this.proxy = null;
                }
            }
        }

        protected T proxy;
        private bool useSingleProxyInstance;
    }


    public class ProjectServiceRealProxyFactory : TransactionalProxy<ProjectServiceClientWrapper>, IProjectServiceProxyFactory
    {
        public IProjectServiceProxy FactoryMethod(CasSessionType sessionType)
        {
            // A shared proxy stays owned by the factory. A proxy made per call belongs to the
            // caller, who must dispose it.
            if (this.UseSingleProxyInstance)
            {
                if (this.proxy == null)
                    this.proxy = new ProjectServiceClientWrapper(sessionType);
                return this.proxy;
            }
            return new ProjectServiceClientWrapper(sessionType);
        }
    }

    public class ProjectServiceTestProxyFactory : TransactionalProxy<ProjectServiceTestProxy>, IProjectServiceProxyFactory
    {
        public IProjectServiceProxy FactoryMethod(CasSessionType sessionType)
        {
            if (this.UseSingleProxyInstance)
            {
                if (this.proxy == null)
                    this.proxy = new ProjectServiceTestProxy(TestDataRepository.TestDataManager, new TestCallWrapperFactory(TestDataRepository.TestCallParameters));
                return this.proxy;
            }
            return new ProjectServiceTestProxy(TestDataRepository.TestDataManager, new TestCallWrapperFactory(TestDataRepository.TestCallParameters));
        }
    }

    /// <summary>
    /// Ensures that all proxy construction call happend behind one proxy instance.
    /// </summary>
    public class ProxyConstructionTransaction : System.IDisposable
    {
        public ProxyConstructionTransaction(ITransactionalProxyFactory proxyFactory)
        {
            // A null factory is allowed and makes the transaction do nothing.
            if (proxyFactory != null)
                proxyFactory.UseSingleProxyInstance = true;
            this.proxyFactory = proxyFactory;
        }

        public void Dispose()
        {
            if (this.proxyFactory != null)
                this.proxyFactory.UseSingleProxyInstance = false;
        }

        private ITransactionalProxyFactory proxyFactory;
    }
}
