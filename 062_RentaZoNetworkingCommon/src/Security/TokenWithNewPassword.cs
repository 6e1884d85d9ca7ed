using System;

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// Contains the token for password reset, and the new password.
	/// </summary>
	[Serializable]
	public class TokenWithNewPassword
	{
		/// <summary>
		/// The token for password reset. Must <i>always</i> be specified, and must be a valid password reset token, or the password reset will fail.
		/// </summary>
		public readonly string Token;

		/// <summary>
		/// The new password to associate with the user, encrypted with the server's secret key. This is what
		/// Server.Login will return after a succesful login, to the extent it's specified.
		/// </summary>
		public readonly byte[] EncryptedNewPassword;

		/// <summary>
		/// Creates a new <see cref="TokenWithNewPassword"/> instance from the specified new password and token.
		/// </summary>
		/// <param name="token">The password reset token.</param>
		/// <param name="encrytedPassword">The new password.</param>
		public TokenWithNewPassword(String token, byte[] encrytedPassword)
		{
			// Stored as given with no null check, although the field comment says a valid token is
			// always required.
			this.Token = token;
			// The array is stored by reference, so a caller that changes it afterwards also
			// changes this instance.
			this.EncryptedNewPassword = encrytedPassword;
		}
	}
}
