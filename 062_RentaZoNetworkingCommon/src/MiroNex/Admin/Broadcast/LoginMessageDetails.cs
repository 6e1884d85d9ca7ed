/*
 * Login message text, with a settable property and an empty constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Broadcast
{
	[DataContract]
	public class LoginMessageDetails
	{
		[DataMember]
		public string Text { get; set; }

		public LoginMessageDetails() {}

		public LoginMessageDetails(string text)
		{
			Text = text;
		}
	}
}
