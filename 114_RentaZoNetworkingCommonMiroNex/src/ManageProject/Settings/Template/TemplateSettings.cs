/*
 * Forms the root of a template's settings: ten data members, each its own settings object, from
 * name and meta info through workflow, checkout, communication, resources and users to automated
 * actions, each reference kept as given.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateSettings
	{
		[DataMember]
		public NameAndMetaInfo NameAndMetaInfo { get; private set; }
		[DataMember]
		public TemplateWorkflowSettings WorkflowSettings { get; private set; }
		[DataMember]
		public TemplateCheckoutOptions CheckoutOptions { get; private set; }
		[DataMember]
		public TemplateCommunicationSettings CommunicationSettings { get; private set; }
		/// <summary>
		/// HeavyResources and Resources are different types: HeavyResources holds full
		/// TemplateHeavyResourceSettings objects, while Resources holds only names in
		/// TemplateResourceSettings.
		/// </summary>
		[DataMember]
		public TemplateHeavyResourceSettings HeavyResources { get; private set; }
		/// <summary>
		/// Serialized under the name UsersAssignments, since DataMember sets no Name, even though
		/// its type is TemplateUsers.
		/// </summary>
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

		/// <summary>
		/// Ten parameters of ten distinct types, so a misordered call fails to compile, unlike the
		/// bool-only constructors of the option classes.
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
			TemplateAutomatedActions automatedActions)
		{
			NameAndMetaInfo = nameAndMetaInfo;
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
