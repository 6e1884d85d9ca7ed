/*
 * WCF service contract for package tasks: callers fetch task info, then start a download or a
 * delivery, and each start call returns a Guid asynchronously.
 */
using RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    /// <summary>
    /// Client and server must use the same contract namespace, or their messages will not match.
    /// </summary>
    [ServiceContract(Namespace = ("http://bridarix.com/rentazo/v1"))]
    public interface IPackageTasksService
    {
        [OperationContract]
        Task<ProjectPackageTask[]> GetPackageTasksInfo();

        [OperationContract]
        Task<Guid> StartDownloadPackage(DownloadPackageParams downloadPackageParams);

        [OperationContract]
        Task<Guid> StartDeliverPackage(DeliverPackageParams deliverPackageParams);
    }
}
