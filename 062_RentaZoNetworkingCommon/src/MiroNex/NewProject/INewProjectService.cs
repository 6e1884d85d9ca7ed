/*
 * Declares project creation operations as a WCF service contract with the default namespace.
 * Creation data and template settings come back as objects, while both creation operations return
 * only a Guid.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[ServiceContract]
    public interface INewProjectService
    {
		[OperationContract]
		Task<ProjectCreationData> GetProjectCreationData();

		[OperationContract]
		Task<TemplateSettings> GetTemplateSettings(Guid templateGuid);

		[OperationContract]
		Task<Guid> StartProjectCreation(NewOnlineProject newProject);

		[OperationContract]
		Task<Guid> StartProjectCreationFromTemplate(NewOnlineProjectFromTemplate newProject);
    }
}
