/*
 * Defines the serialized shape of a project template. TemplateSettings gathers ten readonly
 * sections, from name and meta info through workflow, checkout, communication, resources, user
 * assignments and automated actions, each stored by reference exactly as passed.
 * TemplateSettingsClientData wraps a template name, one TemplateSettings and a ProjectSettings
 * object for the client. Nothing here validates the sections or links them to each other; the
 * constructors only assign.
 */
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Communication;
using RentaZo.Networking.Common.MiroNex.ManageProject.Resources;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
    [DataContract]
    public class TemplateSettingsClientData
    {
        /// <summary>
        /// Held beside TemplateSettings rather than inside it, and the constructor does not check
        /// it against any template field.
        /// </summary>
        [DataMember]
        public readonly string TemplateName;

        [DataMember]
        public readonly TemplateSettings TemplateSettings;

        /// <summary>
        /// Relevant if you first select a project, and then apply a template to it. In this case we want to keep
        /// the following settings: locations, resources, target languages
        /// </summary>
        [DataMember]
        public readonly ProjectSettings ProjectSettings;

        public TemplateSettingsClientData(string templateName, TemplateSettings templateSettings, ProjectSettings projectSettings)
        {
            this.TemplateName = templateName;
            this.TemplateSettings = templateSettings;
            this.ProjectSettings = projectSettings;
        }
    }

    /// <summary>
    /// There is no parameterless constructor. DataContractSerializer does not need one, because it
    /// creates instances without running constructors, so after deserialization the field values
    /// come only from the stream.
    /// </summary>
    [DataContract]
    public class TemplateSettings
    {
        [DataMember]
        public readonly NameAndMetaInfo NameAndMetaInfo;
        [DataMember]
        public readonly TemplateWorkflowSettings WorkflowSettings;
        [DataMember]
        public readonly TemplateCheckoutOptions CheckoutOptions;
        [DataMember]
        public readonly TemplateCommunicationSettings CommunicationSettings;
        [DataMember]
        public readonly TemplateHeavyResourceSettings HeavyResources;
        [DataMember]
        public readonly TemplateUsers UsersAssignments;
        /// <summary>
        /// This is the only section typed as TemplateResourceSettings; heavy resources are a
        /// separate section with their own type.
        /// </summary>
        [DataMember]
        public readonly TemplateResourceSettings Resources;
        [DataMember]
        public readonly TemplateLanguageIndependentSettings LanguageIndependentSettings;
        [DataMember]
        public readonly TemplateContentSourceSettings ContentSourceSettings;
        [DataMember]
        public readonly TemplateAutomatedActions AutomatedActions;

        /// <summary>
        /// Parameters follow field order, and each of the ten has its own type, so a swapped pair
        /// is normally caught at compile time, unlike in the bool-heavy settings types.
        /// </summary>
        public TemplateSettings(
            NameAndMetaInfo nameAndMetaInfo,
            TemplateWorkflowSettings workflowSettings,
            TemplateCheckoutOptions checkoutOptions,
            TemplateCommunicationSettings communicationSettings,
            TemplateHeavyResourceSettings heavyResources,
            TemplateUsers usersAssignments,
            TemplateResourceSettings resources,
            TemplateLanguageIndependentSettings languageIndependentSettings,
            TemplateContentSourceSettings contentSourceSettings,
            TemplateAutomatedActions automatedActions
        )
        {
            this.NameAndMetaInfo = nameAndMetaInfo;
            WorkflowSettings = workflowSettings;
            CheckoutOptions = checkoutOptions;
            CommunicationSettings = communicationSettings;
            HeavyResources = heavyResources;
            UsersAssignments = usersAssignments;
            Resources = resources;
            LanguageIndependentSettings = languageIndependentSettings;
            ContentSourceSettings = contentSourceSettings;
            AutomatedActions = automatedActions;
        }
    }
}
