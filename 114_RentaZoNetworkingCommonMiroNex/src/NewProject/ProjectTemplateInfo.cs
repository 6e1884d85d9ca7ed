/*
 * Describes one project template: its guid and name, languages, naming rules, whether it has
 * auto-assignment, and its users with their languages.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class ProjectTemplateInfo
	{
		[DataMember]
		public Guid TemplateGuid { get; set; }

		[DataMember]
		public string TemplateName { get; set; }

		[DataMember]
		public string SourceLanguage { get; set; }

		[DataMember]
		public string[] TargetLanguages { get; set; }

		[DataMember]
		public string NamingRule { get; set; }

		[DataMember]
		public string[] ResourceNamingRules { get; set; }

		[DataMember]
		public bool HasAutoAssignment { get; set; }

		[DataMember]
		public ProjectUser[] ProjectUsers { get; set; }

		/// <summary>
		/// Every argument is stored as given: arrays are not copied and nulls are not replaced,
		/// unlike ProjectUser, which turns a null languages array into an empty one.
		/// </summary>
		public ProjectTemplateInfo(
			Guid templateGuid,
			string templateName,
			string sourceLanguage,
			string[] targetLanguages,
			string namingRule,
			string[] resourceNamingRules,
			bool hasAutoAssignment,
			ProjectUser[] projectUsers)
		{
			TemplateGuid = templateGuid;
			TemplateName = templateName;
			SourceLanguage = sourceLanguage;
			TargetLanguages = targetLanguages;
			NamingRule = namingRule;
			ResourceNamingRules = resourceNamingRules;
			HasAutoAssignment = hasAutoAssignment;
			ProjectUsers = projectUsers;
		}
	}
}
