/*
 * Declares the actions a handler performs on an Lt project item: managing it on the server,
 * opening it on the web or as a local copy, and importing it with or without a template.
 */
using RentaZo.Project.ProjectList;

namespace RentaZo.Project
{
	public interface ILtProjectHandler
	{
		void HandleLtManageOnServer(ProjectItemViewModel projectItemViewModel);
		void HandleLtOpenWeb(ProjectItemViewModel projectItemViewModel);
		void HandleLtOpenLocalCopy(ProjectItemViewModel projectItemViewModel);
		void HandleLtImport(ProjectItemViewModel projectItemViewModel);
		void HandleLtImportWithoutTemplate(ProjectItemViewModel projectItemViewModel);
	}
}
