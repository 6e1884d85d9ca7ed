namespace RentaZo.Desktop.Client.QuaroRex.ServerToServerConnection
{
	/// <summary>
	/// Provides an appropriate <see cref="IServerToServerClientContext"/>.
	/// </summary>
	public interface IServerToServerContextProvider
	{
		/// <summary>
		/// Gets an appropriate <see cref="IServerToServerClientContext"/>.
		/// </summary>
		IServerToServerClientContext GetServerToServerClientContext();
	}
}
