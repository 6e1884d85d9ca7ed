/*
 * Mutable SSO login outcome whose public fields callers fill after construction. The constructor
 * only sets UserInfo to null, so the other fields keep their default values until they are
 * assigned.
 */
using System;
using RentaZo.Activator.Common;


namespace RentaZo.Security.Client.Login
{
	/// <summary>
	/// AuthenticationResult wrapper
	/// </summary>
	[Serializable]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "no need")]
	public class SsoLoginResult
	{
        public SsoLoginResult()
        {
            UserInfo = null;
        }

        public AuthenticationResult AuthResult;
		public SecurityUserInfo UserInfo;
		public RentaZoVersion ServerVersion;
		public RentaZoVersion MinClientVersion;
    }
	
}
