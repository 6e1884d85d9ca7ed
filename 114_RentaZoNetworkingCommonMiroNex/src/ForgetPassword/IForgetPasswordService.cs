/*
 * Password reset contract with three operations, each carrying AnonymMethod for the MiroNexClient
 * client type: requesting a reset, reading token information, and setting a new password with a
 * token.
 */
using Bridarix.Utils.WCF;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.ForgetPassword
{
	[ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
	public interface IForgetPasswordService
	{
		[OperationContract]
		[AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.MiroNexClient)]
		Task ForgetPassword(ForgetPasswordParams param);

		[OperationContract]
		[AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.MiroNexClient)]
		Task<PasswordResetTokenInformation> GetTokenInformation(GetTokenInfoParams token);

		[OperationContract]
		[AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.MiroNexClient)]
		Task SetNewPasswordWithToken(TokenWithNewPassword newPassword);
	}
}
