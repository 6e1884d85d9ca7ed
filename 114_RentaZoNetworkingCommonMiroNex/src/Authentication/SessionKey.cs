using System;

namespace RentaZo.Networking.Common.MiroNex.Authentication
{
	/// <summary>
	/// Wraps the session Guid. Guid.Empty marks an invalid session.
	/// </summary>
	[Serializable]
	public class SessionKey
	{
		private static readonly Guid invalidSessionKey = Guid.Empty;

		public Guid Guid { get; private set; }

		public SessionKey(Guid guid)
		{
			Guid = guid;
		}

		/// <summary>
		/// Checks whether the sessionKey is valid or not.
		/// </summary>
		public bool IsValid()
		{
			// Any Guid other than Guid.Empty counts as valid. This checks form only, not whether
			// the session exists on the server.
			return !Guid.Equals(invalidSessionKey);
		}
	}
}
