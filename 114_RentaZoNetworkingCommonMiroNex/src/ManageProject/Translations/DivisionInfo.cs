/*
 * Adds a division's first and last row indexes to the fields it shares with documents.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
	[DataContract]
	public class DivisionInfo : DocAndDivisionBase
	{
		[DataMember]
		public int FirstRowIndex { get; set; }

		[DataMember]
		public int LastRowIndex { get; set; }
	}
}
