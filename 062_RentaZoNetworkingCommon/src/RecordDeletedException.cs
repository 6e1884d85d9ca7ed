using System;

namespace RentaZo.Networking.Common
{
	/// <summary>
	/// A database record the operation works on has been deleted (e.g. an update touched no row).
	/// </summary>
	[Serializable]
	public class RecordDeletedException : Exception
	{
		public RecordDeletedException(string message)
			: base(message)
		{
		}
	}
}
