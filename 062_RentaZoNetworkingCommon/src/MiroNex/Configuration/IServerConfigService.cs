using Bridarix.Utils.WCF;
using RentaZo.Networking.Common.MiroNex.Common;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
    [ServiceContract(Namespace = "http://bridarix.example/rentazo/v1")]
    public interface IServerConfigService
    {
        /// <summary>
        /// Gets server configuration settings
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<MiroNexNextConfiguration> GetConfiguration();

        /// <summary>
        /// Gets the address of the rentazo server
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<string> GetServerClientConnectAddress();

        /// <summary>
        /// Gets the version if the server
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<RentaZoVersion> GetServerVersion();

        /// <summary>
        /// Get the validity of the server license
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<LicenseValidity> GetServerLicenseValidity();

        /// <summary>
        /// Get the telemetry config from the server
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        TelemetryConfig GetServerTelemetryConfig();

        /// <summary>
        /// Whether the customer portal is enabled on the server or not.
        /// </summary>
        /// <returns>True if the customer portal is enabled on the server, otherwise false.</returns>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<bool> GetCustomerPortalEnabled();

        /// <summary>
        /// Get the strong password requirements from the server
        /// </summary>
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<StrongPasswordRequirementContainer> GetStrongPasswordRequirements();
    }
}
