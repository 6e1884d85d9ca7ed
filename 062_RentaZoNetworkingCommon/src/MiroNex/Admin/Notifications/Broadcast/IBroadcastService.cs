using System.ServiceModel;
using Bridarix.Utils.WCF;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.Broadcast
{
    /// <summary>
    /// Only ListActiveBroadcastMessages is anonymous; the management calls require authentication.
    /// </summary>
    [ServiceContract(Namespace = "http://bridarix.example/rentazo/v1")]
    public interface IBroadcastService
    {
        /// <summary>
        /// Gets the configuration of the broadcast messaging feature
        /// </summary>
        [OperationContract]
        Task<BroadcastConfiguration> GetBroadcastConfiguration();

        /// <summary>
        /// Sets the configuration of the broadcast messaging feature
        /// </summary>
        /// <param name="configuration">New configuration</param>
        [OperationContract]
        Task UpdateBroadcastConfiguration(BroadcastConfiguration configuration);

        /// <summary>
        /// Lists all stored broadcast messages
        /// </summary>
        [OperationContract]
        Task<BroadcastMessageDetails[]> ListBroadcastMessages();

        /// <summary>
        /// Creates a new broadcast message
        /// </summary>
        /// <param name="message">Message</param>
        /// <returns>The details of the created message</returns>
        [OperationContract]
        Task<BroadcastMessageDetails> CreateBroadcastMessage(NewBroadcastMessage message);

        /// <summary>
        /// Edits a broadcast message.
        /// </summary>
        /// <param name="messageId">Id of the broadcast message to be edited.</param>
        /// <param name="message">New data of the message.</param>
        [OperationContract]
        Task<BroadcastMessageDetails> EditBroadcastMessage(int messageId, EditBroadcastMessageParams message);

        /// <summary>
        /// Deletes all broadcast messages
        /// </summary>
        [OperationContract]
        Task DeleteAllBroadcastMessages();

        /// <summary>
        /// Deletes a broadcast message.
        /// </summary>
        /// <param name="messageId">Id of the broadcast message to be deleted.</param>
        [OperationContract]
        Task DeleteBroadcastMessage(int messageId);

        /// <summary>
        /// Lists the currently active broadcast messages
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<BroadcastMessage[]> ListActiveBroadcastMessages();
    }
}
