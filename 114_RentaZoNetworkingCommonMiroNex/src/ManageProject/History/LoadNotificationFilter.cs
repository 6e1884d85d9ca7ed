/*
 * Narrows a notification query by a single free-text term.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.History {

    using System.Runtime.Serialization;

    [DataContract]
    public class LoadNotificationFilter {
        [DataMember]
        public string Term { get; set; }
    }
}
