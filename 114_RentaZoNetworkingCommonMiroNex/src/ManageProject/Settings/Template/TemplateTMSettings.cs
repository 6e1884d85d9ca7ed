/*
 * Holds a template's TM settings in three groups: a working TM and a master TM, each with a naming
 * rule, a TMContextType and a multiple translations switch, then four reference switches for
 * matching client, domain, project and subject, and a list of individually named reference TMs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateTMSettings
	{
		[DataMember]
		public string WorkingTMNamingRule { get; private set; }
		/// <summary>
		/// TMContextType comes from Resources.TranslationMemories.Enums; working and master each
		/// keep their own value, so the two may differ.
		/// </summary>
		[DataMember]
		public TMContextType WorkingTMContextType { get; private set; }
		[DataMember]
		public bool WorkingTMAllowMultipleTranslations { get; private set; }

		[DataMember]
		public string MasterTMNamingRule { get; private set; }
		[DataMember]
		public TMContextType MasterTMContextType { get; private set; }
		[DataMember]
		public bool MasterTMAllowMultipleTranslations { get; private set; }

		/// <summary>
		/// These four switches are separate fields; several may be true at once, and this class
		/// does not decide how they combine.
		/// </summary>
		[DataMember]
		public bool AddReferenceTMsOnMatchingClient { get; private set; }
		[DataMember]
		public bool AddReferenceTMsOnMatchingDomain { get; private set; }
		[DataMember]
		public bool AddReferenceTMsOnMatchingProject { get; private set; }
		[DataMember]
		public bool AddReferenceTMsOnMatchingSubject { get; private set; }

		[DataMember]
		public List<string> IndividualReferenceTMs { get; private set; }

		/// <summary>
		/// Eleven parameters, among them two strings, two TMContextType values and six bools that
		/// can be swapped within their type with no compile error; named arguments keep the working
		/// and master values apart.
		/// </summary>
		public TemplateTMSettings(string workingTMNamingRule, TMContextType workingTMContextType, bool workingTMAllowMultipleTranslations,
			string masterTMNamingRule, TMContextType masterTMContextType, bool masterTMAllowMultipleTranslations,
			bool addReferenceTMsOnMatchingClient, bool addReferenceTMsOnMatchingDomain, bool addReferenceTMsOnMatchingProject, bool addReferenceTMsOnMatchingSubject,
			List<string> individualReferenceTMs)
		{
			WorkingTMNamingRule = workingTMNamingRule;
			WorkingTMContextType = workingTMContextType;
			WorkingTMAllowMultipleTranslations = workingTMAllowMultipleTranslations;

			MasterTMNamingRule = masterTMNamingRule;
			MasterTMContextType = masterTMContextType;
			MasterTMAllowMultipleTranslations = masterTMAllowMultipleTranslations;

			AddReferenceTMsOnMatchingClient = addReferenceTMsOnMatchingClient;
			AddReferenceTMsOnMatchingDomain = addReferenceTMsOnMatchingDomain;
			AddReferenceTMsOnMatchingProject = addReferenceTMsOnMatchingProject;
			AddReferenceTMsOnMatchingSubject = addReferenceTMsOnMatchingSubject;

			IndividualReferenceTMs = individualReferenceTMs;
		}
	}
}
