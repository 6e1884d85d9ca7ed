/*
 * Bundles groups plus source and target language strings into one read-only data contract; the
 * arrays are kept by reference, so their elements can still change.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
	[DataContract]
	public class UserCreationData
	{
		[DataMember]
		public UserGroupInfo[] Groups { get; private set; }

		[DataMember]
		public string[] SourceLanguages { get; private set; }

		[DataMember]
		public string[] TargetLanguages { get; private set; }

		public UserCreationData(UserGroupInfo[] groups, string[] sourceLanguages, string[] targetLanguages)
		{
			Groups = groups;
			SourceLanguages = sourceLanguages;
			TargetLanguages = targetLanguages;
		}
	}
}
