/*
 * One recipient of a notification e-mail. The role is free text, and IsCC is set for a copy
 * recipient.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System.Runtime.Serialization;

    [DataContract]
    public class NotificationRecipientInfo {

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string EMailAddress { get; set; }

        [DataMember]
        public string Role { get; set; }

        [DataMember]
        public bool IsCC { get; set; }
    }
}
