/*
 * Process-wide holder of the single ISecurityContextHandler. It is installed only through the
 * explicit ISecurityContextHandlerInit method and read only through
 * ISecurityContextHandlerProvider, so callers cast Instance to those interfaces, as
 * SecurityContextScope does.
 */
using Bridarix.Utils.Application;

namespace RentaZo.Common
{
    /// <summary>
    /// For filling UserGuid, UserName, UserCultureName, and UserUICultureName CallContext slots everywhere, we set our
    /// </summary>
    public class SecurityContextService : ISecurityContextHandlerProvider, ISecurityContextHandlerInit
    {
        private static SecurityContextService theInstance = new SecurityContextService();

        public static SecurityContextService Instance { get { return theInstance; } }

        private SecurityContextService()
        { }

        void ISecurityContextHandlerInit.SetSecurityContextHandler(ISecurityContextHandler handler)
        {
			securityContextHandler = handler;
        }

        ISecurityContextHandler ISecurityContextHandlerProvider.GetSecurityContextHandler()
        {
			return securityContextHandler;
        }

        /// <summary>
        /// Null until SetSecurityContextHandler runs; until then SecurityContextScope does nothing.
        /// </summary>
        private ISecurityContextHandler securityContextHandler;
    }
}
