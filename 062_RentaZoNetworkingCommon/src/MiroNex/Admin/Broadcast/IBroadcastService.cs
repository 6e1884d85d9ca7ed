/*
 * WCF contract for the admin broadcast feature, covering the cleanup configuration, the full
 * message list, creating, editing and deleting messages, and the single login message. Every
 * operation returns a Task, so callers await it.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Bridarix.Utils.WCF;

namespace RentaZo.Networking.Common.MiroNex.Admin.Broadcast
{
	[ServiceContract(Namespace = "http://translation-vendor.example/rentazo/v1")]
	public interface IBroadcastService
	{
		[OperationContract]
		Task<BroadcastConfiguration> GetBroadcastConfiguration();

		[OperationContract]
		Task UpdateBroadcastConfiguration(BroadcastConfiguration configuration);

		[OperationContract]
		Task<BroadcastMessageDetails[]> ListBroadcastMessages();

		[OperationContract]
		Task<BroadcastMessageDetails> CreateBroadcastMessage(NewBroadcastMessage message);
		
		/// <summary>
		/// The same type is used as input and result, and only its Text is carried.
		/// </summary>
		[OperationContract]
		Task<LoginMessageDetails> CreateLogInMessage(LoginMessageDetails message);
		
		[OperationContract]
		Task<LoginMessageDetails> GetLogInMessage();

		[OperationContract]
		Task<BroadcastMessageDetails> EditBroadcastMessage(int messageId, EditBroadcastMessageParams message);

		[OperationContract]
		Task DeleteAllBroadcastMessages();

		[OperationContract]
		Task DeleteBroadcastMessage(int messageId);

		/// <summary>
		/// Unlike the other operations, this one returns only id and text and carries an extra
		/// attribute for OfficialQClients.
		/// </summary>
		[OperationContract]
		[AnonymMethod(AuthorizationClientType.OfficialQClients)]
		Task<BroadcastMessage[]> ListActiveBroadcastMessages();
	}
}
