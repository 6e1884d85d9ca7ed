/*
 * Pairs any object with a timestamp; the timestamp can be changed later, the data only at
 * construction.
 */
using System;

namespace RentaZo.Common
{
	[Serializable]
	public class DataWithTimestamp : IDataWithTimestamp
	{
		public DateTime Timestamp { get; set; }
		public Object Data { get; private set; }

		public DataWithTimestamp(DateTime timeStamp, Object data)
		{
			this.Timestamp = timeStamp;
			this.Data = data;
		}
	}
}
