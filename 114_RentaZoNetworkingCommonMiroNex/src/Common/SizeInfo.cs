/*
 * Holds segment, word and character counts as three ints fixed at construction; nothing checks
 * that they are non-negative.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
	[DataContract]
	public class SizeInfo
	{
		[DataMember]
		public int Segments	{ get; private set; }
		[DataMember]
		public int Words { get; private set; }
		[DataMember]
		public int Characters { get; private set; }

		public SizeInfo(int segments, int words, int characters)
		{
			Segments = segments;
			Words = words;
			Characters = characters;
		}
	}
}
