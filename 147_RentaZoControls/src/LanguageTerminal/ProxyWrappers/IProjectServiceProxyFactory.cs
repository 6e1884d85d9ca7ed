/*
 * Produces an IProjectServiceProxy through FactoryMethod; each result is IDisposable.
 */
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;

namespace RentaZo.Controls.LanguageTerminal.ProxyWrappers
{
    public interface IProjectServiceProxyFactory
    {
        IProjectServiceProxy FactoryMethod();
    }
}
