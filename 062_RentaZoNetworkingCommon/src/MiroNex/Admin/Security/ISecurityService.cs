using System.ServiceModel;
using System.Threading.Tasks;
using Bridarix.Utils.WCF;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Networking.Common.MiroNex.Admin.Security
{
    /// <summary>
    /// Password reset availability and the public key are anonymous so the login page can use them;
    /// everything else requires authentication.
    /// </summary>
    [ServiceContract(Namespace = "http://bridarix.example/rentazo/v1")]
    public interface ISecurityService
    {

        /// <summary>
        /// Returns if users can request new password
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<bool> GetCanUsersRequestNewPassword();

        /// <summary>
        /// Gets logging configuration
        /// </summary>
        [OperationContract]
        Task<SecurityLoggingConfiguration> GetSecurityLoggingConfiguration();

        /// <summary>
        /// Updates logging level
        /// </summary>
        /// <param name="level">Logging level</param>
        [OperationContract]
        Task UpdateLoggingLevel(LoggingLevel level);

        /// <summary>
        /// Updates the account lockout settings
        /// </summary>
        /// <param name="settings">New settings</param>
        [OperationContract]
        Task UpdateAccountLockoutSettings(AccountLockoutSettings settings);

        /// <summary>
        /// Updates the service-wide password reset settings
        /// </summary>
        /// <param name="isEnabled">Indicates whether the password reset feature is enabled on the server.</param>
        [OperationContract]
        Task UpdatePasswordResetSettings(bool isEnabled);

        /// <summary>
        /// Returns the public key of the server
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<ServerPublicKey> GetServerPublicKey();

        /// <summary>
        /// Returns the account type infos
        /// </summary>
        [OperationContract]
        Task<AccountTypeInfo[]> GetAccountTypeInfos();

        /// <summary>
        /// Gets the reporting API access data
        /// </summary>
        [OperationContract]
        Task<ReportingApiAccessDetails> GetReportingApiAccessDetails();
    }
}
