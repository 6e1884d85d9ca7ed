using System;

namespace RentaZo.Translation
{
	/// <summary>
	/// A replace in a document could not be made (the row is locked or read-only, ...); the find and replace
	/// controller stops that replace. Written from its callers.
	/// </summary>
	public class ReplaceFailedException : Exception
	{
		public ReplaceFailedException(string message)
			: base(message)
		{
		}
	}
}
