/*
 * Gathers the email side of communication settings: two general switches plus six per-category
 * sub-objects, each stored by reference as passed. Unlike the readonly fields of
 * CommunicationSettings, these fields are public and writable, so any holder can replace a
 * category after construction. The constructor supplies no defaults and does not check for null
 * categories.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication; 
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication
{
    [DataContract]
    public class EmailOptions
    {
        [DataMember]
        public bool SendEmailNotifications;
        [DataMember]
        public bool KeepProjectManagersOnCC;
        [DataMember]
        public ConfirmedEmails ConfirmedEmails;
        [DataMember]
        public DocumentAssignmentEmails DocumentAssignmentEmails;
        [DataMember]
        public FirstAcceptEmails FirstAcceptEmails;
        [DataMember]
        public GroupSourcingEmails GroupSourcingEmails;
        [DataMember]
        public SubvendorGroupEmails SubvendorGroupEmails;
        [DataMember]
        public AutomationEmails AutomationEmails;
        public EmailOptions(bool sendEmailNotifications, bool keepProjectManagersOnCC, ConfirmedEmails confirmedEmails, DocumentAssignmentEmails documentAssignmentEmails, FirstAcceptEmails firstAcceptEmails, GroupSourcingEmails groupSourcingEmails, SubvendorGroupEmails subvendorGroupEmails, AutomationEmails automationEmails)
        {
            SendEmailNotifications = sendEmailNotifications;
            KeepProjectManagersOnCC = keepProjectManagersOnCC;
            ConfirmedEmails = confirmedEmails;
            DocumentAssignmentEmails = documentAssignmentEmails;
            FirstAcceptEmails = firstAcceptEmails;
            GroupSourcingEmails = groupSourcingEmails;
            SubvendorGroupEmails = subvendorGroupEmails;
            AutomationEmails = automationEmails;
        }
    }
}
