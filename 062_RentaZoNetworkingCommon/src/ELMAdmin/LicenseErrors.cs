/*
 * Catalogue of license error definitions, each pairing a code with a message and grouped by the
 * operations that raise them. A definition is passed to LicenseException, which uses the message
 * as its text and keeps the code in ErrorCode. Every code string equals its field name, so a
 * received code can be matched against the ErrorCode of the field with that name.
 */
namespace RentaZo.Networking.Common.ELMAdmin
{
	/// <summary>
	/// Error codes and messages for the license errors.
	/// </summary>
	public static class LicenseErrors
	{
		/// <summary>
		/// A plain pair of public fields, both set once by the constructor and not checked for
		/// null.
		/// </summary>
		public class ErrorDef
		{
			public string ErrorCode;
			public string ErrorMessage;
			
			public ErrorDef( string errorCode, string errorMessage )
			{
				ErrorCode = errorCode;
				ErrorMessage = errorMessage;
			}
		}
				
		#region Generic
		public static ErrorDef WrongActivationHash = new ErrorDef( 
			"WrongActivationHash", "Wrong activation hash." );
		#endregion
		
		#region AssignLicenseToUser/GetUserLicences
		public static ErrorDef LicenseDoesNotExist = new ErrorDef( 
			"LicenseDoesNotExist", "The license does not exist." );
		public static ErrorDef LicenseIsReturned = new ErrorDef( 
			"LicenseIsReturned", "The license is returned, this operation is invalid for it." );
		#endregion
		
		#region AssignLicenseToUser
		public static ErrorDef ExpiryIsBackInTime = new ErrorDef( 
			"ExpiryIsBackInTime", "Expity can not be set to a value back in time." );
		public static ErrorDef UserDoesNotExist = new ErrorDef( 
			"UserDoesNotExist", "The user does not exist." );
		public static ErrorDef UserOrGroupDoesNotExist = new ErrorDef( 
			"UserOrGroupDoesNotExist", "The user/group does not exist." );
		public static ErrorDef ProductDoesNotExist = new ErrorDef( 
			"ProductDoesNotExist", "The product does not exist." );
		public static ErrorDef ProductNotAvailableForAssignment = new ErrorDef( 
			"ProductNotAvailableForAssignment", "This license type is not available for direct assignment." );
		public static ErrorDef NoLicenseIsAvailable = new ErrorDef( 
			"NoLicenseIsAvailable", "There is no available free license." );
		public static ErrorDef ValidLicenseAlreadyExistsForUser = new ErrorDef( 
			"ValidLicenseAlreadyExistsForUser", "A valid (unexpired and unreturned) license already exists for the user." );
		public static ErrorDef WebTransLicenseCanNotBeRevoked = new ErrorDef( 
			"WebTransLicenseCanNotBeRevoked", "WebTrans licenses can not be revoked." );
		#endregion
		
		#region AssignPermissionToUser/GetUserPermissions
		public static ErrorDef ValidPermissionAlreadyExistsForUser = new ErrorDef( 
			"ValidPermissionAlreadyExistsForUser", "A valid (unexpired) license already exists for the user." );
		public static ErrorDef PermissionDoesNotExist = new ErrorDef( 
			"PermissionDoesNotExist", "The permission does not exist." );
		#endregion
		
		#region AssignLicenseToUser/GetUserLicences/AssignPermissionToUser/GetUserPermissions
		/// <summary>
		/// Shared by all four assignment and listing operations, unlike the groups above.
		/// </summary>
		public static ErrorDef ServerUsingCALLicensing = new ErrorDef( 
			"ServerUsingCALLicensing", "ELM license function requested, but the server is using CAL licensing." );
		#endregion
	}
}
