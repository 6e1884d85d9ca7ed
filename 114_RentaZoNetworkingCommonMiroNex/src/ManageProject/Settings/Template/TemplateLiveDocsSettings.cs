/*
 * Holds the template's LiveDocs settings: a naming rule string, four switches keyed on matching
 * client, domain, project and subject, and a list of further LiveDocs names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateLiveDocsSettings
	{
		[DataMember]
		public string NamingRule { get; private set; }
		[DataMember]
		public bool AddLiveDocsOnMatchingClient { get; private set; }
		[DataMember]
		public bool AddLiveDocsOnMatchingDomain { get; private set; }
		[DataMember]
		public bool AddLiveDocsOnMatchingProject { get; private set; }
		[DataMember]
		public bool AddLiveDocsOnMatchingSubject { get; private set; }
		/// <summary>
		/// Stored as the caller's list, not a copy; null and an empty list are both kept as given,
		/// and nothing here removes duplicate entries.
		/// </summary>
		[DataMember]
		public List<string> AdditionalLiveDocs { get; private set; }

		public TemplateLiveDocsSettings(string namingRule,
			bool addLiveDocsOnMatchingClient,
			bool addLiveDocsOnMatchingDomain,
			bool addLiveDocsOnMatchingProject,
			bool addLiveDocsOnMatchingSubject,
			List<string> additionalLiveDocs)
		{
			NamingRule = namingRule;
			AddLiveDocsOnMatchingClient = addLiveDocsOnMatchingClient;
			AddLiveDocsOnMatchingDomain = addLiveDocsOnMatchingDomain;
			AddLiveDocsOnMatchingProject = addLiveDocsOnMatchingProject;
			AddLiveDocsOnMatchingSubject = addLiveDocsOnMatchingSubject;
			AdditionalLiveDocs = additionalLiveDocs;
		}
	}
}
