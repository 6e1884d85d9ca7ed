/*
 * Carries the choices offered for creating a project: source and target language lists, suggested
 * template ids, and full template descriptions.
 */
using RentaZo.Networking.Common.MiroNex.NewProject.Enums;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	/// <summary>
	/// Contains the available project creation data.
	/// </summary>
	[DataContract]
	public class ProjectCreationData
	{
		[DataMember]
		public string[] SourceLanguages { get; set; }

		[DataMember]
		public string[] TargetLanguages { get; set; }

		/// <summary>
		/// Kept apart from ProjectTemplates; nothing here checks that each id matches a
		/// TemplateGuid there.
		/// </summary>
		[DataMember]
		public Guid[] SuggestedTemplateIds { get; set; }

		[DataMember]
		public ProjectTemplateInfo[] ProjectTemplates { get; set; }

		/// <summary>
		/// Arrays are stored as given, not copied.
		/// </summary>
		public ProjectCreationData(
			string[] sourceLanguages,
			string[] targetLanguages,
			Guid[] suggestedTemplateIds,
			ProjectTemplateInfo[] projectTemplates)
		{
			SourceLanguages = sourceLanguages;
			TargetLanguages = targetLanguages;
			SuggestedTemplateIds = suggestedTemplateIds;
			ProjectTemplates = projectTemplates;
		}
	}
}
