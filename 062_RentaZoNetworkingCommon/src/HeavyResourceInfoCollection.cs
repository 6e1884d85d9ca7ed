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
	}
}
