using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings
{
	/// <summary>
	/// WCF contract for getting and editing data to display in the Project Settings page.
	/// </summary>
	[ ServiceContract ]
	public interface IProjectSettingsService
	{
		/// <summary>
		/// Gets the general settings of a managed project.
		/// </summary>
		[ OperationContract ]
		Task<GeneralProjectSettings> GetGeneralProjectSettings( Guid projectId );

		/// <summary>
		/// Update the description of a managed project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> UpdateProjectDescription( Guid projectId, ProjectDescription description );

		/// <summary>
		/// Update the target languages of a managed project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> UpdateProjectLanguages( Guid projectId, AddTargetLanguages targetData );

		/// <summary>
		/// Update the language options of a managed project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> UpdateProjectLanguageSettings( Guid projectId, ProjectLanguageOptions options );

		/// <summary>
		/// Update the metadata of a managed project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> UpdateProjectMetadata( Guid projectId, ProjectMetadata meta );


		/// <summary>
		/// Gets the options of a managed project.
		/// </summary>
		[ OperationContract ]
		Task<ProjectOptions> GetProjectOptions( Guid projectId );

		/// <summary>
		/// Update the plugin options of a managed project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> UpdatePluginOptions( Guid projectId, PluginOptions options );

		/// <summary>
		/// Update the QA options of a managed project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> UpdateQAOptions( Guid projectId, QAOptions options );


		/// <summary>
		/// Gets the communication settings of a project.
		/// </summary>
		[ OperationContract ]
		Task<CommunicationSettings> GetCommunicationSettings( Guid projectId );

		/// <summary>
		/// Update the communication options of a managed project.
		/// </summary>
		[ OperationContract ]
		Task<Guid> UpdateChatAndDiscussionOptions( Guid projectId, ChatAndDiscussionOptions options );


		/// <summary>
		/// Update the e-mail options of a managed project.
		/// </summary>
		[ OperationContract ]
		Task UpdateEmailOptions( Guid projectId, EmailOptions emailOptions );


		/// <summary>
		/// Get the data to display in the Automated actions tab.
		/// </summary>
		[ OperationContract ]
		Task<AutomatedActionsClientData> GetAutomatedActions( Guid projectId );

		/// <summary>
		/// Turn Autopilot on or off.
		/// </summary>
		[ OperationContract ]
		Task TurnAutoPilotOff( Guid projectId, bool turnAutomatedActonsOff );


		/// <summary>
		/// Get a data for the template related settings.
		/// </summary>
		[ OperationContract ]
		Task<TemplateSettingsClientData> GetProjectTemplateSettings( Guid projectId );
	}
}
