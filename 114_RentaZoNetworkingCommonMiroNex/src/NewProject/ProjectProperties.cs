/*
 * Holds a new project's name, its single source language and its target languages, all as strings.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common.Enums;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class ProjectProperties
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string SourceLanguage { get; set; }

		[DataMember]
		public string[] TargetLanguages { get; set; }

		public ProjectProperties(
			string name,
			string sourceLanguage,
			string[] targetLanguages)
		{
			Name = name;
			SourceLanguage = sourceLanguage;
			// The array is kept by reference, not copied.
			TargetLanguages = targetLanguages;
		}
	}
}
