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
		/// <summary>
		/// (Written from 237's ServerProjectManager.) The documents the user is the translator or a reviewer of.
		/// </summary>
		public ServerProjectTranslationDocInfoCollection GetDocsAssignedToUser(RentaZo.Networking.Common.Security.Sid userSid)
		{
			ServerProjectTranslationDocInfoCollection docs = new ServerProjectTranslationDocInfoCollection();
			foreach (ServerProjectTranslationDocInfo doc in this)
			{
				if (doc.TranslatorId == userSid.Guid || doc.Reviewer1Id == userSid.Guid || doc.Reviewer2Id == userSid.Guid)
					docs.Add(doc);
			}
			return docs;
		}

		/// <summary>
		/// (Written from 120's ServerProjectTranslationDocImportContoller.) The document of the name in the target language;
		/// null when there is none.
		/// </summary>
		public ServerProjectTranslationDocInfo FindByNameAndLang(string name, string targetLangCode)
		{
			foreach (ServerProjectTranslationDocInfo doc in this)
			{
				if (doc.Name == name && doc.TargetLangCode == targetLangCode)
					return doc;
			}
			return null;
		}

		/// <summary>
		/// (Written from 237's ServerDocumentClientUpdateJob.) The document of the guid; null when there is none.
		/// </summary>
		public ServerProjectTranslationDocInfo FindByGuid(Guid documentGuid)
		{
			foreach (ServerProjectTranslationDocInfo doc in this)
			{
				if (doc.DocumentGuid == documentGuid)
					return doc;
			}
			return null;
		}
	}
}
