/*
 * Holds the text of a login message as a settable string; the parameterless constructor leaves it
 * null.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.LogInMessage
{
    using System.Runtime.Serialization;

    using JetBrains.Annotations;

    [DataContract]
    public class LoginMessageDetails
    {
        [DataMember]
        public string Text { get; set; }

        public LoginMessageDetails() { }

        public LoginMessageDetails(string text)
        {
            Text = text;
        }
    }
}
