/*
 * Mutable data contract for the message shown at login: body text, show and modal flags, texts for
 * the OK and Cancel buttons, and a redirect URL.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.LogInMessage
{
    [DataContract]
    public class LoginMessageDetails
    {
        [DataMember]
        public string Body;

        [DataMember]
        public bool Show;

        [DataMember]
        public bool ShowModally;

        [DataMember]
        public string BtnOkText;
        
        [DataMember]
        public string BtnCancelText;

        [DataMember]
        public string RedirectUrl;
    }
}
