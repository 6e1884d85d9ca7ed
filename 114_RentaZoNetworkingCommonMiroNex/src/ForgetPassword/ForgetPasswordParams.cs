/*
 * Request contract that carries a username, fixed at construction because the setter is private.
 */
namespace RentaZo.Networking.Common.MiroNex.ForgetPassword {
	using System.Runtime.Serialization;

	[DataContract]
	public class ForgetPasswordParams {
		[DataMember]
		public string Username { get; private set; }
		public ForgetPasswordParams(string username) {
			Username = username;
		}
	}
}
