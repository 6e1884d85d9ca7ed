using System;
using RentaZo.Networking.Common.MiroNex.Authentication.Enums;

namespace RentaZo.Networking.Common.MiroNex.Authentication.Credential
{
	/// <summary>
	/// Identity and permission data returned after a successful login.
	/// </summary>
	[Serializable]
	public class SecurityUserInfo
	{
		public SessionKey SessionKey { get; private set; }

		public Guid UserSid { get; private set; }

		/// <summary>
		/// This is just an array of role identifiers, i.e. loginmode, offsite, onsite and others.
		/// </summary>
		/// <remarks>
		/// If we introduce permission matrix someday, then this should be the list of identifiers that
		/// are associated to a user.
		/// </remarks>
		public string[] Roles { get; private set; }

		/// <summary>
		/// The name of the user in display format.
		/// </summary>
		public string UserName { get; private set; }

		/// <summary>
		/// Indicates whether user belongs to the main vendor or to some subvendor.
		/// </summary>
		public SubVendorType UserSubVendorType { get; private set; }

		/// <summary>
		/// Indicates whether the user was created from an Active Directory/SAML source in the OP or not.
		/// </summary>
		public OriginType OriginType { get; private set; }

		/// <summary>
		/// These two flags ride along with the login result, so the client can adjust its UI
		/// without another call.
		/// </summary>
		public bool IsLightweightPm { get; private set; }

		public bool CanBatchDeleteResources { get; private set; }

		/// <summary>
		/// The username parameter is stored as UserName. Roles are kept as the array passed in.
		/// </summary>
		public SecurityUserInfo(SessionKey sessionKey, Guid userSid, string username, string[] roles,
			SubVendorType userSubVendorType, OriginType originType, bool isLightweightPm, bool canBatchDeleteResources)
		{
			SessionKey = sessionKey;
			UserSid = userSid;
			Roles = roles;
			UserName = username;
			UserSubVendorType = userSubVendorType;
			OriginType = originType;
			IsLightweightPm = isLightweightPm;
			CanBatchDeleteResources = canBatchDeleteResources;
		}
	}
}
