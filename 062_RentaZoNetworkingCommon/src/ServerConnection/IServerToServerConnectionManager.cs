/*
 * WCF contract that one server calls on another to list child-server projects, move handoff
 * packages and deliveries as byte chunks, follow jobs, and run translation memory and termbase
 * lookups. Operations that start work return a Guid, and the job operations take Guids to poll,
 * finish or cancel that work. Batch lookups follow a session pattern: a Begin call returns a
 * session Guid, the batch calls and the End call take that Guid, and termbase sessions can also be
 * touched.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerToServerConnection;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server;
using static RentaZo.TranslationEnvironment.MT.MTSettingsData;
using RentaZo.TranslationMemory.Common;
using Task=System.Threading.Tasks.Task;
using LookupServerInfo = RentaZo.TranslationMemory.Common.LookupServerInfo;
using LookupParams = RentaZo.Termbase.Common.Server.LookupParams;

namespace RentaZo.Networking.Common.ServerConnection
{
  /// <summary>
  /// The ServiceKnownType attribute makes WCF call GetKnownTypes on KnownTypeProvider for extra
  /// serializable types; EndJob and EndJobs return object, so the serializer needs these concrete
  /// types to read their results.
  /// </summary>
  [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
  [ServiceKnownType("GetKnownTypes", typeof(KnownTypeProvider<IServerToServerConnectionManager>))]
  public interface IServerToServerConnectionManager : IServerToServerConnectionLoginProvider
  {
    [OperationContract]
    ServerProjectInfoCollecion ListServerProjectsForChildServer();

    [OperationContract]
    Guid BeginPrepareHandoffPackages(PrepareHandoffPackagesRequest request);
    /// <summary>
    /// Besides its int result, this passes the chunk back through the out parameters data and
    /// fileSize, and offset is an input rather than an output.
    /// </summary>
    [OperationContract]
    int GetHandoffPackageBytes(Guid projectId, Guid packageId, out byte[] data, out long fileSize, long offset);
    [OperationContract]
    void HandoffPackageDownloaded(Guid projectGuid, Guid packageId);
    [OperationContract]
    Guid BeginProcessDelivery(Guid projectGuid, Guid uploadFileId);
    [OperationContract]
    bool ValidatePackage(ValidatePackageRequest request);
    /// <summary>
    /// Takes a count of sent bytes and a long offset together with the data, so one id can receive
    /// a file in several pieces.
    /// </summary>
    [OperationContract]
    void SendBytes(Guid id, byte[] data, int sentBytes, long offset);

    #region jobs
    [OperationContract]
    bool IsJobFinished(Guid id);
    [OperationContract]
    JobInfo[] GetJobUpdates(Guid[] jobIds);
    [OperationContract]
    object EndJob(Guid jobId);
    [OperationContract]
    object[] EndJobs(Guid[] jobIds);
    [OperationContract]
    void CancelJob(Guid id);
    [OperationContract]
    void CancelJobs(Guid[] id);
    #endregion

    #region TM functions: synchronous
    /// <summary>
    /// TM lookup and concordance take and return plain byte arrays, so the parameter and result
    /// types are serialized by the two sides and not described by this contract.
    /// </summary>
    [OperationContract]
    byte[] Lookup(byte[] lookupParamsBytes);
    [OperationContract]
    byte[] Concordance(byte[] concordanceParamsBytes);

    // Batch lookup:
    [OperationContract]
    Guid BeginBatchLookupBest(LookupServerInfo[] lookupServerInfos, TMBatchLookupReason reason);
    [OperationContract]
    byte[] BatchLookupBest(Guid sessionId, byte[] batchLookupParamsBytes);
    [OperationContract]
    void EndBatchLookupBest(Guid sessionId);
    #endregion

    [OperationContract]
    LookupResult LookupInTB(LookupParams lookupParams);
    [OperationContract]
    LookupResult ManualLookupInTB(ManualLookupParams lookupParams);

    [OperationContract]
    Guid BeginBatchLookupInTB(BeginBatchLookupRequest request);
    [OperationContract]
    TBBatchLookupResults BatchLookupInTB(Guid sessionId, BatchLookupRequest request);
    [OperationContract]
    void EndBatchLookupInTB(Guid sessionId);
    [OperationContract]
    void TouchBatchLookupSessions(Guid sessionId);

    /// <summary>
    /// The return type is an interface, so the concrete resource type must be among the known types
    /// for WCF to serialize it.
    /// </summary>
    [OperationContract]
    ITBSatelliteResource GetSatelliteResource(Guid tbGuid, GetSatelliteResourceParams param);
  }
}
