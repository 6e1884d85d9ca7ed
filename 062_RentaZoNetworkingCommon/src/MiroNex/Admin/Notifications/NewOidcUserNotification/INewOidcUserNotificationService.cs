/*
 * Service contract for notifications about new OIDC users: one call reads the settings, which
 * include the recipients, and two others read or replace the recipient list on its own.
 */
using System.Threading.Tasks;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using System.Collections.Generic;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.NewOidcUserNotification
{
    [ServiceContract(Namespace = "http://bridarix.example/rentazo/v1")]
    public interface INewOidcUserNotificationService
    {
        [OperationContract]
        Task<NotificationSettings> GetNewOidcUserNotificationSettings();

        [OperationContract]
        Task UpdateNewOidcUserNotificationRecipients(List<NotificationRecipient> recipients);

        /// <summary>
        /// Returns the same recipient type that the update accepts.
        /// </summary>
        [OperationContract]
        Task<List<NotificationRecipient>> GetNewOidcUserNotificationRecipients();
    }
}
