using System;
using RentaZo.Networking.Common;

namespace RentaZo.Common.Data
{
	/// <summary>
	/// (In no part of the first commit; written from its callers, 238's ServerProjectDAL.) The TMs or TBs of a server project in the
	/// older server document model, with the lists of the resources added, updated and removed since it was made
	/// (ChangeTrackinList). The client's ranked list is 147's RentaZo.Controls.HeavyResourceInfoCollection.
	/// </summary>
	[Serializable]
	public class HeavyResourceInfoCollection : ChangeTrackinList<HeavyResourceInfo>
	{
		/// <summary>
		/// (Written from 237's ServerProjectManager, which unregisters a TM or TB from a project by its Guid.) Removes the entries of
		/// the resource, only those for the given language when one is given (a TM stands once for each target language).
		/// </summary>
		public void Remove(Guid guid, string languageCode = null)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].Guid == guid && (languageCode == null || this[i].LanguageCode == languageCode))
					RemoveAt(i);
			}
		}
	}
}
