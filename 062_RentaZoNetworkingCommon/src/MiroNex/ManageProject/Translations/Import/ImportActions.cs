/*
 * How a document is imported; ImportAsNew is 0 and the default.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import
{
	using System.Runtime.Serialization;

	[DataContract]
	public enum ImportActions
	{
		[EnumMember]
		ImportAsNew = 0,
		[EnumMember]
		Reimport = 1,
		[EnumMember]
		Update = 2
	}
}
