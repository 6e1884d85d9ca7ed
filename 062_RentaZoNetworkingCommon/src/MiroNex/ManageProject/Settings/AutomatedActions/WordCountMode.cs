namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
	using System.Runtime.Serialization;

	/// <summary>
	/// RentaZo is the zero value and therefore the default.
	/// </summary>
	[DataContract]
	public enum WordCountMode
	{
		[EnumMember]
		RentaZo,
		[EnumMember]
		Trados
	}
}
