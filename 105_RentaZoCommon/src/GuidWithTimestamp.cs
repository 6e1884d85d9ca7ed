/*
 * Serializable pair of a Guid and a timestamp, held in public mutable fields.
 */
using System;

namespace RentaZo.Common
{
	[Serializable]
	public class GuidWithTimestamp
	{
		public Guid Guid;
		public DateTime TimeStamp;


		public GuidWithTimestamp(Guid guid, DateTime timeStamp)
		{
			this.Guid = guid;
			this.TimeStamp = timeStamp;
		}
	}
}
