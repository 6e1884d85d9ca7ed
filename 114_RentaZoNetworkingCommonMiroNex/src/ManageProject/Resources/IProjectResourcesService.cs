/*
 * WCF service contract for reading and changing the term bases (TB) and translation memories (TM)
 * attached to a project. Every operation returns a Task. Adding or removing a TB or TM returns a
 * fresh ProjectResourcesData. Rank, primary, settings and master and working changes return no
 * data, so a caller that needs the current state reads it again with GetProjectResourcesData.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Resources;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [ServiceContract]
    public interface IProjectResourcesService
    {
        [OperationContract]
        Task<ProjectResourcesData> GetProjectResourcesData(Guid projectId);

        [OperationContract]
        Task<QTermFiltersData> GetQTermFiltersData(ListFiltersForQtermsParam qTermGuids);

        [OperationContract]
        Task<ProjectResourcesData> AddTB(AddTBParams addTBParams);
        [OperationContract]
        Task<ProjectResourcesData> RemoveTB(RemoveTBParams removeTBParams);
        /// <summary>
        /// This operation returns no result, so a caller cannot learn the new order from the reply.
        /// </summary>
        [OperationContract]
        Task ChangeTBRanks(ChangeTBRankParams changeTBRankParams);
        [OperationContract]
        Task SetPrimaryTB(SetPrimaryTBParams setPrimaryTBParams);
        [OperationContract]
        Task UpdateTBSettings(UpdateTBSettingsParams UpdateTBSettings);

        [OperationContract]
        Task<ProjectResourcesData> AddTM(AddTMParams addTMParams);
        [OperationContract]
        Task<ProjectResourcesData> RemoveTM(RemoveTMParams removeTMParams);
        [OperationContract]
        Task SetMasterAndWorkingTM(SetMasterAndWorkingTMParams setMasterAndWorkingTMParams);
    }
}
