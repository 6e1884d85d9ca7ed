using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports.Enums
{
	/// <summary>
	/// Word count types.
	/// </summary>
	[DataContract]
	public enum WordCountMode
	{
		/// <summary>
		/// Starts at 1, so the default value zero is not a named mode.
		/// </summary>
		[EnumMember]
		RentaZo = 1,
		[EnumMember]
		Trados = 2
	}
}
