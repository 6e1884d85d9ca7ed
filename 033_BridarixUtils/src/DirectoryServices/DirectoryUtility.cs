using System;

namespace Bridarix.Utils.DirectoryServices
{
	/// <summary>
	/// Helpers for Windows account names ("DOMAIN\user" or "user").
	/// </summary>
	public static class DirectoryUtility
	{
		/// <summary>
		/// True when the account belongs to this computer (its authority is the machine name, or it has none),
		/// false for a domain account.
		/// </summary>
		public static bool IsUserLocal(string userName)
		{
			int i = userName.IndexOf('\\');
			return i < 0 || string.Equals(userName.Substring(0, i), Environment.MachineName, StringComparison.OrdinalIgnoreCase);
		}
	}
}
