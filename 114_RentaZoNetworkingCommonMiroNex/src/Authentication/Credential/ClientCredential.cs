namespace RentaZo.Networking.Common.MiroNex.Authentication.Credential
{
	/// <summary>
	/// Not marked Serializable, unlike the encrypted form used on the wire.
	/// </summary>
	public class ClientCredential
	{
		public string UserName { get; private set; }
		public string Password { get; private set; }
		/// <summary>
		/// True, if password is already hashed in a one-way process (SHA256).
		/// In case of LT-Only users, password is hashed at sync time by the Client, then next times the Docs GUI pass plain text password for us to hash (hash(hash(pwd)).
		/// In that case Client does not know that password was hashed, thus pass (isPasswordHashed = false) here.
		/// </summary>
		public bool IsPasswordHashed { get; private set; }

		/// <summary>
		/// Stores the password as given. The flag alone says whether it is already hashed.
		/// </summary>
		public ClientCredential(string userName, string password, bool isPasswordHashed)
		{
			UserName = userName;
			Password = password;
			IsPasswordHashed = isPasswordHashed;
		}
	}
}
