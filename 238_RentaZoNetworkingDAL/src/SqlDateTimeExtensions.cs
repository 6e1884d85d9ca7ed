namespace RentaZo.Networking.DAL
{
	using System;
	using System.Data.SqlTypes;

	/// <summary>
	/// (In no part of the first commit; written from its caller, ServerProjectDAL.) DateTime.MinValue, the model's "no date", is
	/// outside SQL Server's datetime range: it is stored as the SQL minimum (1753-01-01) and read back as DateTime.MinValue.
	/// </summary>
	public static class SqlDateTimeExtensions
	{
		/// <summary>DateTime.MinValue as the SQL datetime minimum; any other value as it is.</summary>
		public static DateTime ChangeMinToSqlDbMin(this DateTime value)
		{
			return value == DateTime.MinValue ? SqlDateTime.MinValue.Value : value;
		}

		/// <summary>The SQL datetime minimum (or earlier) as DateTime.MinValue; any other value as it is.</summary>
		public static DateTime ChangeMinToDateTimeMin(this DateTime value)
		{
			return value <= SqlDateTime.MinValue.Value ? DateTime.MinValue : value;
		}
	}
}
