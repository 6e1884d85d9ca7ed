/*
 * WCF service contract for reading and replacing the resource audit log settings, and for starting
 * deletion or export of that log.
 */
using System;
using System.ServiceModel;
namespace RentaZo.Networking.Common.ServerConfig.ResourceAuditLog
{
  [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
  public interface IServerConfigResourceAuditLogManager
  {
    [OperationContract]
    ResourceAuditLogSettings GetResourceAuditLogSettings();
    [OperationContract]
    void SetResourceAuditLogSettings(ResourceAuditLogSettings value);
    /// <summary>
    /// Both Begin operations return only a Guid, not the result of the delete or export.
    /// </summary>
    [OperationContract]
    Guid BeginDeleteResourceAuditLog(ResourceAuditLogDeleteRequest req);
    [OperationContract]
    Guid BeginExportResourceAuditLog(ResourceAuditLogExportRequest req);
  }
}
