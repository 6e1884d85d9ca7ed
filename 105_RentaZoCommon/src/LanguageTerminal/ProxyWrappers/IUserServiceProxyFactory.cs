/*
 * Produces an IUserServiceProxy for the session type the caller passes.
 */
namespace RentaZo.Common.LanguageTerminal.ProxyWrappers.Legacy
{
    public interface IUserServiceProxyFactory : ITransactionalProxyFactory
    {
        IUserServiceProxy FactoryMethod(CasSessionType sessionType);
    }
}
