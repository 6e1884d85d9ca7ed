/*
 * Root of the email notification settings: two general switches plus one object per notification
 * group, each holding its own per-event flags. All members have public setters. The constructor
 * stores the group objects by reference without null checks, so a group that was not supplied
 * reads as null.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class EmailOptions
    {
        /// <summary>
        /// A global switch kept beside the per-group flags; nothing in this class combines it with
        /// them.
        /// </summary>
        [DataMember]
        public bool SendEmailNotifications { get; set; }

        [DataMember]
        public bool KeepProjectManagersOnCC { get; set; }

        [DataMember]
        public ConfirmedEmails ConfirmedEmails { get; set; }

        [DataMember]
        public DocumentAssignmentEmails DocumentAssignmentEmails { get; set; }

        [DataMember]
        public FirstAcceptEmails FirstAcceptEmails { get; set; }

        [DataMember]
        public GroupSourcingEmails GroupSourcingEmails { get; set; }

        [DataMember]
        public SubvendorGroupEmails SubvendorGroupEmails { get; set; }

        [DataMember]
        public AutomationEmails AutomationEmails { get; set; }

        public EmailOptions(bool sendEmailNotifications, bool keepProjectManagersOnCC, ConfirmedEmails confirmedEmails,
            DocumentAssignmentEmails documentAssignmentEmails, FirstAcceptEmails firstAcceptEmails,
            GroupSourcingEmails groupSourcingEmails, SubvendorGroupEmails subvendorGroupEmails,
            AutomationEmails automationEmails)
        {
            SendEmailNotifications = sendEmailNotifications;
            KeepProjectManagersOnCC = keepProjectManagersOnCC;
            this.ConfirmedEmails = confirmedEmails;
            this.DocumentAssignmentEmails = documentAssignmentEmails;
            this.FirstAcceptEmails = firstAcceptEmails;
            this.GroupSourcingEmails = groupSourcingEmails;
            this.SubvendorGroupEmails = subvendorGroupEmails;
            this.AutomationEmails = automationEmails;
        }
    }
}
