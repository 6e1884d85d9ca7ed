/*
 * WCF service contract for reading and changing a project's settings, grouped as general settings,
 * options, communication, automated actions and template settings. Each group has a Get operation
 * that takes the project Guid. Changes take the same Guid plus one argument. Seven of the eight
 * Update operations return a Guid, while UpdateEmailOptions and TurnAutoPilotOff return a bare
 * Task.
 */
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
    [ServiceContract]
    public interface IProjectSettingsService
    {
        [OperationContract]
        Task<GeneralProjectSettings> GetGeneralProjectSettings(Guid projectId);
        [OperationContract]
        Task<Guid> UpdateProjectDescription(Guid projectId, ProjectDescription description);
        [OperationContract]
        Task<Guid> UpdateProjectLanguages(Guid projectId, AddTargetLanguages targetData);
        [OperationContract]
        Task<Guid> UpdateProjectLanguageSettings(Guid projectId, ProjectLanguageOptions options);
        [OperationContract]
        Task<Guid> UpdateProjectMetadata(Guid projectId, ProjectMetadata meta);

        [OperationContract]
        Task<ProjectOptions> GetProjectOptions(Guid projectId);
        [OperationContract]
        Task<Guid> UpdatePluginOptions(Guid projectId, PluginOptions options);
        [OperationContract]
        Task<Guid> UpdateQAOptions(Guid projectId, QAOptions options);
        [OperationContract]
        Task<CommunicationSettings> GetCommunicationSettings(Guid projectId);
        [OperationContract]
        Task<Guid> UpdateChatAndDiscussionOptions(Guid projectId, ChatAndDiscussionOptions options);
        [OperationContract]
        Task UpdateEmailOptions(Guid projectId, EmailOptions emailOptions);
        [OperationContract]
        Task<AutomatedActionsClientData> GetAutomatedActions(Guid projectId);
        /// <summary>
        /// This takes a plain bool rather than a settings object. It is the only change to
        /// automated actions in this contract; GetAutomatedActions is the only other operation on
        /// them and only reads.
        /// </summary>
        [OperationContract]
        Task TurnAutoPilotOff(Guid projectId, bool turnAutomatedActonsOff);

        /// <summary>
        /// Template settings are read-only here, since no operation in this contract updates them.
        /// </summary>
        [OperationContract]
        Task<TemplateSettingsClientData> GetProjectTemplateSettings(Guid projectId);
    }
}
