/*
 * Service contract to store and fetch the login message; both operations use LoginMessageDetails,
 * creation returns one as well, and the fetch takes no argument.
 */
using Bridarix.Utils.WCF;
using RentaZo.Networking.Common.MiroNex;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.LogInMessage
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface ILogInMessageService
    {
        [OperationContract]
        Task<LoginMessageDetails> CreateLogInMessage(LoginMessageDetails message);

        [OperationContract]
        Task<LoginMessageDetails> GetLogInMessage();
    }
}
