using System.Linq;

namespace Bridarix.Utils.Security
{
	/// <summary>
	/// Judges whether a password or secret ID is strong enough: a minimum length and a minimum
	/// number of character kinds (lower case, upper case, digits, other characters).
	/// </summary>
	public class PasswordStrengthCheck
	{
		public int MinLength { get; }

		public int MinCharacterKinds { get; }

		public PasswordStrengthCheck(int minLength, int minCharacterKinds)
		{
			MinLength = minLength;
			MinCharacterKinds = minCharacterKinds;
		}

		/// <summary>
		/// The check for the auth ID that a content source connection is secured with.
		/// </summary>
		public static PasswordStrengthCheck CreateForCpAuthId()
		{
			return new PasswordStrengthCheck(8, 2);
		}

		public bool ValidatePassword(string password)
		{
			if (password == null || password.Length < MinLength)
				return false;
			int kinds = 0;
			if (password.Any(char.IsLower)) kinds++;
			if (password.Any(char.IsUpper)) kinds++;
			if (password.Any(char.IsDigit)) kinds++;
			if (password.Any(c => !char.IsLetterOrDigit(c))) kinds++;
			return kinds >= MinCharacterKinds;
		}
	}
}
