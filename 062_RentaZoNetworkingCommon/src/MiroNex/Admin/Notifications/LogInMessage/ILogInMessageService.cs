/*
 * Service contract for the login message: one call stores a LoginMessageDetails and returns one,
 * and the other reads the current message.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Bridarix.Utils.WCF;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.LogInMessage
{
    [ServiceContract(Namespace = "http://bridarix.example/rentazo/v1")]
    public interface ILogInMessageService
    {
        [OperationContract]
        Task<LoginMessageDetails> CreateLogInMessage(LoginMessageDetails message);

        [OperationContract]
        Task<LoginMessageDetails> GetLogInMessage();
    }
}
