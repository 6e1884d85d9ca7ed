using System;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// A termbase entry together with the GUID and name of the termbase it belongs to
	/// </summary>
	[Serializable()]
	public class EntryWithTBGuid
	{
		/// <summary>
		/// The entry
		/// </summary>
		public TBEntry Entry;
		/// <summary>
		/// Termbase GUID of the entry
		/// </summary>
		public Guid TBGuid;
		/// <summary>
		/// Termbase name of the entry
		/// </summary>
		public string TBName;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public EntryWithTBGuid()
		{
		}
	}
}
