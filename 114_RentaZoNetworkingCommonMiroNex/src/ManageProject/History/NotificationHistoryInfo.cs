/*
 * Describes one sent or pending notification e-mail for a project. It holds subject, message, type
 * as free text, recipients, and whether an attachment exists.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class NotificationHistoryInfo {

        [DataMember]
        public Guid EMailGuid { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string MessageType { get; set; }

        /// <summary>
        /// Nullable, so an entry can exist without a send date.
        /// </summary>
        [DataMember]
        public Nullable<DateTime> SendDate { get; set; }

        [DataMember]
        public List<NotificationRecipientInfo> Recipients { get; set; }

        /// <summary>
        /// Nullable, so an entry may have no associated server project.
        /// </summary>
        [DataMember]
        public Nullable<Guid> ServerProjectGuid { get; set; }

        [DataMember]
        public bool HasAttachment { get; set; }
    }
}
