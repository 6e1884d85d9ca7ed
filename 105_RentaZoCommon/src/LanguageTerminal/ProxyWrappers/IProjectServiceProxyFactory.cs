/*
 * Produces an IProjectServiceProxy for the session type the caller passes.
 */
namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    public interface IProjectServiceProxyFactory : ITransactionalProxyFactory
    {
        IProjectServiceProxy FactoryMethod(CasSessionType sessionType);
    }
}
