/*
 * Has the same shape as TemplateLiveDocsSettings, a naming rule, four matching switches for
 * client, domain, project and subject and an extra name list, but for Muses; the two classes share
 * no code, so a field added to one is not added to the other.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateMuseSettings
	{
		[DataMember]
		public string NamingRule { get; private set; }
		[DataMember]
		public bool AddMusesOnMatchingClient { get; private set; }
		[DataMember]
		public bool AddMusesOnMatchingDomain { get; private set; }
		[DataMember]
		public bool AddMusesOnMatchingProject { get; private set; }
		[DataMember]
		public bool AddMusesOnMatchingSubject { get; private set; }
		/// <summary>
		/// The list reference is kept as passed; no copy is made and null stays null.
		/// </summary>
		[DataMember]
		public List<string> AdditionalMuses { get; private set; }

		public TemplateMuseSettings(string namingRule,
			bool addMusesOnMatchingClient,
			bool addMusesOnMatchingDomain,
			bool addMusesOnMatchingProject,
			bool addMusesOnMatchingSubject,
			List<string> additionalMuses)
		{
			NamingRule = namingRule;
			AddMusesOnMatchingClient = addMusesOnMatchingClient;
			AddMusesOnMatchingDomain = addMusesOnMatchingDomain;
			AddMusesOnMatchingProject = addMusesOnMatchingProject;
			AddMusesOnMatchingSubject = addMusesOnMatchingSubject;
			AdditionalMuses = additionalMuses;
		}
	}
}
