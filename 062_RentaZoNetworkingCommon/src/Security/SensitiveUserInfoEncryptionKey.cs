namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// Key and IV strings used for AES on sensitive user info.
	/// </summary>
	public static class SensitiveUserInfoEncryptionKey
	{
		/// <summary>
		/// AES encryption key (first part).
		/// </summary>
		public const string AES_KEY = "<AES_KEY_PLACEHOLDER>";

		/// <summary>
		/// AES encryption IV (second part).
		/// </summary>
		public const string AES_IV = "<AES_IV_PLACEHOLDER>";
	}
}
