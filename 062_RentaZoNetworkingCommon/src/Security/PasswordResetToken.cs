using System;

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// A token used for password reset. The server generates and sends it to the client via email, and the client can use the token as
	/// an authentication method when resetting its password.
	/// </summary>
	[Serializable]
	public class PasswordResetToken
	{
		/// <summary>
		/// Not readonly because Invalidate clears it, and there is no setter, so nothing outside
		/// this class can change it.
		/// </summary>
		private string value;
		/// <summary>
		/// The value of the token - the server will check this token on incoming password reset requests.
		/// </summary>
		public String Value
		{ get { return value; } 
		}

		/// <summary>
		/// Stored as given with no time zone conversion, so the creator and the checker must agree
		/// on whether the value is UTC or local.
		/// </summary>
		private DateTime expirationDate;
		/// <summary>
		/// The expiration date of the token. This can be used both by the client and the server, the server will not accept password reset tokens past the expiration
		/// date.
		/// </summary>
		public DateTime ExpirationDate
		{ get { return expirationDate; } }

		/// <summary>
		/// Creates a new <see cref="PasswordResetToken"/> instance from its internal data.
		/// </summary>
		/// <param name="value">The token's password</param>
		/// <param name="expirationDate">The token's expiration date</param>
		public PasswordResetToken(String value, DateTime expirationDate)
		{
			this.value = value;
			this.expirationDate = expirationDate;
		}

		/// <summary>
		/// Invalidates the current password reset token, causing it to not behave as a valid token.
		/// </summary>
		public void Invalidate()
		{
			// Only the value is cleared and the expiration date is kept, so a time check alone
			// would still pass and the value must be checked for null.
			this.value = null;
		}
	}
}
