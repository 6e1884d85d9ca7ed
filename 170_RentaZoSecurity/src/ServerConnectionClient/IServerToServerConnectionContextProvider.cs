using Bridarix.Utils.WCF.Client;


namespace RentaZo.Security.ServerConnectionClient
{
	/// <summary>
	/// An implementation of this interface allows returning a client-side security context that allows
	/// server-to-server connection when there is no sever project on the slave server yet with which a secure
	/// server project connection could be made with MWCP2.
	/// 
	/// Use it only with the View Online feature on projects that are about to be synchronized. For more details see the comment
	/// on MWCP2ClientConnectionHelper.GetSecureClientConnectionContext
	/// </summary>
	public interface IServerToServerConnectionContextProvider
	{
		/// <summary>
		/// Used only when the slave server has no project yet to authenticate against.
		/// </summary>
		SecureClientConnectionContext CreateContext();
	}
}
