using System;

namespace Bridarix.Utils
{
	/// <summary>
	/// The current time, replaceable where a caller must be tested at another date.
	/// </summary>
	public interface IDateTimeProvider
	{
		DateTime GetUtcNow();
	}
}
