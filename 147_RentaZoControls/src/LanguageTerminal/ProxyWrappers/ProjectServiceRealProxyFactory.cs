/*
 * Supplies the real project service proxy: each FactoryMethod call returns a new client wrapper
 * that the caller must dispose.
 */
namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    public class ProjectServiceRealProxyFactory : IProjectServiceProxyFactory
    {
        public IProjectServiceProxy FactoryMethod()
    	{
            return new ProjectServiceClientWrapper();
        } 
    }
}
