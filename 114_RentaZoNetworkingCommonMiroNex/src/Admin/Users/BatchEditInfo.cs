/*
 * Bundles source and target language strings, groups and users for a batch user edit into one data
 * contract; the four arrays are kept by reference and stay publicly settable.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class BatchEditInfo
	{
		[DataMember]
		public string[] SourceLanguages { get; set; }

		[DataMember]
		public string[] TargetLanguages { get; set; }

		[DataMember]
		public UserGroupInfo[] Groups { get; set; }

		[DataMember]
		public UserInfoSlim[] Users { get; set; }

		public BatchEditInfo(string[] sourceLanguages, string[] targetLanguages,
			UserGroupInfo[] groups, UserInfoSlim[] users)
		{
			SourceLanguages = sourceLanguages;
			TargetLanguages = targetLanguages;
			Groups = groups;
			Users = users;
		}
	}
}
