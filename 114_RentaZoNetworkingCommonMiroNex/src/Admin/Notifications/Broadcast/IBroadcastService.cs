/*
 * Service contract for broadcast messages: reading and writing the broadcast configuration, and
 * listing, creating, editing and deleting messages. Create and edit return the resulting
 * BroadcastMessageDetails, while edit and single delete identify a message by its integer id.
 * ListActiveBroadcastMessages returns BroadcastMessage rather than the details type and is the
 * only operation here marked AnonymMethod with the Login client type.
 */
using Bridarix.Utils.WCF;
using RentaZo.Networking.Common.MiroNex;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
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

        [OperationContract]
        Task<BroadcastMessageDetails> EditBroadcastMessage(int messageId, EditBroadcastMessageParams message);

        [OperationContract]
        Task DeleteAllBroadcastMessages();

        [OperationContract]
        Task DeleteBroadcastMessage(int messageId);

        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<BroadcastMessage[]> ListActiveBroadcastMessages();
    }
}
