using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import.Enums
{
	/// <summary>
	/// Represents the ImportAction values of ImportParams
	/// </summary>
	[DataContract]
	public enum ImportActions
	{
		/// <summary>
		/// Zero imports as new, the default action.
		/// </summary>
		[EnumMember]
		ImportAsNew = 0,
		[EnumMember]
		Reimport = 1,
		[EnumMember]
		Update = 2
	}
}
