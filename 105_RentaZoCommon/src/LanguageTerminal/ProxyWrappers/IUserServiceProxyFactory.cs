namespace RentaZo.Common.LanguageTerminal.ProxyWrappers
{
    public interface IUserServiceProxyFactory : ITransactionalProxyFactory
    {
        /// <summary>
        /// Each call returns an IDisposable proxy for the given CasSessionType.
        /// </summary>
        IUserServiceProxy FactoryMethod(CasSessionType sessionType);
    }
}
