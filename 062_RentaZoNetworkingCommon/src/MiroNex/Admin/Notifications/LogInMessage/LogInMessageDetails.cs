/*
 * Holds the text of a login message; the parameterless constructor leaves Text null, and Text can
 * be reassigned after construction.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Notifications.LogInMessage
{
  [DataContract]
  public class LoginMessageDetails
  {
    [DataMember]
    public string Text { get; set; }

		public LoginMessageDetails()
		{
		}

		public LoginMessageDetails(string text)
		{
			Text = text;
		}
	}
}
