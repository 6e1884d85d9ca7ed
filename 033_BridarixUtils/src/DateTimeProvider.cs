using System;

namespace Bridarix.Utils
{
	/// <summary>
	/// The system clock.
	/// </summary>
	public class DateTimeProvider : IDateTimeProvider
	{
		public DateTime GetUtcNow() => DateTime.UtcNow;
	}
}
