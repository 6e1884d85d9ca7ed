/*
 * WCF service contract for creating projects. It serves creation data, and a template's settings
 * by its Guid. It starts creation either from a full project description or from a template, and
 * each start returns a Guid.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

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
