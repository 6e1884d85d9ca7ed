/*
 * Produces an IUserServiceProxy through FactoryMethod; each result is IDisposable.
 */
namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    public interface IUserServiceProxyFactory
    {
        IUserServiceProxy FactoryMethod();
    }
}
