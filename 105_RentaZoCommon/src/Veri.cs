/*
 * Runtime assertion helpers: each Fy overload throws a plain Exception when its condition is
 * false, the second appending the message.
 */
namespace RentaZo.Common
{
	using System;

	public static class Veri
	{
		public static void Fy(bool condition)
		{
			if (condition == false)
			{
				throw new Exception("Runtime assertion failed");
			}
		}

		public static void Fy(bool condition, string message)
		{
			if (condition == false)
			{
				throw new Exception("Runtime assertion failed: " + message);
			}
		}
	}
}
