namespace RentaZo.Common
	{
	using System;

	/// <summary>
	/// Data with a timestamp.
	/// </summary>
	public interface IDataWithTimestamp
		{
		/// <summary>
		/// Gets or sets the date and time.
		/// </summary>
		DateTime Timestamp { get; set; }

		/// <summary>
		/// Returns the data.
		/// </summary>
		object Data { get; }
		}
	}
