using System;

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// Stores information about whether the specified token is valid and if at all, for which user.
	/// </summary>
	[Serializable]
	public class PasswordResetTokenInformation
	{
		/// <summary>
		/// True if the token is valid, false otherwise.
		/// </summary>
		public readonly bool IsValid;

		/// <summary>
		/// If the token is valid, stores the associated user name, or null if the token is not valid.
		/// </summary>
		public readonly String AssociatedUsername;

		/// <summary>
		/// Creates an instance of the class to communicate result of a token validation.
		/// </summary>
		/// <param name="isValid">True if the token was valid, false otherwise.</param>
		/// <param name="associatedUsername">Stores the associated username if the token was valid, or null otherwise.</param>
		public PasswordResetTokenInformation(bool isValid, string associatedUsername)
		{
			// Nothing here ties the two fields together, so an instance that is not valid can
			// still carry a username if the caller supplies one.
			IsValid = isValid;
			AssociatedUsername = associatedUsername;
		}
	}
}
