using System;
using System.Security.Cryptography;
using Bridarix.Utils;
using System.Xml.Serialization;
using RentaZo.Security.AuthContract;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Keeps track about any changes made to an entry.
	/// </summary>
	[Serializable()]
	public class EntryModerationParams
	{
		/// <summary>
		/// The id of the modified entry
		/// </summary>
		public int EntryId { get; set; }
		
		/// <summary>
		/// Timestamp of the last modification
		/// </summary>
		public DateTime TimeStamp { get; set; }

		/// <summary>
		/// Default constructor.
		/// </summary>
		public EntryModerationParams()
		{
		}

		/// <summary>
		/// Creates a new EntryModerationParams instance.
		/// </summary>
		/// <param name="entryId">Entry ID of the modified entry</param>
		/// <param name="timeStamp">Timestamp of last modification to the entry</param>
		public EntryModerationParams(int entryId, DateTime timeStamp)
		{
			// Stored as given. TimeStamp keeps its DateTime Kind and is not converted to UTC.
			EntryId = entryId;
			TimeStamp = timeStamp;
		}
	} // class EntryModerationParams
}
