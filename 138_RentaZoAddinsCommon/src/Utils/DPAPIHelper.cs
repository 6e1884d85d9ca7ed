namespace RentaZo.Addins.Common.Utils
{
	/// <summary>
	/// Helper class for working with the DPAPI (Windows).
	/// </summary>
	public static class DPAPIHelper
	{
		/// <summary>
		/// Where to store the generated keys.
		/// </summary>
		public enum Store
		{
			User,
			Machine
		}

		/// <summary>
		/// Decrypts an encrypted string.
		/// </summary>
		/// <param name="data">The data to be decrypted.</param>
		/// <param name="store">Where to store the generated keys.</param>
		/// <returns>The decrypted string.</returns>
		public static string Decrypt(string data, Store store)
		{
			// Unlike Encrypt, a null input is not checked here and goes straight to the underlying
			// helper.
			return Bridarix.Utils.Security.DPAPIHelper.Decrypt(data, getStore(store));
		}

		/// <summary>
		/// Encrypts <paramref name="value"/>.
		/// </summary>
		/// <param name="value">The string to be encrypted.</param>
		/// <param name="store">Where to store the generated keys.</param>
		/// <returns>The encrypted value.</returns>
		public static string Encrypt(string value, Store store)
		{
			// A null value yields null rather than an encrypted form of nothing, so callers must
			// handle a null result.
			if (value == null)
				return null;
			return Bridarix.Utils.Security.DPAPIHelper.Encrypt(value, getStore(store));
		}

		/// <summary>
		/// Gets the external store.
		/// </summary>
		/// <param name="store">The store.</param>
		/// <returns>The Bridarix.Utils.Security.DPAPIHelper.Store</returns>
		private static Bridarix.Utils.Security.DPAPIHelper.Store getStore(Store store)
		{
			// Any value other than Machine, including values outside the enum, maps to the
			// current-user store.
			return store == Store.Machine ? Bridarix.Utils.Security.DPAPIHelper.Store.LOCAL_MACHINE : Bridarix.Utils.Security.DPAPIHelper.Store.CURRENT_USER;
		}
	}
}
