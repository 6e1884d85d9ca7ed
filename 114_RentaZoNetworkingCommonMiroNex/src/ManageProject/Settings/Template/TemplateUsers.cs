/*
 * Lists users per language for three roles, translators, first reviewers and second reviewers,
 * each as a list of UsersWithLanguage entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateUsers
	{
		[DataMember]
		public List<UsersWithLanguage> TranslatorsByLanguage { get; private set; }
		[DataMember]
		public List<UsersWithLanguage> Reviewer1sByLanguage { get; private set; }
		[DataMember]
		public List<UsersWithLanguage> Reviewer2sByLanguage { get; private set; }

		/// <summary>
		/// The three lists are kept by reference and not checked, so a language may appear in more
		/// than one entry of a list.
		/// </summary>
		public TemplateUsers(List<UsersWithLanguage> translatorsByLanguage, List<UsersWithLanguage> reviewer1sByLanguage,List<UsersWithLanguage> reviewer2sByLanguage)
		{
			TranslatorsByLanguage = translatorsByLanguage;
			Reviewer1sByLanguage = reviewer1sByLanguage;
			Reviewer2sByLanguage = reviewer2sByLanguage;
		}
	}
}
