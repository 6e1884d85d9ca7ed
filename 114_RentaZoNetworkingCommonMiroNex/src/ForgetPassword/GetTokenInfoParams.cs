/*
 * Request contract that carries a token string, set only through the constructor.
 */
namespace RentaZo.Networking.Common.MiroNex.ForgetPassword {
	using System.Runtime.Serialization;

	[DataContract]
	public class GetTokenInfoParams {
		[DataMember]
		public string Token { get; private set; }
		public GetTokenInfoParams(string token) {
			Token = token;
		}
	}
}
