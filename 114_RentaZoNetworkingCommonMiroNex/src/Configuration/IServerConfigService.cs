/*
 * Service contract for server information a client reads: configuration, connect address, version,
 * license validity, telemetry settings, the customer portal switch and strong password
 * requirements. Every operation carries AnonymMethod with the Login client type, and none takes an
 * argument.
 */
using Bridarix.Utils.WCF;
using RentaZo.Networking.Common.MiroNex.Common;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Configuration
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface IServerConfigService
    {
        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<MiroNexNextConfiguration> GetConfiguration();

        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<string> GetServerClientConnectAddress();

        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<RentaZoVersion> GetServerVersion();

        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<LicenseValidity> GetServerLicenseValidity();

        /// <summary>
        /// Returns TelemetryConfig directly rather than a Task, so unlike the other operations here
        /// it completes synchronously.
        /// </summary>
        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        TelemetryConfig GetServerTelemetryConfig();

        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<bool> GetCustomerPortalEnabled();

        [OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<StrongPasswordRequirementContainer> GetStrongPasswordRequirements();
    }
}
