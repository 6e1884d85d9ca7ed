using System;

namespace RentaZo.Security.Client.Login
{
	public static class ServerLoginInfoExtensions
	{
		/// <summary>
		/// Gets the OIDC login page URL for the given login id hash.
		/// </summary>
		public static string GetOidcLoginPageUrl(this ServerLoginInfo serverLoginInfo, string loginIdHash)
		{
			if (loginIdHash == null) throw new ArgumentNullException(nameof(loginIdHash));
			// Blank or whitespace-only hashes are rejected.
			if (loginIdHash.Trim() == string.Empty) throw new ArgumentOutOfRangeException(nameof(loginIdHash));

			// The hash is appended without URL escaping; a null OidcLoginPageUrl yields a URL that
			// starts with "?".
			return serverLoginInfo.OidcLoginPageUrl + "?login_id_hash=" + loginIdHash;
		}
	}
}
