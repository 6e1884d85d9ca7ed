/*
 * Declares the WCF management contract that clients call to administer the service. It covers
 * connections keyed by a Guid, web-service interface settings, log history, browsing content
 * through a connector, callback URLs, and retention and purge settings. Each operation lists the
 * typed faults it may return through FaultContract attributes. The file also defines the
 * UpdateMethod enum.
 */
using System;
using System.ServiceModel;
using Faults = RentaZo.CP.Common.ContentInterface.Faults;

namespace RentaZo.CP.Common.MgtInterface
{
    /// <summary>
    /// The Namespace here sets the XML namespace of every message in this contract, so clients
    /// built against the current value stop matching if it changes.
    /// </summary>
    [ServiceContract(Namespace = "http://vendor.example/memoqcpservices/v1")]
    public interface IMgtService
    {
        [OperationContract]
        String GetApiVersion();

        /// <summary>
        /// The returned Guid is the key that DeleteConnection and GetConnection take, and it is
        /// also what ConnectionNotFoundFault refers to.
        /// </summary>
        [FaultContract(typeof(Faults.GenericFault))]
        [OperationContract]
        Guid CreateConnection(ConnectionInfo connectionInfo);

        /// <summary>
        /// Unlike DeleteConnection and GetConnection, this operation takes no separate Guid and
        /// receives only the ConnectionInfo.
        /// </summary>
        [FaultContract(typeof(Faults.GenericFault))]
        [FaultContract(typeof(Faults.ConnectionNotFoundFault))]
        [OperationContract]
        void UpdateConnection(ConnectionInfo connectionInfo);

        [FaultContract(typeof(Faults.GenericFault))]
        [FaultContract(typeof(Faults.ConnectionNotFoundFault))]
        [OperationContract]
        void DeleteConnection(Guid connectionGuid);

        [FaultContract(typeof(Faults.GenericFault))]
        [OperationContract]
        ConnectionInfo[] ListConnections();

        [FaultContract(typeof(Faults.GenericFault))]
        [FaultContract(typeof(Faults.ConnectionNotFoundFault))]
        [OperationContract]
        ConnectionInfo GetConnection(Guid connectionGuid);

        [FaultContract(typeof(Faults.GenericFault))]
        [OperationContract]
        WsIfConfigInfo GetWsIfConfig();

        [FaultContract(typeof(Faults.GenericFault))]
        [OperationContract]
        void SetWsIfConfig(WsIfConfigInfo configInfo);

        [FaultContract(typeof(Faults.GenericFault))]
        [OperationContract]
        CPLogEntry[] GetLogHistory(CPLogEntryFilter filter, bool fillDetails);

        [FaultContract(typeof(Faults.GenericFault))]
        [OperationContract]
        String GetLogEntryDetails(Int32 entryId);

        [FaultContract(typeof(Faults.GenericFault))]
        [FaultContract(typeof(Faults.InvalidAuthIdFault))]
        [OperationContract]
        ContentObjectInfoEx[] GetContentObjectInfoList(ContentObjectInfoRequest request);

        /// <summary>
        /// These browsing operations share the same fullPath, connectorId and connectionParams
        /// signature, and each may return InvalidAuthIdFault.
        /// </summary>
        [FaultContract(typeof(Faults.GenericFault))]
        [FaultContract(typeof(Faults.InvalidAuthIdFault))]
        [OperationContract]
        String[] GetChildContainers(
                String fullPath,
                String connectorId,
                ConnectionParam[] connectionParams);

        [FaultContract(typeof(Faults.GenericFault))]
        [FaultContract(typeof(Faults.InvalidAuthIdFault))]
        [OperationContract]
        String[] GetChildObjects(
                String fullPath,
                String connectorId,
                ConnectionParam[] connectionParams);

        [FaultContract(typeof(Faults.GenericFault))]
        [FaultContract(typeof(Faults.InvalidAuthIdFault))]
        [FaultContract(typeof(Faults.FilterConfigNotFoundFault))]
        [OperationContract]
        String GetFilterConfigType(
                String fullPath,
                String connectorId,
                ConnectionParam[] connectionParams);

        /// <summary>
        /// This operation and the others without FaultContract attributes cannot hand a typed fault
        /// detail to clients, because WCF only lets clients catch declared fault types as typed
        /// faults.
        /// </summary>
        [OperationContract]
        String[] ListActivatedConnectorIds();

        [OperationContract]
        [FaultContract(typeof(Faults.GenericFault))]
        String[] ListCallbackUrls();

        [OperationContract]
        void UpdateCallbackUrl(string oldUrl, string newUrl);

        [OperationContract]
        bool TestCallbackUrl(string callbackUrl);

        [OperationContract]
        void Test();

        /// <summary>
        /// ConfigureServerDeleteAfterDays and GetPreviousDeleteAfterThisManyDaysValue form a setter
        /// and getter pair for the same day count.
        /// </summary>
        [OperationContract]
        void ConfigureServerDeleteAfterDays(int deleteAfterThisManyDays);

        [OperationContract]
        int GetPreviousDeleteAfterThisManyDaysValue();

        [OperationContract]
        bool IsServerConfigured();

        /// <summary>
        /// DisablePurge and IsPurgeDisabled are a matching setter and query for one flag.
        /// </summary>
        [OperationContract]
        void DisablePurge( bool disable);

        [OperationContract]
        bool IsPurgeDisabled();
    }

    /// <summary>
    /// No explicit values are assigned, so Poll is 0 and PushChanges is 1, and reordering the
    /// members changes those numbers.
    /// </summary>
    public enum UpdateMethod
    {
        Poll,
        PushChanges
    }
}
