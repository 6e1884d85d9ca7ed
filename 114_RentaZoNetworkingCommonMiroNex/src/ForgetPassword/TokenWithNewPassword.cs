/*
 * Pairs a token with a new password that is already given as encrypted bytes; both are set once in
 * the constructor.
 */
namespace RentaZo.Networking.Common.MiroNex.ForgetPassword {
	using System.Runtime.Serialization;

	[DataContract]
	public class TokenWithNewPassword {
		[DataMember]
		public string Token { get; private set; }
		[DataMember]
		public byte[] EncryptedNewPassword { get; private set; }
		public TokenWithNewPassword(string token, byte[] encrytedPassword) {
			Token = token;
			EncryptedNewPassword = encrytedPassword;
		}
	}
}
