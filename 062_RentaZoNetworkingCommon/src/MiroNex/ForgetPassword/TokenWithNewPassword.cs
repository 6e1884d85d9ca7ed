/*
 * Carries a password-reset token together with the new password, which the caller has already
 * encrypted, as bytes. Both are set once by the constructor and sent as data members.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ForgetPassword
{
	#region "Web service data structures"

	/// <summary>
	/// Parameter for ResetForgottenPassword().
	/// </summary>
	[DataContract]
	public class TokenWithNewPassword
	{
		[DataMember]
		public readonly String Token;
		[DataMember]
		public readonly byte[] EncryptedNewPassword;

		public TokenWithNewPassword(string token, byte[] encrytedPassword)
		{
			Token = token;
			this.EncryptedNewPassword = encrytedPassword;
		}
	}
	#endregion
}
