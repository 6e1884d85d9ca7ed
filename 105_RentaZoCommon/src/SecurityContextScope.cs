/*
 * Carries the security context from the thread that creates the scope to another thread. The
 * constructor captures the current context, PropagateToCurrentThread installs it and keeps
 * whatever the handler's set call returned, and Dispose sets that kept value back.
 */
using System;

namespace RentaZo.Common
{
    public class SecurityContextScope : IDisposable
    {
        private object securityContextData;
        private object oldSecurityContextData;

        private object getCurrentContext()
        {
			ISecurityContextHandler handler = ((ISecurityContextHandlerProvider)SecurityContextService.Instance).GetSecurityContextHandler();
			// With no handler registered, every get and set does nothing and returns null.
			if (handler == null)
				return null;
			return handler.GetCurrentContext();
        }

        private object setCurrentContext(object context)
        {
			ISecurityContextHandler handler = ((ISecurityContextHandlerProvider)SecurityContextService.Instance).GetSecurityContextHandler();
			if (handler == null)
				return null;
			return handler.SetCurrentContext(context);
        }

        public SecurityContextScope()
        {
            securityContextData = getCurrentContext();
        }

        public void PropagateToCurrentThread()
        {
            oldSecurityContextData = setCurrentContext(securityContextData);
        }

        #region IDisposable Members

        public void Dispose()
        {
            setCurrentContext(oldSecurityContextData);
        }

        #endregion
    }
}
