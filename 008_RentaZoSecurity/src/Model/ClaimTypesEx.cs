namespace RentaZo.Security.Model
{
	/// <summary>
	/// Claim types are compared as exact strings, so each constant must keep its value once claims
	/// carry it.
	/// </summary>
	public class ClaimTypesEx
	{
        public const string Culture = "http://schemas.bridarix.com/ws/identity/claims/culture";
        
        /// <summary>
		/// The rentaZo session token, a GUID. This is for internal use only
		/// clients should use RequestSecurityTokenResponse.SecurityToken.
		/// </summary>
		public const string RentaZoSession = "http://schemas.bridarix.com/ws/identity/claims/memoqsession";

        /// <summary>
        /// All license claims share the claims/license/ prefix. InCountryReviewer's URI ends in the
        /// plural incountryreviewers.
        /// </summary>
        public static class License
        {
            public const string CustomerPortal = "http://schemas.bridarix.com/ws/identity/claims/license/customerportal";
            public const string Discussion = "http://schemas.bridarix.com/ws/identity/claims/license/discussion";
            public const string QTerm = "http://schemas.bridarix.com/ws/identity/claims/license/qterm";
            public const string WebTrans = "http://schemas.bridarix.com/ws/identity/claims/license/webtrans";
            public const string WebPM = "http://schemas.bridarix.com/ws/identity/claims/license/webpm";
            public const string OnlineTasks = "http://schemas.bridarix.com/ws/identity/claims/license/onlinetasks";
            public const string PackageTasks = "http://schemas.bridarix.com/ws/identity/claims/license/packagetasks";
            public const string BusinessReports = "http://schemas.bridarix.com/ws/identity/claims/license/businessreports";
			public const string InCountryReviewer = "http://schemas.bridarix.com/ws/identity/claims/license/incountryreviewers";
		}
        
		/// <summary>
		/// The rentaZo session claim signals this is a LWPM, which means the LWPM staff and grid forms are not
		/// supported, and the user can start only projects from templates.
		/// </summary>
		public const string LightweightPm = "http://schemas.bridarix.com/ws/identity/claims/lightweightpm";

		/// <summary>
		/// The user is a subvendor manager.
		/// </summary>
		public const string SubvendorManager = "http://schemas.bridarix.com/ws/identity/claims/subvendormanager";

		/// <summary>
		/// The user is a subvendor (freelancer).
		/// </summary>
		public const string SubvendorUser = "http://schemas.bridarix.com/ws/identity/claims/subvendoruser";

		/// <summary>
		/// Signals can delete resources via WebAPI.
		/// </summary>
		public const string CanBatchDeleteResources = "http://schemas.bridarix.com/ws/identity/claims/canbatchdeleteresources";


		/// <summary>
		/// Origin, SSO, User+Pwd, Oidc,...
		/// </summary>
		public const string Origin = "http://schemas.bridarix.com/ws/identity/claims/origin";
		
		/// <summary>
		/// Queried primarily in Qterm API controllers.
		/// </summary>
		public const string UseEdtr = "http://schemas.bridarix.com/ws/identity/claims/useedtr";
		
		/// <summary>
		/// Queried primarily in Qterm API controllers.
		/// </summary>
		public const string UseQterm = "http://schemas.bridarix.com/ws/identity/claims/useqterm";
		
		/// <summary>
		/// Queried primarily in Qterm API controllers.
		/// </summary>
		public const string Unit = "http://schemas.bridarix.com/ws/identity/claims/unit";
		
		/// <summary>
		/// Queried primarily in Qterm API controllers.
		/// </summary>
		public const string Issues = "http://schemas.bridarix.com/ws/identity/claims/issues";
	}
}
