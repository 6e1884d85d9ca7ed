namespace RentaZo.Common.LanguageTerminal.ProxyWrappers
{
    public interface IProjectServiceProxyFactory : ITransactionalProxyFactory
    {
        /// <summary>
        /// Each call returns an IDisposable proxy for the given CasSessionType.
        /// </summary>
        IProjectServiceProxy FactoryMethod(CasSessionType sessionType);
    }
}
