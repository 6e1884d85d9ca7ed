/*
 * Holds the template's TB settings: a naming rule, four matching switches for client, domain,
 * project and subject, a ranked list of names and an AddMissingLanguages switch.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateTBSettings
	{
		[DataMember]
		public string NamingRule { get; private set; }
		/// <summary>
		/// Serialized under its property name, AddTMsOnMatchingClient, which differs in pattern
		/// from the three TBs switches below; readers must use the name as written.
		/// </summary>
		[DataMember]
		public bool AddTMsOnMatchingClient { get; private set; }
		[DataMember]
		public bool AddTBsOnMatchingDomain { get; private set; }
		[DataMember]
		public bool AddTBsOnMatchingProject { get; private set; }
		[DataMember]
		public bool AddTBsOnMatchingSubject { get; private set; }
		/// <summary>
		/// Nothing here sorts the list, so its order is exactly the order the caller passed in.
		/// </summary>
		[DataMember]
		public List<string> TBsOrderedByRank { get; private set; }
		[DataMember]
		public bool AddMissingLanguages { get; private set; }

		public TemplateTBSettings(string namingRule,
			bool addTMsOnMatchingClient,
			bool addTBsOnMatchingDomain,
			bool addTBsOnMatchingProject,
			bool addTBsOnMatchingSubject,
			List<string> tbsOrderedByRank,
			bool addMissingLanguages)
		{
			NamingRule = namingRule;
			AddTMsOnMatchingClient = addTMsOnMatchingClient;
			AddTBsOnMatchingDomain = addTBsOnMatchingDomain;
			AddTBsOnMatchingProject = addTBsOnMatchingProject;
			AddTBsOnMatchingSubject = addTBsOnMatchingSubject;
			TBsOrderedByRank = tbsOrderedByRank;
			AddMissingLanguages = addMissingLanguages;
		}
	}
}
