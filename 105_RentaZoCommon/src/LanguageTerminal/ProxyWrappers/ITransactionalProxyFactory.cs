/*
 * Shared base of the project and user proxy factories, adding only a settable
 * UseSingleProxyInstance flag.
 */
namespace RentaZo.Common.LanguageTerminal.ProxyWrappers
{
    public interface ITransactionalProxyFactory
    {
        bool UseSingleProxyInstance { get; set; }
    }
}
