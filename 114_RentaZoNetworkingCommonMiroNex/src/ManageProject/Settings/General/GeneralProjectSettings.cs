/*
 * Groups a project's description, languages, language options, metadata and a target language
 * array into one data contract, assigned through the constructor and otherwise only through
 * private setters.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
	[DataContract]
	public class GeneralProjectSettings
	{
		[DataMember]
		public ProjectDescription Description { get; private set; }

		[DataMember]
		public ProjectLanguages Languages { get; private set; }

		[DataMember]
		public ProjectLanguageOptions LanguageOptions { get; private set; }

		[DataMember]
		public ProjectMetadata Metadata { get; private set; }

		/// <summary>
		/// The constructor keeps the caller's array itself, not a copy, so later writes to its
		/// elements show through this property.
		/// </summary>
		[DataMember]
		public string[] TargetLanguages { get; private set; }

		public GeneralProjectSettings(ProjectDescription description, ProjectLanguages languages, ProjectLanguageOptions languageOptions, ProjectMetadata metadata, string[] targetLanguages)
		{
			Description = description;
			Languages = languages;
			LanguageOptions = languageOptions;
			Metadata = metadata;
			TargetLanguages = targetLanguages;
		}
	}
}
