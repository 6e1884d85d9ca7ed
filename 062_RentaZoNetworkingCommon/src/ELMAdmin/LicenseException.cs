using System;

namespace RentaZo.Networking.Common.ELMAdmin
{
	/// <summary>
	/// Error related to License handling.
	/// </summary>
	[Serializable]
	public class LicenseException : Exception
	{
		/// <summary>
		/// Error code of the problem.
		/// </summary>
		public readonly string ErrorCode;

		/// <summary>
		/// Constructor with an ErrorDef predefined object.
		/// </summary>
		/// <param name="errorDef">Definition of the error.</param>
		public LicenseException( LicenseErrors.ErrorDef errorDef ) : base( errorDef.ErrorMessage )
		{
			// Kept separately from the message so callers can branch on the code, not on text.
			ErrorCode = errorDef.ErrorCode;
		}
	
		/// <summary>
		/// Restores ErrorCode written by GetObjectData under the same key, which must stay in step.
		/// </summary>
		protected LicenseException( System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) : base (info, context)
		{
			ErrorCode = info.GetString( "ErrorCode" );
		}

		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// Written before the base data, under the key the serialization constructor reads
			// back.
			info.AddValue("ErrorCode", ErrorCode);
			base.GetObjectData(info, context);
		}
	}
}
