using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// Enumerates Word count calculations.
	/// </summary>
	[ DataContract ]
	public enum WordCountMode
	{
		/// <summary>
		/// rentaZo Word count calculation: count everything, including tags, codes and numbers.
		/// </summary>
		[ EnumMember ]
		RentaZo = 1,

		/// <summary>
		/// Trados Word count calculation: analyze words, count words which contain at least one letter.
		/// </summary>
		[ EnumMember ]
		Trados = 2
	}
}
