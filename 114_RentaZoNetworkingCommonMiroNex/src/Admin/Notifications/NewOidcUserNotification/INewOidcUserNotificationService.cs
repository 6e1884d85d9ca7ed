/*
 * Service contract for who is notified about new Oidc users: a settings read, plus an update
 * taking the full recipient list and a read returning it, both as List of NotificationRecipient.
 * The read spells out the generic List type by full name, but both refer to the same type.
 */
using Bridarix.Utils.WCF;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.NewOidcUserNotification
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface INewOidcUserNotificationService
    {
        [OperationContract]
        Task<NotificationSettings> GetNewOidcUserNotificationSettings();

        [OperationContract]
        Task UpdateNewOidcUserNotificationRecipients(List<NotificationRecipient> recipients);

        [OperationContract]
        Task<System.Collections.Generic.List<NotificationRecipient>> GetNewOidcUserNotificationRecipients();
    }
}
