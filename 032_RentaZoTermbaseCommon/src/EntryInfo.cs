using System;
using System.Security.Cryptography;
using Bridarix.Utils;
using System.Xml.Serialization;
using RentaZo.Security.AuthContract;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// A termbase entry reference with the GUID of the termbase it belongs to
	/// </summary>
	[Serializable()]
	public class EntryInfo
	{
		/// <summary>
		/// The EntryId of the entry
		/// </summary>
		public int EntryId;
		/// <summary>
		/// Termbase GUID of the entry
		/// </summary>
		public Guid TbGuid;
		/// <summary>
		/// Termbase Name of the entry
		/// </summary>
		public string TbName;
		
		/// <summary>
		/// Initialize the EntryInfo instance.
		/// </summary>
		public EntryInfo()
		{
		}

		/// <summary>
		/// Creates an EntryInfo instance with a given termbase GUID, entry ID and termbase name.
		/// </summary>
		/// <param name="tbGuid">Termbase GUID</param>
		/// <param name="entryId">Entry ID</param>
		/// <param name="tbName">Termbase name.</param>
		public EntryInfo(Guid tbGuid, int entryId, string tbName)
		{
			// The parameter order is GUID, ID, name, which differs from the field declaration
			// order. Positional calls must follow the constructor. Guid.Empty and null names are
			// accepted.
			TbGuid = tbGuid;
			EntryId = entryId;
			TbName = tbName;
		}
	}
}
