using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.ForgetPassword
{
	/// <summary>
	/// Endpoint to call when the user has forgotten their rentaZo WebTrans login password
	/// and need to have it emailed or want to set a new one.
	/// 
	/// The library project has to have authorization enabled so tokens can be serviced.
	/// </summary>
	[ ServiceContract( Namespace = "http://bridarix.com/rentazo/v1" ) ]
	public interface IForgetPasswordService
	{
		/// <summary>
		/// The user has forgotten their password and this service will send them an 
		/// e-mail with a link to be able to reset it.
		/// </summary>
		[ OperationContract ]
		[Bridarix.Utils.WCF.AnonymMethod( Bridarix.Utils.WCF.AuthorizationClientType.RentaZoVersion910 )]
		Task ForgetPassword( ForgetPasswordParams param );

		/// <summary>
		/// Retrieve information about a password reset token.
		/// Indicates whether the token is valid, expired -- or unknown in case the server doesn't know about it.
		/// </summary>
		[ OperationContract ]
		[Bridarix.Utils.WCF.AnonymMethod( Bridarix.Utils.WCF.AuthorizationClientType.RentaZoVersion910 )]
		Task< PasswordResetTokenInformation > GetTokenInformation( GetTokenInfoParams token );

		/// <summary>
		/// Set a new password with the token. The user can log in with it after this call.
		/// </summary>
		[ OperationContract ]
		[Bridarix.Utils.WCF.AnonymMethod( Bridarix.Utils.WCF.AuthorizationClientType.RentaZoVersion910 )]
		Task SetNewPasswordWithToken( TokenWithNewPassword newPassword );
	}
}
