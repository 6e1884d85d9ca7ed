/*
 * Contracts for getting and replacing an opaque security context object, and for installing and
 * fetching the handler that does so.
 */
using Bridarix.Utils.Application;

namespace RentaZo.Common
{
    public interface ISecurityContextHandler
    {
        object GetCurrentContext();
        object SetCurrentContext(object contextData);
    }

	public interface ISecurityContextHandlerProvider
	{
		ISecurityContextHandler GetSecurityContextHandler();
	}

	public interface ISecurityContextHandlerInit
	{
		void SetSecurityContextHandler(ISecurityContextHandler handler);
	}

}
