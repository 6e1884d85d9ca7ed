/*
 * Defines the WCF contract for reading and writing the customer portal configuration, and the
 * states of a quote.
 */
using RentaZo.Common;
using RentaZo.Common.WCFCommunication;
using RentaZo.Networking;
using RentaZo.Networking.Common.CustomerPortal;
using RentaZo.Networking.Common.TranslationMemory;
using System.ServiceModel;

namespace RentaZo.Networking.Common.CustomerPortal
{
    [ServiceContract(Namespace = RentaZoServerCommon.BridarixNamespace)]
    public interface ICustomerPortalConfigManager
    {
        [OperationContract]
        CustomerPortalConfig GetConfig();

        /// <summary>
        /// Sets the web address alone, without sending a whole config through SetConfig.
        /// </summary>
        [OperationContract]
        void SetCPWebAddress(string address);

        [OperationContract]
        void SetConfig(CustomerPortalConfig config);
    }

    /// <summary>
    /// Backed by byte, so values must stay within 0 to 255.
    /// </summary>
    public enum QuoteStatus : byte
    {
        CreatingPreliminary = 0,
        Preliminary = 1,
        ManualInProgress = 2,
        Valid = 3,
        ProjectInProgress = 4,
        ProjectFinished = 5
    }
}
