/*
 * Gathers the ten settings blocks of a project template into one data contract, so a whole
 * template can be serialized or handed around as a single object. Each block is its own data
 * contract type. This class only holds references to the blocks and adds no logic of its own.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
  [DataContract]
  public class ProjectSettings
  {
    /// <summary>
    /// Every block is stored exactly as passed, including null. Code reading any of these
    /// properties cannot assume the block is present.
    /// </summary>
    public ProjectSettings(NameAndMetaInfo nameAndMetaInfo, TemplateWorkflowSettings workflowSettings, TemplateCheckoutOptions checkoutOptions, TemplateCommunicationSettings communicationSettings, ProjectHeavyResourceSettings heavyResources, TemplateUsers usersAssignments, TemplateResourceSettings resources, TemplateLanguageIndependentSettings languageIndependentSettings, TemplateContentSourceSettings contentSourceSettings, TemplateAutomatedActions automatedActions)
    {
      NameAndMetaInfo = nameAndMetaInfo;
      WorkflowSettings = workflowSettings;
      CheckoutOptions = checkoutOptions;
      CommunicationSettings = communicationSettings;
      // HeavyResources holds the per-language TM groups and the TB and LiveDocs name lists in a
      // ProjectHeavyResourceSettings.
      HeavyResources = heavyResources;
      UsersAssignments = usersAssignments;
      // Resources is a different type from HeavyResources, and the two are serialized as
      // independent members. Settings placed in one block are not visible through the other.
      Resources = resources;
      LanguageIndependentSettings = languageIndependentSettings;
      ContentSourceSettings = contentSourceSettings;
      AutomatedActions = automatedActions;
    }

    /// <summary>
    /// The property carries the same name as its type, so inside this class the bare identifier
    /// NameAndMetaInfo can mean either one, depending on context.
    /// </summary>
    [DataMember]
    public NameAndMetaInfo NameAndMetaInfo { get; private set; }

    [DataMember]
    public TemplateWorkflowSettings WorkflowSettings { get; private set; }

    [DataMember]
    public TemplateCheckoutOptions CheckoutOptions { get; private set; }

    [DataMember]
    public TemplateCommunicationSettings CommunicationSettings { get; private set; }

    [DataMember]
    public ProjectHeavyResourceSettings HeavyResources { get; private set; }

    [DataMember]
    public TemplateUsers UsersAssignments { get; private set; }

    [DataMember]
    public TemplateResourceSettings Resources { get; private set; }

    [DataMember]
    public TemplateLanguageIndependentSettings LanguageIndependentSettings { get; private set; }

    [DataMember]
    public TemplateContentSourceSettings ContentSourceSettings { get; private set; }

    [DataMember]
    public TemplateAutomatedActions AutomatedActions { get; private set; }
  }
}
