/*
 * Carries the options for adding target languages as a data contract: the ProjectLanguages data,
 * three switches and a segmentation language string, with private setters so outside code cannot
 * assign them directly.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
	[DataContract]
	public class AddTargetLanguages
	{
		[DataMember]
		public ProjectLanguages ProjectLanguageData { get; private set; }
		[DataMember]
		public bool AddToAllDocuments { get; private set; }
		[DataMember]
		public string SegmentationLanguage { get; private set; }
		[DataMember]
		public bool CopyTarget { get; private set; }
		[DataMember]
		public bool AddLanguagesToProjectTBs { get; private set; }

		/// <summary>
		/// Stores each argument exactly as given, with no null or value checks.
		/// </summary>
		public AddTargetLanguages(ProjectLanguages projectLanguageData, bool addToAllDocuments, string segmentationLanguage, bool copyTarget, bool addLanguagesToProjectTBs)
		{
			ProjectLanguageData = projectLanguageData;
			AddToAllDocuments = addToAllDocuments;
			SegmentationLanguage = segmentationLanguage;
			CopyTarget = copyTarget;
			AddLanguagesToProjectTBs = addLanguagesToProjectTBs;
		}
	}
}
