using System;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// (In no part of the first commit; written from its callers, 238's ServerProjectDAL and 237's AssignmentChange.) The documents
	/// of a server project in the older server document model, with the lists of the documents added, updated and removed since it
	/// was made (RentaZo.Common.Data.ChangeTrackinList).
	/// </summary>
	[Serializable]
	public class ServerProjectTranslationDocInfoCollection : ChangeTrackinList<ServerProjectTranslationDocInfo>
	{
	}
}
