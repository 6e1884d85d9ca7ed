using System.ServiceModel;

namespace RentaZo.Networking.Common.Chat
{
	/// <summary>
	/// Callback endpoints that are set up while sessions are established are exposed by an implementation of this interface.
	/// </summary>
	[ServiceContract(Namespace = "http://service.example/v1")]
	public interface IChatCallback
	{
		/// <summary>
		/// One-way: the server does not wait for the client to handle it.
		/// </summary>
		[OperationContract(IsOneWay=true)]
		void ShowMessage(ChatMessage msg);

		[OperationContract(IsOneWay = true)]
		void OtherUserStateChanged(ChatUser user);

		/// <summary>
		/// Not one-way: the server waits for the client's reply.
		/// </summary>
		[OperationContract]
		ChatUser GetUserState();
	}
}
