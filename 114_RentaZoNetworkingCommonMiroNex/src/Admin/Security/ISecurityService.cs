/*
 * Service contract for security administration: logging level, account lockout, the password reset
 * switch, account types and reporting API access details. GetCanUsersRequestNewPassword and
 * GetServerPublicKey carry AnonymMethod with the Login client type; the other operations do not.
 */
using Bridarix.Utils.WCF;
using RentaZo.Common.WCFCommunication;
using RentaZo.Networking.Common.MiroNex.Admin.Security.Enum;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface ISecurityService
    {
        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<bool> GetCanUsersRequestNewPassword();

        [OperationContract]
        Task<SecurityLoggingConfiguration> GetSecurityLoggingConfiguration();

        [OperationContract]
        Task UpdateLoggingLevel(LoggingLevel level);

        [OperationContract]
        Task UpdateAccountLockoutSettings(AccountLockoutSettings settings);

        /// <summary>
        /// Sends only the on/off switch; no other password reset values travel with it.
        /// </summary>
        [OperationContract]
        Task UpdatePasswordResetSettings(bool isEnabled);

        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<ServerPublicKey> GetServerPublicKey();

        /// <summary>
        /// The fully qualified name selects the AccountTypeInfo from
        /// RentaZo.Common.WCFCommunication.
        /// </summary>
        [OperationContract]
        Task<RentaZo.Common.WCFCommunication.AccountTypeInfo[]> GetAccountTypeInfos();

        [OperationContract]
        Task<ReportingApiAccessDetails> GetReportingApiAccessDetails();
    }
}
